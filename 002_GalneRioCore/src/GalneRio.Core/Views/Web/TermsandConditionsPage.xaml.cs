/*
 * Sets up the terms page with no navigation bar and turns on gestures on the app's main page,
 * which must be a BasePage.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Views
{
    public partial class TermsandConditionsPage : ContentPage
    {
        public TermsandConditionsPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            (Application.Current.MainPage as BasePage).IsGestureEnabled = true;
        }
    }
}
