/*
 * Sets up the new-customer identity confirmation page from compiled XAML, hides its navigation
 * bar, turns off main-page gestures, and binds a view model that receives this page's navigation.
 */
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NCConfirmIdentityPage : ContentPage
    {
        public NCConfirmIdentityPage()
        {
            // Runs first so the XAML elements exist before the binding context is assigned.
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            (Xamarin.Forms.Application.Current.MainPage as BasePage).IsGestureEnabled = false;
            BindingContext = new NCConfirmIdentityViewModel(Navigation);
        }
    }
}
