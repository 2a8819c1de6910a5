/*
 * Runs a video page whose single click handler switches on the button's ClassId. The "video_1" and
 * "video_3" buttons load and play a random bundled clip, then show an interstitial ad. The
 * "video_2" button toggles pause. GetYouTubeUrl separately fetches video info for a YouTube id and
 * returns the first stream URL from its JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Web;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TemplateAppKids
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        MediaElement MediaPlayer;

        public MainPage()
        {
            InitializeComponent();
            // The handler uses this field without a null check, and `as` yields null when the
            // named element is not a MediaElement.
            MediaPlayer = this.FindByName("media_element") as MediaElement;
        }

        private void video_1_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            var state = MediaPlayer.CurrentState;
            // A ClassId that matches no case leaves the player untouched.
            switch (btn.ClassId)
            {
                case "video_1":
                    MediaPlayer.Stop();
                    MediaPlayer.Source = new Uri("ms-appx:///video_" + getNextRandomVideo() + ".mp4");
                    MediaPlayer.Play();
                    // The family-policy flag is set before the interstitial is loaded and shown.
                    MarcTron.Plugin.CrossMTAdmob.Current.ComplyWithFamilyPolicies = true;
                    MarcTron.Plugin.CrossMTAdmob.Current.LoadInterstitial("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
                    MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case "video_2":
                    // Any state other than Paused, such as Playing or Stopped, leads to Pause.
                    if (state == MediaElementState.Paused)
                    {
                        MediaPlayer.Play();
                    }
                    else
                    {
                        MediaPlayer.Pause();
                    }
                    break;
                case "video_3":
                    MediaPlayer.Stop();
                    MediaPlayer.Source = new Uri("ms-appx:///video_" + getNextRandomVideo() + ".mp4");
                    MediaPlayer.Play();
                    MarcTron.Plugin.CrossMTAdmob.Current.ComplyWithFamilyPolicies = true;
                    MarcTron.Plugin.CrossMTAdmob.Current.LoadInterstitial("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
                    MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
                    break;
            }
        }

        public string getNextRandomVideo()
        {
            // The upper bound of Next is exclusive, so the result is "1", "2" or "3".
            return new Random().Next(1, 4).ToString();
        }
        public string GetYouTubeUrl(string videoId)
        {
            string url = Environment.GetEnvironmentVariable("YOUTUBE_VIDEO_INFO_URL") ?? "https://www.youtube.com/get_video_info?video_id="; // default url
            url = url + videoId;

            using (HttpClient client = new HttpClient())
            {
                var video_info = client.GetStringAsync(url).Result;
                // The response is a query string whose player_response field carries HTML-encoded
                // JSON.
                NameValueCollection querystring = HttpUtility.ParseQueryString(video_info);
                var playerResponseString = System.Net.WebUtility.HtmlDecode(querystring["player_response"]);
                JObject playerResponse = JObject.Parse(playerResponseString);
                return (string)playerResponse["streamingData"]["formats"][0]["url"];
            }
        }
    }
}
