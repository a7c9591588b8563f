/*
 * Shows a popup page with the given message, which tapping the background does not dismiss.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpActivity : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUpActivity(string Msg)
        {
            // Builds the XAML controls first, since lblMessage is null until this runs.
            InitializeComponent();
            lblMessage.Text = Msg;            
            CloseWhenBackgroundIsClicked = false;
        }
    }
}
