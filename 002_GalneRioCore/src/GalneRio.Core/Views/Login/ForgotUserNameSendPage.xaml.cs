/*
 * Builds the page from its compiled XAML, binds it to a ForgotUsernameViewModel and hides the
 * navigation bar.
 */
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ForgotUserNameSendPage : ContentPage
    {
        public ForgotUserNameSendPage()
        {
            InitializeComponent();

            // The view model receives this page's Navigation, so any navigation it does acts on
            // this page's stack.
            this.BindingContext = new ForgotUsernameViewModel(this.Navigation);

            //hide parent nav bar
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
