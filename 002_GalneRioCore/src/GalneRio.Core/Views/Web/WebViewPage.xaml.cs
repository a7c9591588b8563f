/*
 * Loads a caller-chosen URL into a web view under a titled header and shows a spinner while pages
 * load. Callers set PageTitle and Url before the page appears, because OnAppearing reads them
 * then. The navigating handlers toggle the spinner for each later navigation inside the view.
 */
using Xamarin.Forms;

using GalneRio.Core.Resources;
using GalneRio.Core.Views;

namespace GalneRio.Core.Views.Web
{
    public partial class WebViewPage : ContentPage
    {
        public string PageTitle { get; set; }

        public string Url { get; set; }

        public string PageSource { get; set; }

        public WebViewPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This is reassigned on every appearance, so coming back to this page reloads Url.
            webviewcomms.Source = Url;

            ActSpinner.IsVisible = true;
            NavHeader.NavHeaderText = PageTitle;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<string>(this, "HeaderBackClicked");
        }


        void GoBack()
        {
            var ret = OnBackButtonPressed();

            // The page pops itself only when OnBackButtonPressed reports that it did not handle
            // the back action.
            if (ret == false)
            {
                Navigation.PopAsync();
            }
        }

        void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            ActSpinner.IsVisible = true;
        }

        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            ActSpinner.IsVisible = false;
        }

    }
}
