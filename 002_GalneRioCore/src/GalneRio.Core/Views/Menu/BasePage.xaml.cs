/*
 * Hosts the app's slide-out menu beside its content pages and keeps both in step with whether the
 * menu is open. Each open or close of the menu is sent to the main thread. Opening it recolours
 * the page behind, then refreshes the menu's drop-down and loan number. Closing it restores
 * colours only for one page.
 */
using GalneRio.Core.Utilities;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasePage : MasterDetailPage
    {
        public BasePage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            this.MasterBehavior = MasterBehavior.SplitOnPortrait;

            // The lambda runs on every open and every close of the menu, and IsPresented tells the
            // two apart.
            this.IsPresentedChanged += async (s, e) =>
            {
                await OnPresentedChanged(s, e);
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async Task OnPresentedChanged(object sender, EventArgs e)
        {
            // The work is only queued here, so the returned task finishes before the menu has been
            // refreshed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (IsPresented)
                {
                    UIHelper.UpdatePageColorsToBehindMenu();

                    // The drop-down is loaded first, and only then is the loan number fetched and
                    // set.
                    await (Master as SlidingMenuPage).GetDropDown();
                    string loanNumber = await UserUtil.GetLoanNumber();
                    await (Master as SlidingMenuPage).SetLoanNumber(loanNumber);
                }
                else
                {
                    // Background and opacity are restored only when the current page is the same
                    // page as UIHelper.NavigatePage.
                    if (UIHelper.CurrentPage == UIHelper.NavigatePage)
                    {
                        UIHelper.UpdateBackgroundColor();
                        UIHelper.UpdateOpacity();
                    }
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
