/*
 * View model for a loan summary screen. The constructor blocks until it has read every locally
 * stored loan record, the token and the current loan number. LoadData then picks the record
 * matching LoanNumber and fills bindable properties for the address, amount due, problem-loan
 * state and Quick Pay status. It also deserializes any locally stored offer details and passes
 * them to the page through MessagingCenter. The tap commands open Quick Pay popups or push the
 * one-time payment page, and a can-execute flag disables each command while its handler runs.
 */
namespace GalneRio.Core.ViewModels
{
    using GalneRio.Core.Models;
    using GalneRio.Core.Resources;
    using GalneRio.Core.Services;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using GalneRio.DAL.LOCAL;
    using GalneRio.LocalData;
    using Xamarin.Forms;
    using System.Threading.Tasks;
    using Xamarin.Forms.Xaml;
    using System.Linq;
    using Newtonsoft.Json;
    using GalneRio.Core.Utilities;
    using Rg.Plugins.Popup.Services;
    using System.Collections.Generic;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Pages;
    using GalneRio.Core.Enumerator;
    using GalneRio.Core.Views;
    using GalneRio.Views;
    using GalneRio.Utilities;

    public class MyLoanViewModel : BaseViewModel
    {
        private readonly IMyLoansServices _services;
        /// <summary>
        /// Offer details for the current loan, read in LoadData. When it is null, LoadData returns
        /// before any campaign content is shown or sent.
        /// </summary>
        private LoanOfferDetailLD loanOfferDetailLOCAL;
        /// <summary>
        /// Every local loan record, loaded once in the constructor and searched by LoanNumber in
        /// LoadData. It stays null if that load throws, and LoadData then fails its lookup, logs
        /// the error and returns.
        /// </summary>
        private List<LoanDataLD> LoanDataLOCAL;
        private string _loanNumber;
        private LocalDataManager localDataManager;
        private TALDARENLocalDB taldarenLocalDB;

        private LoanOfferDetailLD loanOfferDetailLocalData;
        public LoanOfferDetailLD LoanOfferDetailLocalData
        {
            get { return loanOfferDetailLocalData; }
            set
            {
                loanOfferDetailLocalData = value;
                OnPropertyChanged("LoanOfferDetailLocalData");
            }
        }

        private bool hasQuickPaySetup;
        public bool HasQuickPaySetup
        {
            get { return hasQuickPaySetup; }
            set
            {
                hasQuickPaySetup = value;
                OnPropertyChanged("HasQuickPaySetup");
            }
        }

        private bool actLoadingVisible;
        public bool ActLoadingVisible
        {
            get { return actLoadingVisible; }
            set
            {
                actLoadingVisible = value;
                OnPropertyChanged("ActLoadingVisible");
            }
        }

        private bool showCampaign;
        public bool ShowCampaign
        {
            get { return showCampaign; }
            set
            {
                showCampaign = value;
                OnPropertyChanged("ShowCampaign");
            }
        }

        private LnOfferDetailLD lnOfferDetailLD;
        public LnOfferDetailLD LnOfferDetailLD
        {
            get { return lnOfferDetailLD; }
            set
            {
                lnOfferDetailLD = value;
                OnPropertyChanged("LnOfferDetailLD");
            }
        }

        private bool showAd;
        public bool ShowAd
        {
            get { return showAd; }
            set
            {
                showAd = value;
                OnPropertyChanged("ShowAd");
            }
        }

        private bool showProblemLoan;
        public bool ShowProblemLoan
        {
            get { return showProblemLoan; }
            set
            {
                showProblemLoan = value;
                OnPropertyChanged("ShowProblemLoan");
            }
        }

        private bool showPaymentArea;
        public bool ShowPaymentArea
        {
            get { return showPaymentArea; }
            set
            {
                showPaymentArea = value;
                OnPropertyChanged("ShowPaymentArea");
            }
        }

        private bool showPlannedMaintenance;
        public bool ShowPlannedMaintenance
        {
            get { return showPlannedMaintenance; }
            set
            {
                showPlannedMaintenance = value;
                OnPropertyChanged("ShowPlannedMaintenance");
            }
        }

        private string cmsUrl = "https://www.lender.example/";
        public string CMSURL
        {
            get { return cmsUrl; }
            set
            {
                cmsUrl = value;
                OnPropertyChanged("CMSURL");
            }
        }

