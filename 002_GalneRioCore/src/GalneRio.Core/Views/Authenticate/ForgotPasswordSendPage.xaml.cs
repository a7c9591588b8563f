/*
 * Builds the forgot-password send page from compiled XAML, binds it to a ForgotPasswordViewModel,
 * and hides the navigation bar.
 */
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views.Authenticate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordSendPage : ContentPage
    {
        public ForgotPasswordSendPage()
        {
            InitializeComponent();
            // The view model receives this page's Navigation, so it can move between pages itself.
            BindingContext = new ForgotPasswordViewModel(Navigation);
            
			NavigationPage.SetHasNavigationBar(this, false);
        }
	}
}
