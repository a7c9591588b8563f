/*
 * Code-behind for the login screen. The constructor hides the navigation bar and the no-connection
 * label, enlarges the spinner on iOS, and binds a LoginViewModel that receives the page's
 * Navigation and the source string. Tapping the eye icon switches password masking and swaps the
 * icon. The Face/Touch ID switch saves its state to a local user profile. The back button and the
 * page's appearance update app-wide state.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.DS;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using GalneRio.DAL.LOCAL;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Utilities;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and used only by the toggle handler to write the profile.
        /// </summary>
        LocalDataManager localDataManager;

        public LoginPage(string source)
        {
            InitializeComponent();

            localDataManager = new LocalDataManager();
            lblNoConnection.IsVisible = false;

            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ActSpinner.Scale = 2;
            }

            BindingContext = new LoginViewModel(Navigation, source);
        }

        private void ShowPassword_Tapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Each tap flips masking. The icon shows hide_password while the text is visible
                // and show_password while it is masked.
                if (password.IsPassword)
                {
                    password.IsPassword = false;
                    ShowPasswordIcon.Source = ImageSource.FromResource(
                                                      "GalneRio.Core.Images.icons.hide_password.png");
                }
                else
                {
                    password.IsPassword = true;
                    ShowPasswordIcon.Source = ImageSource.FromResource(
                                                      "GalneRio.Core.Images.icons.show_password.png");
                }
            });
        }

        public void Username_TextChanged(object sender, EventArgs args)
        {
        }

        private async void FaceTouchID_Toggled(object sender, ToggledEventArgs e){
            // Profile with UserID 1, where FaceIDAuthenticate is 1 when the switch is on and 0
            // when it is off.
            var myUser = new GalneRio.LocalData.UserProfileLD(){
                                                                   UserID = 1,
                                                                   FaceIDAuthenticate = EnableFaceTouchID.IsToggled ? 1 : 0
            };
            localDataManager.RefreshUserProfileLD();
            await localDataManager.PopulateUserProfileLD(myUser);
        }

        protected override bool OnBackButtonPressed()
        {
            btnNewAccess.IsEnabled = false;

            // On Android, closes the app through the platform service; other platforms only get
            // the base handler.
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IAndroidMethods>().CloseApp();
            }

            return base.OnBackButtonPressed();
        }

        protected override void OnAppearing()
        {
            // Requires MainPage to be a BasePage, because otherwise the cast yields null and the
            // next statement throws.
            UIHelper.NavigatePage = UIHelper.PageType.Login;
            (Application.Current.MainPage as BasePage).IsGestureEnabled = false;
        }

    }
}
