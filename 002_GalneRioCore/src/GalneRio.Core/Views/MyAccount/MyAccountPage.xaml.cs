/*
 * Code-behind for the account page: each appearance marks the page as current for the UI helpers,
 * shows the Face ID switch only on iOS and loads view-model data. Toggling the switch writes the
 * face authentication flag into the locally stored user profile, and turning it off also removes
 * the saved user name and password.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.Utilities;
using GalneRio.Core.Authentication;
using Xamarin.Forms.StyleSheets;
using GalneRio.Core.ViewModels;
using System.Threading.Tasks;
using GalneRio.Core.Helper;
using GalneRio.Core.Resources;
using GalneRio.DAL;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;


namespace GalneRio.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyAccountPage : ContentPage
	{
        private readonly IAuthenticationLogic authenticationLogic;

        public MyAccountPage()
		{
			InitializeComponent();
            // Assumes the app's main page is a BasePage, otherwise this cast throws.
            NavigationPage.SetHasNavigationBar(this, false);
            ((BasePage)App.Current.MainPage).IsGestureEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UIHelper.NavigatePage = UIHelper.PageType.MyAccount;
            UIHelper.UpdateBackgroundColor();
            // BindingContext must be a MyAccountViewModel, or the next line throws.
            var vm = BindingContext as MyAccountViewModel;
            vm.FaceIDVisible = Device.RuntimePlatform == Device.iOS;
            // Loading is queued, so OnAppearing finishes and sets opacity before the data arrives.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await vm.LoadData();
            });
            UIHelper.UpdateOpacity();
            UIHelper.CurrentPage = UIHelper.PageType.MyAccount;
        }

        private async void FaceTouchID_Toggled(object sender, ToggledEventArgs e)
        {
            var vm = BindingContext as MyAccountViewModel;
            if (EnableFaceTouchID.IsToggled)
            {
                await ChangeUserProfile(1);
            }
            else
            {
                UserUtil.RemoveUserName();
                UserUtil.RemovePassword();
                await ChangeUserProfile(0);
            }
        }

        /// <summary>
        /// Passes on the populate result when a stored profile exists, or returns 1 without writing
        /// anything when none exists.
        /// </summary>
        private async Task<int> ChangeUserProfile(int FaceID)
        {         
            LocalDataManager localDataManager = new LocalDataManager();

            var UserProfileLocalData = await localDataManager.GetUserProfileLD();
            if (UserProfileLocalData != null)
            {
                // A fresh profile, not the loaded one, so only UserID and the flag are set.
                UserProfileLD userProfile = new UserProfileLD();
                userProfile.UserID = 1;
                 userProfile.FaceIDAuthenticate = FaceID;
                localDataManager.RefreshUserProfileLD();
                return await localDataManager.PopulateUserProfileLD(userProfile);
            }
            else
            {
                return 1;
            }


        }

    }
}
