using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpFingerPrint : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUpFingerPrint()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;
        }

        public void Agree_Clicked(object sender, System.EventArgs e)
        {
            MessagingCenter.Send<string>("LoginPage", "DroidLoginWithFingerprint");
            PopupNavigation.Instance.PopAllAsync(true);
        }

        public void Decline_Clicked(object sender, System.EventArgs e)
        {
            MessagingCenter.Send<string>("LoginPage", "DeclineFingerPrint");
            PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
