/*
 * Starts the app: enables the experimental MediaElement flag, loads the app's XAML, then shows
 * PantallaCargaPage first; the lifecycle hooks are empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TemplateAppKids
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            // Set before any page is built, because MainPage uses a MediaElement.
            Device.SetFlags(new[] { "MediaElement_Experimental" });

            InitializeComponent();

            MainPage = new PantallaCargaPage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