        private bool hideAd;
        public bool HideAd
        {
            get { return hideAd; }
            set
            {
                hideAd = value;
                OnPropertyChanged("HideAd");
            }
        }

        private string _loanAddress;
        private string _totalDue;
        private string _nextPaymentDue;
        private string _loanNumberMask;
        /// <summary>
        /// 1 when Quick Pay is set up and 0 otherwise; QuickPayment branches on this value to
        /// choose which popup to open.
        /// </summary>
        private int quickPay;
        private Color quickPayColor;
        private string _quickPayText;

        public string LoanNumber
        {
            get { return _loanNumber; }
            set
            {
                _loanNumber = value;
                // Keeps only the last four characters, so "1234567890" becomes "Loan: XXXXXX7890".
                // The value must be non-null and at least four characters long, or Substring
                // throws.
                LoanNumberMask = "Loan: XXXXXX" + value.Substring(value.Length - 4);
                OnPropertyChanged("LoanNumber");
            }
        }

        public string LoanAddress
        {
            get { return _loanAddress; }
            set
            {
                _loanAddress = value;
                OnPropertyChanged("LoanAddress");
            }
        }

        public string TotalDue
        {
            get { return _totalDue; }
            set
            {
                _totalDue = value;
                OnPropertyChanged("TotalDue");
            }
        }
        public string NextPaymentDue
        {
            get { return _nextPaymentDue; }
            set
            {
                _nextPaymentDue = value;
                OnPropertyChanged("NextPaymentDue");
            }
        }

        public string LoanNumberMask
        {
            get { return _loanNumberMask; }
            set
            {
                _loanNumberMask = value;
                OnPropertyChanged("LoanNumberMask");
            }
        }

        public int QuickPay
        {
            get { return quickPay; }
            set
            {
                quickPay = value;
                OnPropertyChanged("QuickPay");
            }
        }
        public Color QuickPayColor
        {
            get { return quickPayColor; }
            set
            {
                quickPayColor = value;
                OnPropertyChanged("QuickPayColor");
            }
        }
        public string QuickPayText
        {
            get { return _quickPayText; }
            set
            {
                _quickPayText = value;
                OnPropertyChanged("QuickPayText");
            }
        }

        public INavigation Navigation { get; set; }

        public ICommand CommandShowAdDetailsTapCommand { get; private set; }
        public ICommand MakeAPaymentTapCommand { get; private set; }
        public ICommand QuickPayTapCommand { get; private set; }
        private string token = string.Empty;
        /// <summary>
        /// Flags read by the command predicates. Both start true and are cleared while the matching
        /// handler runs.
        /// </summary>
        private bool canLoadQuickPay = true;
        private bool canLoadMakeAPayment = true;
        public MyLoanViewModel()
        {
            try
            {
                // This is queued to the main thread, so it may run after the code below has
                // already continued.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ActLoadingVisible = true;
                    HasQuickPaySetup = false;
                });
                // LoanNumber has not been assigned yet, so the number is empty in this log entry.
                UserUtil.WriteLog("START MyLoanViewModel() for LoanNumber: " + LoanNumber, LogLevel.Information, "");
                CommandShowAdDetailsTapCommand = new Command(() => { ShowHideAdDetails(); });
                // The string command parameter is ignored; MakePayment takes no input.
                MakeAPaymentTapCommand = new Command<string>(async (loannumber) => { await MakePayment(); },
                    (loannumber) => { return canLoadMakeAPayment; });
                QuickPayTapCommand = new Command<string>(async (loannumber) => { await QuickPayment(); },
                (loannumber) => { return canLoadQuickPay; });

