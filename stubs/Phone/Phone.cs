// Stand-in for a phone running the app (no Xamarin.Forms platform is served here): it runs the main
// thread, timers and animations, hands the app its pages' Appearing and shows the screen as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using TemplateAppKids;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Phone : SynchronizationContext, IPlatformServices, ISystemResourcesProvider
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread main = Thread.CurrentThread;

        public App App { get; }

        public Phone()
        {
            Device.PlatformServices = this;
            Ticker.SetDefault(null);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            SetSynchronizationContext(this);
            App = new App();
            App.PropertyChanged += (sender, e) => { if (e.PropertyName == nameof(App.MainPage)) Show(); };
            Show();
        }

        static void Main()
        {
            var phone = new Phone();
            var ended = false;
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;)
                {
                    var typed = line;
                    phone.BeginInvokeOnMainThread(() => phone.Type(typed));
                }
                phone.BeginInvokeOnMainThread(() => ended = true);
            }) { IsBackground = true }.Start();
            phone.RunUntil(() => ended);
        }

        public void RunUntil(Func<bool> done)
        {
            while (!done())
                if (queue.TryTake(out var action, 50)) action();
        }

        public void Type(string line)
        {
            var button = line.StartsWith("tap ") ? All(App.MainPage).OfType<Button>().FirstOrDefault(b => b.ClassId == line.Substring(4)) : null;
            if (button != null) ((IButtonController)button).SendClicked();
            else if (line != "screen") Console.WriteLine($"nothing was tapped: {line}");
            Console.WriteLine(Screen());
        }

        public string Screen()
        {
            var screen = App.MainPage.GetType().Name;
            foreach (var element in All(App.MainPage).OfType<VisualElement>())
            {
                var seen = element switch
                {
                    Button b => $"button {b.ClassId} {File(b.ImageSource)}",
                    Image i => $"image {File(i.Source)} scale {i.Scale:0.00}",
                    MediaElement m => $"player {File(m.Source.Segments.Last())} {m.CurrentState}",
                    _ => null
                };
                if (seen != null) screen += $"\n  {seen}{(element.IsVisible ? "" : " (hidden)")}";
            }
            return screen;
        }

        void Show()
        {
            App.MainPage.SendAppearing();
            Console.WriteLine(Screen());
        }

        static IEnumerable<Element> All(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        static string File(ImageSource source) => File(((FileImageSource)source).File);

        static string File(string name) =>
            System.IO.File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", name)) ? name : name + " (missing)";

        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));
        public void BeginInvokeOnMainThread(Action action) => queue.Add(action);
        public bool IsInvokeRequired => Thread.CurrentThread != main;
        /// <summary>
        /// RuntimePlatform is always Android and RequestedTheme always Light here, whatever the
        /// host, whereas Xamarin.Forms platforms report their own OS and the user's theme.
        /// </summary>
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        public Ticker CreateTicker() => new PhoneTicker();
        /// <summary>
        /// Every NamedSize gives 14 here, where Xamarin.Forms platforms return a separate size for
        /// each NamedSize and element type.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => Device.BeginInvokeOnMainThread(() => { if (callback()) StartTimer(interval, callback); }));

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// From here to GetNativeSize each service throws NotSupportedException, where
        /// Xamarin.Forms platforms hash strings, read named colors, fetch streams, open URIs, quit
        /// and measure native views.
        /// </summary>
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();

        class PhoneTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() =>
                timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16);

            protected override void DisableTimer() => timer.Dispose();
        }
    }
}
