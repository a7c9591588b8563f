/*
 * Builds the page from its compiled XAML, hides its navigation bar when it sits in a
 * NavigationPage, and makes a new NCLoanNumberViewModel, given the page's Navigation, its binding
 * context.
 */
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NCLoanNumberPage : ContentPage
    {
        public NCLoanNumberPage()
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new NCLoanNumberViewModel(Navigation);
        }
    }
}
