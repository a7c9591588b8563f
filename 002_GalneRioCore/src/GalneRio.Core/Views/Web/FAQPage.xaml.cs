/*
 * Shows the FAQ in a web view whose address comes from the Services section of APIConfig.json,
 * with the navigation bar hidden and gestures enabled.
 */
using Xamarin.Forms;
using GalneRio.Core.Configuration;
using GalneRio.Core.Models;

namespace GalneRio.Core.Views
{
    public partial class FAQPage : ContentPage
    {

        public static APIConfig apiconfig => ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services");

        public FAQPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            (Application.Current.MainPage as BasePage).IsGestureEnabled = true;

            WebView.Source = apiconfig.EndPoints.FAQPage;

        }

    }
}