                localDataManager = new LocalDataManager();
                taldarenLocalDB = new TALDARENLocalDB();
                // Wait blocks the constructing thread until all three reads finish. A failure
                // surfaces as an AggregateException and is caught below, leaving any later fields
                // unset.
                Task.Run(async () =>
                {
                    LoanDataLOCAL = await localDataManager.GetAllLoanData();
                    token = await UserUtil.GetToken();
                    // Assigning the property here also sets LoanNumberMask through its setter.
                    LoanNumber = await UserUtil.GetLoanNumber();
                }).Wait();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    ActLoadingVisible = false;
                });
            }
            catch (Exception e)
            {
                // Errors are only logged, so construction still completes with whatever state was
                // reached.
                UserUtil.WriteLog("MyLoanViewModel() Exception", LogLevel.Critical, string.Format("Message: {0} ;InnerException: {1}; StackTrace: {2}", e.Message, e.InnerException, e.StackTrace));
            }
        }

        private void ShowHideAdDetails()
        {
            // ShowAd becomes the negation of HideAd, so the ad details show only while HideAd is
            // false.
            this.ShowAd = !HideAd;
        }

        /// <summary>
        /// Disables the command first so repeated taps cannot start a second run. With QuickPay 1
        /// it shows a spinner, fetches the Quick Pay data and swaps the spinner for PopUpQuickPay2.
        /// Otherwise it opens the set-up help popup.
        /// </summary>
        private async Task QuickPayment()
        {
            CanInitiateQuickPay(false);
            if (QuickPay == 1)
            {
                ShowHideSpinner(true, "Preparing Quick Pay...");
                // This local shadows the LoanNumber property; the number is read again from
                // UserUtil rather than from the bound value.
                string LoanNumber = await UserUtil.GetLoanNumber();
                QuickPayDTO qpDTO = await new PaymentServices().GetQuickPay(LoanNumber);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Pops the top popup, which is expected to be the spinner pushed by
                    // ShowHideSpinner above.
                    await PopupNavigation.Instance.PopAsync(true);
                    PopUpQuickPay2 popUpQuickPay = new PopUpQuickPay2(qpDTO);
                    await App.Navigation.PushPopupAsync(popUpQuickPay, true);
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    PopUpQuickPayHelp popUpQuickPayHelp = new PopUpQuickPayHelp(true);
                    await App.Navigation.PushPopupAsync(popUpQuickPayHelp, true);
                });
            }
            // The queued popup work may still be pending on the main thread when the command is
            // re-enabled here.
            CanInitiateQuickPay(true);
        }

        /// <summary>
        /// ChangeCanExecute raises CanExecuteChanged so bound controls query the predicate again.
        /// The cast works because Command&lt;string&gt; derives from Command.
        /// </summary>
        private void CanInitiateQuickPay(bool value)
        {
            canLoadQuickPay = value;
            ((Command)QuickPayTapCommand).ChangeCanExecute();
        }

        private void CanInitiateMakeAPayment(bool value)
        {
            canLoadMakeAPayment = value;
            ((Command)MakeAPaymentTapCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Fills the screen from the matching local record. Pass a Quick Pay result to reuse it, or
        /// pass null to fetch a fresh one from PaymentServices.
        /// </summary>
        public async Task LoadData(QuickPayDTO qpDTO)
        {
            try
            {
                LoanDataLD loanData = null;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ShowCampaign = false;
                });
                await UserUtil.WriteLog("MyLoanViewModel.LoadData() for LoanNumber: " + LoanNumber, LogLevel.Information, "Before LoanDataLOCAL.");
                try
                {
                    // Takes the first record whose LoanNumber matches. With no match it returns
                    // silently and leaves the existing properties unchanged.
                    loanData = LoanDataLOCAL.Where(x => x.LoanNumber == LoanNumber).FirstOrDefault();
                    if (loanData == null)
                    {
                        return;
                    }

                    await UserUtil.WriteLog("MyLoanViewModel.LoadData() for LoanNumber: " + LoanNumber, LogLevel.Information, "LoadData succeeded. Borrower: " + loanData.BorrowerFullName);
                }
                catch (Exception ex)
                {
                    await UserUtil.WriteLog("MyLoanViewModel.LoadData() for LoanNumber: " + LoanNumber, LogLevel.Critical, "Err in LoadData(): " + ex.Message);
                    return;
                }

                LoanNumber = loanData.LoanNumber;
                LoanAddress = loanData.PropertyStreet;
                // A null amount shows as empty. Otherwise the current culture's currency format
                // applies, so 1234.5 becomes "$1,234.50" under en-US.
                TotalDue = (loanData.TotalDue == null ? "" : string.Format("{0:C}", loanData.TotalDue));
                // A ProblemLoan value of exactly 1 marks a problem loan. Any other value shows the
                // payment area instead, and the two states never show together.
                ShowProblemLoan = loanData.ProblemLoan == 1;
                ShowPaymentArea = !ShowProblemLoan;
                NextPaymentDue = loanData.NextPaymentDue;
                if (ShowProblemLoan)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ShowCampaign = true;
                    });
                    // Subscribers listening for "ShowProblemLoan" from a string sender receive
                    // "MyLoanPage".
                    MessagingCenter.Send<string>("MyLoanPage", "ShowProblemLoan");
                }
                if (ShowPaymentArea)
                {
                    #region "Get the current QuickPay status"
                    // Quick Pay status is only resolved for loans that show the payment area.
                    if (qpDTO == null)
                    {
                        IPaymentServices services = new PaymentServices();
                        QuickPayDTO qPayDTO = await services.GetQuickPay(LoanNumber);
                        HasQuickPaySetup = qPayDTO.HasQuickPaySetUp;
                    }
                    else
                    {
                        HasQuickPaySetup = qpDTO.HasQuickPaySetUp;
                    }
                    // Reads the backing field, which holds the same value just assigned through
                    // HasQuickPaySetup.
                    if (hasQuickPaySetup)
                    {
                        QuickPay = 1;
                        QuickPayText = "QUICK PAY";
                        QuickPayColor = Color.FromHex("#3B8433");
                    }
                    else
                    {
                        QuickPay = 0;
                        QuickPayText = "SET UP QUICK PAY";
                        QuickPayColor = Color.Gray;
                    }
                    #endregion "Get the current QuickPay status"
                    // Offer details are looked up by loan number in local storage.
                    loanOfferDetailLOCAL = await localDataManager.GetAllLoanOfferDetails(LoanNumber);
                    if (loanOfferDetailLOCAL == null)
                    {
                        return;
                    }
                    this.LoanOfferDetailLocalData = loanOfferDetailLOCAL;
                    var lnOfferDetailLD = new LnOfferDetailLD();
                    if (loanOfferDetailLOCAL != null)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            ShowCampaign = true;
                        });
                        // The blob holds JSON. It is deserialized into LnOfferDetailLD, and the
                        // result is exposed through the bindable property of the same name.
                        lnOfferDetailLD = JsonConvert.DeserializeObject<LnOfferDetailLD>(loanOfferDetailLOCAL.LnOfferDetailItemsBlobbed);
                        LnOfferDetailLD = lnOfferDetailLD;
                        // The page receives the whole stored record under the "SetContent"
                        // message.
                        MessagingCenter.Send<string, LoanOfferDetailLD>("MyLoanPage", "SetContent", LoanOfferDetailLocalData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure past the record lookup, including a failed Quick Pay fetch, ends
                // here. It is logged and a sign-in error alert is shown on the main thread.
                UserUtil.WriteLog("MyLoanViewModel.LoadData() Exception", LogLevel.Error, "Error msg: " + ex.Message);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ErrorHandler.DisplayAlert(new ErrorObject("Error", TALDARENStringResource.SignInLiveError, "OK", "Cancel"));
                });
            }
        }

        /// <summary>
        /// Both branches run on the main thread, and the push and pop are not awaited, so the
        /// caller continues at once. Hiding pops whichever popup is on top.
        /// </summary>
        private void ShowHideSpinner(bool ShowHide, string TitleMsg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ShowHide)
                {
                    PopUpActivity popUpActivity = new PopUpActivity(TitleMsg);
                    App.Navigation.PushPopupAsync(popUpActivity, true);
                }
                else
                {
                    PopupNavigation.Instance.PopAsync(true);
                }
            });
        }

        /// <summary>
        /// The whole body is queued to the main thread, so the returned task completes before
        /// navigation happens. The command is disabled inside the queued work and re-enabled after
        /// PushAsync completes. UIHelper.NavigatePage is set and App.basePage.IsPresented is
        /// cleared before the payment page is pushed.
        /// </summary>
        private async Task MakePayment()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                CanInitiateMakeAPayment(false);
                UIHelper.NavigatePage = UIHelper.PageType.MakeAPayment;
                App.basePage.IsPresented = false;
                await App.Navigation.PushAsync(new PayOneTimePage(), false);
                CanInitiateMakeAPayment(true);
            });
        }

        /// <summary>
        /// Returns a fixed height that depends on whether the ad is shown and on the platform. With
        /// the ad it is 750 on iOS and 760 elsewhere; without it, 330 on iOS and 340 elsewhere. The
        /// parameter shadows the ShowAd property.
        /// </summary>
        private int GetStkLoanDetailsHeight(bool ShowAd)
        {
            int height = 0;
            if (ShowAd)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    height = 750;
                }
                else
                {
                    height = 760;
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
                    height = 340;
                }
            }
            return height;
        }
    }
}
