/*
 * Backs a loan overview screen. The constructor wires tap commands to navigation and popup
 * actions, then starts loading the user's token, loan number and locally stored loan record into
 * bindable properties. Each property setter raises PropertyChanged so a bound view refreshes as
 * the asynchronous load fills values in. Most navigation actions close the flyout on App.basePage
 * and push a page onto App.Navigation without animation, and several first record the originating
 * page in the shared UIHelper.NavigatePage. Toggling the ad flips ShowAd and broadcasts the new
 * value through MessagingCenter.
 */
namespace GalneRio.Core.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using GalneRio.Core.Models;
    using GalneRio.Core.Resources;
    using GalneRio.Core.Services;
    using GalneRio.Core.Utilities;
    using GalneRio.Core.Views;
    using GalneRio.DAL.LOCAL;
    using GalneRio.Utilities;
    using GalneRio.Views;
    using Newtonsoft.Json;
    using Rg.Plugins.Popup.Extensions;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class LoanOverViewViewModel : INotifyPropertyChanged
    {
        private ICommand termsandConditionsTapCommand;
        private ICommand tapReadyToRefinance, tapReadyToBuy, makeAPaymentTapCommand, quickPayTapCommand, myLoanTapCommand, paymentHistoryTapCommand;
        private bool showAd;
        private string _loanNumber, _loanNumberMask, _loanAddress, _nextPaymentDue;
        private int quickPay;
        private Color quickPayColor;
        private string _quickPayText;
        private int stkLoanDetailsHeight;
        private string token = string.Empty;
        /// <summary>
        /// Expression-bodied and static, so it rereads the "Services" section of APIConfig.json on
        /// every access rather than caching it.
        /// </summary>
        public static APIConfig apiconfig => Configuration.ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services");
        public ICommand TermsandConditionsTapCommand => termsandConditionsTapCommand;
        public INavigation Navigation { get; set; }
        public ICommand ShowHideAdTapCommand { get; private set; }
        public ICommand TapReadyToRefinance => tapReadyToRefinance;
        public ICommand TapReadyToBuy => tapReadyToBuy;
        public ICommand MakeAPaymentTapCommand => makeAPaymentTapCommand;
        public ICommand QuickPayTapCommand => quickPayTapCommand;
        public ICommand MyLoanTapCommand => myLoanTapCommand;
        public ICommand PaymentHistoryTapCommand => paymentHistoryTapCommand;
        public bool ShowAd
        {
            get { return showAd; }
            set
            {
                showAd = value;
                this.OnPropertyChanged(nameof(ShowAd));
            }
        }
        public string LoanNumber
        {
            get { return _loanNumber; }
            set
            {
                _loanNumber = value;
                // Setting the loan number also regenerates the masked form from the last four
                // characters, e.g. "1234567890" becomes "Loan: XXXXXX7890". The mask's change
                // notification fires before LoanNumber's own.
                LoanNumberMask = "Loan: XXXXXX" + value.Substring(value.Length - 4);
                this.OnPropertyChanged(nameof(LoanNumber));
            }
        }
        public string LoanNumberMask
        {
            get { return _loanNumberMask; }
            set
            {
                _loanNumberMask = value;
                this.OnPropertyChanged(nameof(LoanNumberMask));
            }
        }
        public string LoanAddress
        {
            get { return _loanAddress; }
            set
            {
                _loanAddress = value;
                this.OnPropertyChanged(nameof(LoanAddress));
            }
        }
        public string NextPaymentDue
        {
            get { return _nextPaymentDue; }
            set
            {
                _nextPaymentDue = value;
                this.OnPropertyChanged(nameof(NextPaymentDue));
            }
        }
        public int QuickPay
        {
            get { return quickPay; }
            set
            {
                quickPay = value;
                this.OnPropertyChanged(nameof(QuickPay));
            }
        }
        public Color QuickPayColor
        {
            get { return quickPayColor; }
            set
            {
                quickPayColor = value;
                this.OnPropertyChanged(nameof(QuickPayColor));
            }
        }
        public string QuickPayText
        {
            get { return _quickPayText; }
            set
            {
                _quickPayText = value;
                this.OnPropertyChanged(nameof(QuickPayText));
            }
        }

        public int StkLoanDetailsHeight
        {
            get { return stkLoanDetailsHeight; }
            set
            {
                stkLoanDetailsHeight = value;
                this.OnPropertyChanged(nameof(StkLoanDetailsHeight));
            }
        }

        /// <summary>
        /// Commands are created before LoadData runs so they exist as soon as the view binds.
        /// </summary>
        public LoanOverViewViewModel(INavigation navigation)
        {
            this.Navigation = navigation;

            ShowAd = false;
            // Starting height of the loan details area before any data arrives.
            StkLoanDetailsHeight = 280;
            ShowHideAdTapCommand = new Command(() => { this.ShowHideAd(); });
            makeAPaymentTapCommand = new Command(async () => { await MakePayment(); });
            quickPayTapCommand = new Command(async () => { await QuickPayment(); });
            myLoanTapCommand = new Command(async () => { await MyLoanProfile(); });
            paymentHistoryTapCommand = new Command(async () => { await PaymentHistory(); });
            termsandConditionsTapCommand = new Command(async () => { await TermsandConditions(); });

            // LoadData is async void, so the constructor returns at its first await and the
            // properties are filled in later through change notifications.
            LoadData();
        }

        /// <summary>
        /// Reads the token, then the loan number from UserUtil, then the local record keyed by that
        /// number. If no record is found, only LoanNumber and its mask are set and the other fields
        /// keep their defaults.
        /// </summary>
        public async void LoadData()
        {
            token = await UserUtil.GetToken();
            LoanNumber = await UserUtil.GetLoanNumber();
            var localDataManager = new LocalDataManager();
            var loanDataLocalData = await localDataManager.GetLoanDataLOCAL(LoanNumber);
            if (loanDataLocalData != null)
            {
                // Replaces the UserUtil value with the stored one, which recomputes the mask
                // again.
                LoanNumber = loanDataLocalData.LoanNumber;
                LoanAddress = loanDataLocalData.PropertyStreet;
                // The address is built from the street plus ", part" for each non-empty city,
                // state and zip. For example, "1 Main St", "Springfield", "" and "12345" give "1
                // Main St, Springfield, 12345". Each append raises PropertyChanged again.
                if (!string.IsNullOrEmpty(loanDataLocalData.PropertyCity))
                {
                    LoanAddress += ", " + loanDataLocalData.PropertyCity;
                }
                if (!string.IsNullOrEmpty(loanDataLocalData.PropertyState))
                {
                    LoanAddress += ", " + loanDataLocalData.PropertyState;
                }
                if (!string.IsNullOrEmpty(loanDataLocalData.PropertyZipCode))
                {
                    LoanAddress += ", " + loanDataLocalData.PropertyZipCode;
                }
                NextPaymentDue = loanDataLocalData.NextPaymentDue;
                QuickPay = loanDataLocalData.QuickPay;
                // A QuickPay value of 0 gives gray "SET UP QUICK PAY", and any other value gives
                // green "QUICK PAY".
                QuickPayText = (QuickPay == 0 ? "SET UP QUICK PAY" : "QUICK PAY");
                QuickPayColor = (QuickPay == 0 ? Color.Gray : Color.FromHex("#57B947"));
            }
        }

        public async Task TermsandConditions()
        {
            // Closes the flyout menu before pushing the page, so the new page is not hidden behind
            // it.
            App.basePage.IsPresented = false;
            await App.Navigation.PushAsync(new TermsandConditionsPage(), false);
        }

        private async Task MyLoanProfile()
        {
            // Stores the page being navigated to in shared static state that other code can read
            // after the push.
            UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;
            App.basePage.IsPresented = false;
            await App.Navigation.PushAsync(new MyLoansPage(), false);
        }

        public void ShowHideAd()
        {
            // Sends the new visibility with sender "LoanOverviewPage" and message "OpenCloseAd" so
            // subscribers can react. StkLoanDetailsHeight is not changed here.
            this.ShowAd = (!this.ShowAd);
            MessagingCenter.Send<string, bool>("LoanOverviewPage", "OpenCloseAd", ShowAd);
        }

        /// <summary>
        /// Picks a fixed height from ad visibility and platform: 710 on iOS or 720 elsewhere when
        /// the ad is shown, and 330 on iOS or 310 elsewhere when it is hidden.
        /// </summary>
        private int GetStkLoanDetailsHeight(bool ShowAd)
        {
            int height = 0;
            if (ShowAd)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    height = 710;
                }
                else
                {
                    height = 720;
                }
            }
            else
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    height = 330;
                }
                else
                {
                    height = 310;
                }
            }
            return height;
        }

        private async Task QuickPayment()
        {
            // Only a value of 1 opens the quick-pay popup, with a null argument. Every other
            // value, including 0, opens the help popup instead.
            if (QuickPay == 1)
            {
                PopUpQuickPay2 popUpQuickPay = new PopUpQuickPay2(null);
                await App.Navigation.PushPopupAsync(popUpQuickPay, true);
            }
            else
            {
                PopUpQuickPayHelp popUpQuickPayHelp = new PopUpQuickPayHelp(true);
                await App.Navigation.PushPopupAsync(popUpQuickPayHelp, true);
            }
        }

        private async Task MakePayment()
        {
            UIHelper.NavigatePage = UIHelper.PageType.MakeAPayment;
            App.basePage.IsPresented = false;

            await App.Navigation.PushAsync(new PayOneTimePage(), false);
        }

        private async Task PaymentHistory()
        {
            UIHelper.NavigatePage = UIHelper.PageType.PaymentHistory;
            App.basePage.IsPresented = false;

            // Passes LoanNumber as it stands when the command is tapped.
            await App.Navigation.PushAsync(new PayHistoryPage(LoanNumber), false);
        }

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when at least one handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
