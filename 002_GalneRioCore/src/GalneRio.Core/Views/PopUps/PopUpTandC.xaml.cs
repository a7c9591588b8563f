/*
 * A terms-and-conditions popup that tapping the background won't close. Agree and Decline each pop
 * every open popup, wait until this page has disappeared, then send a MessagingCenter message from
 * "LoginPage" asking for either a decline or biometric login. A completion source is created fresh
 * on each appearance and completed on disappearance, which is how the handlers know the page is
 * gone.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpTandC : PopupPage
    {
        /// <summary>
        /// Created only in OnAppearing, so reading PopupClosedTask before the first appearance
        /// throws on null.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;

        public PopUpTandC()
        {
            InitializeComponent();

            this.CloseWhenBackgroundIsClicked = false;
        }

        #region Task Completion Management

        public Task PopupClosedTask
        {
            get { return taskCompletionSource.Task; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Completing here releases the awaits in AcceptTerms and DeclineTerms.
            taskCompletionSource.SetResult(true);
        }

        #endregion


        #region TandC Acceptance Handlers

        public void Agree_Clicked(object sender, System.EventArgs e)
        {
            // The click handler returns at once and the work runs on a thread-pool task.
            Task.Run(async () =>
            {
                await AcceptTerms();
            });
        }

        public void Decline_Clicked(object sender, System.EventArgs e)
        {
            Task.Run(async () =>
            {
                await DeclineTerms();
            });      
        }

        private async Task DeclineTerms()
        {
            await PopupNavigation.Instance.PopAllAsync(true);
            // Waiting here means the message goes out only after the popup has left the screen.
            await this.PopupClosedTask;

            MessagingCenter.Send<string>("LoginPage", "DeclineTerms");
        }

        private async Task AcceptTerms()
        {
            // Dismiss popup.
            await PopupNavigation.Instance.PopAllAsync(true);
            await this.PopupClosedTask;

            // Trigger proceeding with touch ID login.
            MessagingCenter.Send<string>("LoginPage", "LoginWithBiometrics");
        }

        #endregion
    }
}
