// Stand-in for Xamarin.CommunityToolkit's MediaElement (not served here): it plays nothing and keeps
// the state that the device's video player would be in.
using System;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum MediaElementState { Closed, Playing, Paused, Stopped }

    public class MediaElement : View
    {
        Uri source;

        [TypeConverter(typeof(Xamarin.Forms.UriTypeConverter))]
        public Uri Source
        {
            get => source;
            // Setting a source switches straight to Playing when AutoPlay is on, whereas the
            // toolkit's player first passes through Opening and Buffering while the media loads.
            set { source = value; if (AutoPlay) CurrentState = MediaElementState.Playing; }
        }
        public bool AutoPlay { get; set; } = true;
        public bool IsLooping { get; set; }
        public bool KeepScreenOn { get; set; }
        public bool ShowsPlaybackControls { get; set; } = true;
        public Aspect Aspect { get; set; }
        public MediaElementState CurrentState { get; private set; }

        public void Play() => CurrentState = MediaElementState.Playing;
        public void Pause() => CurrentState = MediaElementState.Paused;
        public void Stop() => CurrentState = MediaElementState.Stopped;
    }
}
