using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpNewVersion : PopupPage
    {
        /**
         * This loads the pop up message on the login page when declining/accepting the new version update.
         */
        public PopUpNewVersion (string AppName, string currentVersionNumber, string latestVersionNumber)
		{
			InitializeComponent ();
            // Background taps do not dismiss the popup, so the user has to agree or decline.
            CloseWhenBackgroundIsClicked = false;

            lblMessage.Text = "A new version of the app is available!\n\n" +
                "\nThis is a required update to continue usage of this app." +
                "\n\nYour Version:  " + currentVersionNumber + " " +
                "\n\nLatest Version: " + latestVersionNumber;
        }

        // When user accepts, it loads the app store to update this app
        public void Agree_Clicked(object sender, EventArgs e)
        {
            // iOS opens the App Store link; every other platform opens the Play Store link.
            Device.OpenUri(new System.Uri(Device.RuntimePlatform == Device.iOS ? "https://apps.apple.com/app/idAPP_STORE_ID " : "https://play.google.com/store/apps/details?id=PLAY_STORE_PACKAGE_ID"));
            
            PopupNavigation.Instance.PopAsync(true); // Closes this popup window
        }

        // When user declines, it asks the login page to close the app
        public void Decline_Clicked(object sender, EventArgs e)
        {
            // Declining only sends "DeclineVersion" from "LoginPage"; nothing happens unless the
            // login page has subscribed to that message.
            MessagingCenter.Send("LoginPage", "DeclineVersion");
			
			PopupNavigation.Instance.PopAsync(true);	// Closes this popup window
        }
    }
}
