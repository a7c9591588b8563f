/*
 * Page with its navigation bar hidden that creates its own NCEnsureSecretViewModel as
 * BindingContext and passes it this page's Navigation.
 */
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NCEnsureSecurityPage : ContentPage
    {
        public NCEnsureSecurityPage()
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new NCEnsureSecretViewModel(Navigation);
        }
    }
}
