/*
 * Static UI state shared across pages. NavigatePage and CurrentPage record navigation. The colour
 * methods rewrite application resources, so elements using these keys as DynamicResource restyle
 * immediately, and ShowLoading shows a brief activity popup. Undoing UpdatePageColorsToBehindMenu
 * needs both UpdateBackgroundColor and UpdateOpacity, because the former leaves opacity at 0.5.
 */
using System.Linq;
using System.Threading.Tasks;
using GalneRio.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GalneRio.Core.Utilities
{
    public static class UIHelper
    {
        #region Page Types
        public enum PageType
        {
            Login,
            LoanOverview,
            MakeAPayment,
            PaymentHistory,
            VerifyPayment,
            ConfirmPayment,
            Help,
            MyAccount,
            LoanSummary
        }

        /// <summary>
        ///     The page being navigated to.
        /// </summary>
        public static PageType NavigatePage { get; set; }

        /// <summary>
        ///     The page that shows.
        /// </summary>
        public static PageType CurrentPage { get; set; }
        #endregion

        #region Colors (App dynamic resources)
        /// <summary>
        /// These are resource dictionary keys, not values; a StaticResource reader would not see
        /// later changes.
        /// </summary>
        private const string MainHeaderBackGroundColor = "TALDARENMainHeaderBackGroundColor";
        private const string MainHeaderOpacity = "TALDARENMainHeaderOpacity";
        private const string MenuHeaderBackGroundColor = "TALDARENMenuHeaderBackGroundColor";
        private const string WhiteColor = "TALDARENWhiteColor";

        private const string PageBackGroundHex = "#FAFAFA";
        private const string BehindMenuBackGroundHex = "#9E9E9E";
        private const string BehindMenuWhiteHex = "#BDBDBD";
        /// <summary>
        /// 1 is fully opaque; while the menu is open the header drops to 0.5.
        /// </summary>
        private const double PageOpacity = 1;
        private const double BehindMenuOpacity = 0.5;

        /// <summary>
        /// How long ShowLoading keeps its popup up before removing it.
        /// </summary>
        private const int LoadingDisplayMilliseconds = 400;

        /// <summary>
        /// The popup ShowLoading pushed, or null when none is tracked.
        /// </summary>
        private static PopUpActivity loadingPopup;

        /// <summary>
        ///     Page colors when the page shows (menu closed).
        /// </summary>
        public static void UpdateBackgroundColor()
        {
            SetResource(MainHeaderBackGroundColor, Color.FromHex(PageBackGroundHex));
            SetResource(MenuHeaderBackGroundColor, Color.FromHex(PageBackGroundHex));
            SetResource(WhiteColor, Color.White);
        }

        /// <summary>
        ///     Page opacity when the page shows (menu closed).
        /// </summary>
        public static void UpdateOpacity()
        {
            SetResource(MainHeaderOpacity, PageOpacity);
        }

        /// <summary>
        ///     Dim the page behind the sliding menu.
        /// </summary>
        public static void UpdatePageColorsToBehindMenu()
        {
            SetResource(MainHeaderBackGroundColor, Color.FromHex(BehindMenuBackGroundHex));
            SetResource(MenuHeaderBackGroundColor, Color.FromHex(BehindMenuBackGroundHex));
            SetResource(WhiteColor, Color.FromHex(BehindMenuWhiteHex));
            SetResource(MainHeaderOpacity, BehindMenuOpacity);
        }

        private static void SetResource(string key, object value)
        {
            // With no running Application there is no resource dictionary, so the update is
            // skipped silently.
            if (Application.Current == null)
            {
                return;
            }
            Application.Current.Resources[key] = value;
        }
        #endregion

        #region Loading
        /// <summary>
        ///     Show the activity popup with a message while the page changes, then take it away;
        ///     show = false takes it away at once.
        /// </summary>
        public static async Task ShowLoading(bool show, string msg)
        {
            // A true call both shows and removes: it pushes the popup, waits 400 ms, then the
            // block below pops it in the same call. A true call while a popup is already tracked
            // goes straight to removal.
            if (show && loadingPopup == null)
            {
                loadingPopup = new PopUpActivity(msg);
                await PopupNavigation.Instance.PushAsync(loadingPopup, true);
                await Task.Delay(LoadingDisplayMilliseconds);
            }

            if (loadingPopup != null)
            {
                // Pops only when the loading popup is topmost, so a popup pushed over it is left
                // in place; the field is cleared either way.
                if (PopupNavigation.Instance.PopupStack.LastOrDefault() == loadingPopup)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
                loadingPopup = null;
            }
        }
        #endregion
    }
}
