/*
 * Plays a splash image animation when the page appears, then makes MainPage the application's main
 * page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TemplateAppKids
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PantallaCargaPage : ContentPage
    {
        public PantallaCargaPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Each ScaleTo is awaited, so the steps run one after another and the page switch
            // waits for all of them.
            await splashImage.ScaleTo(1, 1500);

            await splashImage.ScaleTo(1, 1500);
            // Shrinks the image to 80% over 1.8 seconds at a constant rate.
            await splashImage.ScaleTo(0.8, 1800, Easing.Linear);

            splashImage.IsVisible = false;
            // Reemplazar la página de carga por la principal
            Application.Current.MainPage = new MainPage();
        }
    }
}
