/*
 * Runs a one-time loan payment form: it loads the loan's saved bank wallets and the server's first
 * payment figures into bindable properties, lets the page edit them, and hands a validated payment
 * to the verification page. LoadInitialPaymentInfo must run first; it fills the form and calls
 * ValidateLoan once, with no donation, for donation amounts, fees and contact details. Later edits
 * go back to the server through ReCalc and CalculateNewTotals, while the DonationValue setter
 * updates the withdrawal total locally. Continue validates the inputs, sends the payment for
 * checking, and on success opens PayVerificationPage with the results.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GalneRio.Core.Services;
using Xamarin.Forms;
using System.Net.Http;
using PCLCrypto;
using GalneRio.Core.DAL.API;
using GalneRio.Core.Models;
using System.Runtime.InteropServices;
using GalneRio.Core.Utilities;
using GalneRio.Utilities;
using ModernHttpClient;
using GalneRio.LocalData;
using GalneRio.Core.Enumerator;
using GalneRio.DAL.LOCAL;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using GalneRio.Core.Interfaces;
using Xamarin.Essentials;

namespace GalneRio.Core.ViewModels
{
    public class PayOneTimeViewModel : INotifyPropertyChanged
    {

        #region ## Private Members ##
        /// <summary>
        /// Injected payment service used for wallet lists, the initial payment info and the final
        /// validation in Continue. The two ValidateLoan overloads build their own PaymentServices
        /// instead.
        /// </summary>
        private readonly IPaymentServices _services;
        /// <summary>
        /// Initial payment data from the server, filled by LoadInitialPaymentInfo. Later requests
        /// read LoanProfile, PendingPayments and PaymentDate from it. Until the load finishes it
        /// holds the empty DTO made in the constructor.
        /// </summary>
        private InitialPaymentDTO initialPaymentDTO;
        /// <summary>
        /// Response to the first validation made during loading; it supplies donation amounts,
        /// fees, due date and contact details for the form.
        /// </summary>
        ValidatePaymentResponse validatePaymentResponse;
        ValidatePaymentInfo validatePaymentInfo;
        /// <summary>
        /// Last-seen values that ReCalc compares against to decide whether the server totals need
        /// refreshing. Only OldPaymentDate is seeded during loading, so the amount baselines start
        /// at zero.
        /// </summary>
        private decimal OldAdditionalEscrow;
        private decimal OldAdditionalPrincipal;
        private decimal OldPaymentAmount;
        private DateTime OldPaymentDate;
        /// <summary>
        /// Server's first withdrawal total and subtotal, kept as decimals when the initial payment
        /// info is loaded.
        /// </summary>
        private decimal OrigTotalToBeWithdrawn;
        private decimal OrigPaymentSubTotal;
        /// <summary>
        /// Reads locally stored loan data; LoadInitialPaymentInfo takes the borrower's full name
        /// from it.
        /// </summary>
        private LocalDataManager localDataManager = new LocalDataManager();
        private string token = string.Empty;
        /// <summary>
        /// Browser service resolved by ClickCommand each time a link is opened.
        /// </summary>
        INativeBrowserService service;
        long profileModifiedDateTicks;
        private bool _isValid;
        #endregion

        #region ## Properties ##

        public INavigation Navigation { get; set; }
        /// <summary>
        /// Overall validation flag. ClearValidation sets it true and each failed check sets it
        /// false. Its setter does not raise PropertyChanged, so the page reads it through
        /// Validate's return value rather than by binding.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
            }
        }
        private bool shouldEnableCCF;
        public bool ShouldEnableCCF { get { return shouldEnableCCF; } set { shouldEnableCCF = value; OnPropertyChanged("ShouldEnableCCF"); } }

        private bool isNickNameEnabled;
        public bool IsNickNameEnabled { get { return isNickNameEnabled; } set { isNickNameEnabled = value; OnPropertyChanged("IsNickNameEnabled"); } }

        private bool initialDataLoaded;
        public bool InitialDataLoaded { get { return initialDataLoaded; } set { initialDataLoaded = value; OnPropertyChanged("InitialDataLoaded"); } }

        private bool shouldDisplayCCFDonationAmount;
        public bool ShouldDisplayCCFDonationAmount { get { return shouldDisplayCCFDonationAmount; } set { shouldDisplayCCFDonationAmount = value; OnPropertyChanged("ShouldDisplayCCFDonationAmount"); } }

        private bool allowQuickPaySetup;
        public bool AllowQuickPaySetup { get { return allowQuickPaySetup; } set { allowQuickPaySetup = value; OnPropertyChanged("AllowQuickPaySetup"); } }

        private bool actSpinnerRunning;
        public bool ActSpinnerRunning { get { return actSpinnerRunning; } set { actSpinnerRunning = value; OnPropertyChanged("ActSpinnerRunning"); } }

        private bool actLoadingVisible;
        public bool ActLoadingVisible { get { return actLoadingVisible; } set { actLoadingVisible = value; OnPropertyChanged("ActLoadingVisible"); } }

        private string actSpinnerText;
        public string ActSpinnerText { get { return actSpinnerText; } set { actSpinnerText = value; OnPropertyChanged("ActSpinnerText"); } }

        private bool actSpinnerVisible;
        public bool ActSpinnerVisible { get { return actSpinnerVisible; } set { actSpinnerVisible = value; OnPropertyChanged("ActSpinnerVisible"); } }

        private bool isEnabledSaveQuickPay;
        public bool IsEnabledSaveQuickPay { get { return isEnabledSaveQuickPay; } set { isEnabledSaveQuickPay = value; OnPropertyChanged("IsEnabledSaveQuickPay"); } }

        private bool payOneTimeEnabled;
        public bool PayOneTimeEnabled { get { return payOneTimeEnabled; } set { payOneTimeEnabled = value; OnPropertyChanged("PayOneTimeEnabled"); } }

        private bool showDonationArea;
        public bool ShowDonationArea { get { return showDonationArea; } set { showDonationArea = value; OnPropertyChanged("ShowDonationArea"); } }

        private bool showDonationSlider;
        public bool ShowDonationSlider { get { return showDonationSlider; } set { showDonationSlider = value; OnPropertyChanged("ShowDonationSlider"); } }

        private bool showProcessing;
        public bool ShowProcessing { get { return showProcessing; } set { showProcessing = value; OnPropertyChanged("ShowProcessing"); } }

        private string customerAddress;
        public string CustomerAddress { get { return customerAddress; } set { customerAddress = value; OnPropertyChanged("CustomerAddress"); } }


        private string wallet;
        /// <summary>
        /// Maps the picked display text back to a wallet id through the parallel Wallets and
        /// WalletIds lists built in LoadInitialPaymentInfo. For example, picking the entry at index
        /// 1 copies WalletIds[1] into WalletId. A null value is ignored entirely. Text that is not
        /// in Wallets, such as the "Select Wallet..." placeholder, gives index -1 and leaves
        /// WalletId unchanged. If Wallets is still null, the lookup throws, the exception is
        /// swallowed and WalletId is unchanged.
        /// </summary>
        public string Wallet { get { return wallet; } set {
                if (value == null) { return; }
                wallet = value;
                try
                {
                    int walletIndex = Wallets.IndexOf(value);
                    if (walletIndex >= 0)
                    {
                        this.WalletId = WalletIds[walletIndex];
                    }
                }
                catch (Exception ex) {
                    
                }
                OnPropertyChanged("Wallet"); } }

        private IList<string> wallets;
        public IList<string> Wallets { get { return wallets; } set { wallets = value; OnPropertyChanged("Wallets"); } }

        private IList<int?> walletIds;
        public IList<int?> WalletIds { get { return walletIds; } set { walletIds = value; OnPropertyChanged("WalletIds"); } }

        public long ProfileModifiedDateTicks { get { return profileModifiedDateTicks; } set { profileModifiedDateTicks = value; OnPropertyChanged("ProfileModifiedDateTicks"); } }

        private bool saveAccountNoChecked;
        public bool SaveAccountNoChecked
        {
            get { return saveAccountNoChecked; }
            set
            {
                // Writes the Yes field directly rather than through its setter, so choosing No
                // does not regenerate the nickname. It still raises SaveAccountYesChecked below so
                // the page's Yes option clears.
                saveAccountNoChecked = value;
                saveAccountYesChecked = false;
                
                // The save-for-quick-pay option stays usable only when an existing wallet is in
                // use. Otherwise it is disabled and unchecked, so a payment cannot be saved for
                // quick pay from an unsaved new account.
                if (SaveAccountYesChecked || ShowExistingWallet)
                {
                    this.IsEnabledSaveQuickPay = true;
                }
                else
                {
                    this.IsEnabledSaveQuickPay = false;
                    this.SaveQuickPay = false;
                }



                OnPropertyChanged("SaveAccountNoChecked");
                OnPropertyChanged("SaveAccountYesChecked");
            }
        }

        private bool saveAccountYesChecked;
        public bool SaveAccountYesChecked
        {
            get { return saveAccountYesChecked; }
            set
            {
                saveAccountYesChecked = value;

                // Runs on every assignment, including false. With no bank account number this sets
                // AccountNickName to empty. The constructor relies on this when it assigns false.
                // Unlike the No setter, this setter does not clear the No field.
                GenerateNickName();
                if (saveAccountYesChecked || ShowExistingWallet)
                {
                    this.IsEnabledSaveQuickPay = true;
                }
                else
                {
                    this.IsEnabledSaveQuickPay = false;
                    this.SaveQuickPay = false;
                }
                OnPropertyChanged("SaveAccountYesChecked");
                OnPropertyChanged("IsEnabledSaveQuickPay");
            }
        }

        private bool savingsChecked;
        public bool SavingsChecked
        {
            get { return savingsChecked; }
            set
            {
                savingsChecked = value;
                // The nickname is rebuilt only while the account is being saved, because its
                // "Savings"/"Checking" prefix follows SavingsChecked. The CheckingChecked setter
                // below does the same.
                if (SaveAccountYesChecked)
                {
                    GenerateNickName();
                }
                OnPropertyChanged("SavingsChecked");
            }
        }

        private bool checkingChecked;
        public bool CheckingChecked
        {
            get { return checkingChecked; }
            set
            {
                checkingChecked = value;
                if (SaveAccountYesChecked)
                {
                    GenerateNickName();
                }
                OnPropertyChanged("CheckingChecked");
            }
        }

        private bool showNewWallet;
        public bool ShowNewWallet { get { return showNewWallet; } set { showNewWallet = value; OnPropertyChanged("ShowNewWallet"); } }

        private bool newWalletChecked;
        public bool NewWalletChecked { get { return newWalletChecked; } set { newWalletChecked = value; OnPropertyChanged("NewWalletChecked"); } }

        private bool showCalendar;
        public bool ShowCalendar { get { return showCalendar; } set { showCalendar = value; OnPropertyChanged("ShowCalendar"); } }

        private string loanNumber;
        public string LoanNumber { get { return loanNumber; } set { loanNumber = value; OnPropertyChanged("LoanNumber"); } }

        private string firstName;
        public string FirstName { get { return firstName; } set { firstName = value; OnPropertyChanged("FirstName"); } }

        private int walletIndex;
        public int WalletIndex { get { return walletIndex; } set { walletIndex = value; OnPropertyChanged("WalletIndex"); } }

        private string emailAddress;
        public string EmailAddress { get { return emailAddress; } set { emailAddress = value; OnPropertyChanged("EmailAddress"); } }

        private string dueDate;
        public string DueDate { get { return dueDate; } set { dueDate = value; OnPropertyChanged("DueDate"); } }

        private string payerName;
        public string PayerName { get { return payerName; } set { payerName = value; OnPropertyChanged("PayerName"); } }

        private string bankName;
        public string BankName { get { return bankName; } set { bankName = value; OnPropertyChanged("BankName"); } }

        private string regularPayment;
        public string RegularPayment { get { return regularPayment; } set { regularPayment = value; OnPropertyChanged("RegularPayment"); } }

        private string overdueAmount;
        public string OverdueAmount { get { return overdueAmount; } set { overdueAmount = value; OnPropertyChanged("OverdueAmount"); } }

        private string regularMonthlyAmount;
        public string RegularMonthlyAmount { get { return regularMonthlyAmount; } set { regularMonthlyAmount = value; OnPropertyChanged("RegularMonthlyAmount"); } }

        private string donationsMadeLastMonth;
        public string DonationsMadeLastMonth { get { return donationsMadeLastMonth; } set { donationsMadeLastMonth = value; OnPropertyChanged("DonationsMadeLastMonth"); } }

        private string donationsMadeThisYear;
        public string DonationsMadeThisYear { get { return donationsMadeThisYear; } set { donationsMadeThisYear = value; OnPropertyChanged("DonationsMadeThisYear"); } }

        private string lateFees;
        public string LateFees { get { return lateFees; } set { lateFees = value; OnPropertyChanged("LateFees"); } }

        private string accountNickName;
        public string AccountNickName { get { return accountNickName; } set { accountNickName = value; OnPropertyChanged("AccountNickName"); } }

        private int? walletId;
        public int? WalletId { get { return walletId; } set { walletId = value; OnPropertyChanged("WalletId"); } }

        private string feesAndCharges;
        public string FeesAndCharges { get { return feesAndCharges; } set { feesAndCharges = value; OnPropertyChanged("FeesAndCharges"); } }

        private string paymentSubTotal;
        public string PaymentSubTotal { get { return paymentSubTotal; } set { paymentSubTotal = value; OnPropertyChanged("PaymentSubTotal"); } }

        private string paymentTotal;
        public string PaymentTotal { get { return paymentTotal; } set { paymentTotal = value; OnPropertyChanged("PaymentTotal"); } }

        private Color paymentAmountColor;
        public Color PaymentAmountColor { get { return paymentAmountColor; } set { paymentAmountColor = value; OnPropertyChanged("PaymentAmountColor"); } }

        private decimal paymentAmount;
        public decimal PaymentAmount
        {
            get { return paymentAmount; }
            set
            {
                paymentAmount = value;
                // Amount fields are drawn in LightGray at zero and in the #666666 color otherwise.
                // AdditionalEscrow and AdditionalPrincipal use the same rule for their own colors.
                PaymentAmountColor = value == 0 ? Color.LightGray : Color.FromHex("#666666");
                OnPropertyChanged("PaymentAmount");
            }
        }

        private decimal additionalEscrow;
        public decimal AdditionalEscrow
        {
            get { return additionalEscrow; }
            set
            {
                additionalEscrow = value;
                AdditionalEscrowColor = value == 0 ? Color.LightGray : Color.FromHex("#666666");
                OnPropertyChanged("AdditionalEscrow");
            }
        }

        private decimal additionalPrincipal;
        public decimal AdditionalPrincipal
        {
            get { return additionalPrincipal; }
            set
            {
                additionalPrincipal = value;
                AdditionalPrincipalColor = value == 0 ? Color.LightGray : Color.FromHex("#666666");
                OnPropertyChanged("AdditionalPrincipal");
            }
        }



        private string donationValue;

        /// <summary>
        /// Recomputes TotalAmountToBeWithdrawn locally whenever the donation text changes, with "$"
        /// stripped. The donation is added to the parsed PaymentSubTotal. For example, with
        /// PaymentSubTotal "$500.00" and a value of "$5", OldDonationValue becomes "5" and the
        /// total is 505, shown as "$505.00" in a US-English culture. A bare "$" strips to empty and
        /// counts as zero, so the total falls back to the subtotal. PaymentSubTotal must already
        /// hold a currency string, which loading provides.
        /// </summary>
        public string DonationValue
        {
            get { return donationValue; }
            set
            {
                 //Clear out the temp donationValue property if the Entry Control was losting focus and the DonationValue property
                //was already set.
                if (donationValue == "$" && String.IsNullOrEmpty(value))
                {
                    value = "$";
                }


                donationValue = value;
                if (DonationValue == null)
                {
                    return;
                }
                // OldDonationValue starts as "0", so a first entry of "$0" is treated as unchanged
                // and triggers no recalculation. Re-entering the same amount also skips it.
                if (DonationValue.Replace("$", "") != OldDonationValue)
                {
                    OldDonationValue = DonationValue.Replace("$", "");
                    // Both parses use Convert.ToDecimal with the current culture. Text that is not
                    // a number throws out of the setter.
                    decimal newDonation = String.IsNullOrEmpty(OldDonationValue) ? decimal.Zero : Convert.ToDecimal(donationValue.Replace("$", "")); ;
                    decimal currentSubtotal = Convert.ToDecimal(PaymentSubTotal.Replace("$", ""));
                    decimal subTotal = decimal.Zero;
                    subTotal = newDonation + currentSubtotal;
                    TotalAmountToBeWithdrawn = subTotal.ToString("C");
                }
                OnPropertyChanged("DonationValue");
            }
        }

        private string OldDonationValue = "0";
        private Color additionalEscrowColor;
        public Color AdditionalEscrowColor { get { return additionalEscrowColor; } set { additionalEscrowColor = value; OnPropertyChanged("AdditionalEscrowColor"); } }

        private Color additionalPrincipalColor;
        public Color AdditionalPrincipalColor { get { return additionalPrincipalColor; } set { additionalPrincipalColor = value; OnPropertyChanged("AdditionalPrincipalColor"); } }

        private string paymentDonation;
        public string PaymentDonation { get { return paymentDonation; } set { paymentDonation = value; OnPropertyChanged("PaymentDonation"); } }

        private string totalAmountDue;
        public string TotalAmountDue { get { return totalAmountDue; } set { totalAmountDue = value; OnPropertyChanged("TotalAmountDue"); } }

        private string totalPaymentAmount;
        public string TotalPaymentAmount { get { return totalPaymentAmount; } set { totalPaymentAmount = value; OnPropertyChanged("TotalPaymentAmount"); } }

        private string totalAmountToBeWithdrawn;
        public string TotalAmountToBeWithdrawn { get { return totalAmountToBeWithdrawn; } set { totalAmountToBeWithdrawn = value; OnPropertyChanged("TotalAmountToBeWithdrawn"); } }

        private string convenienceFee;
        public string ConvenienceFee { get { return convenienceFee; } set { convenienceFee = value; OnPropertyChanged("ConvenienceFee"); } }

        private bool createNewProfile;
        public bool CreateNewProfile { get { return createNewProfile; } set { createNewProfile = value; OnPropertyChanged("CreateNewProfile"); } }

        private DateTime scheduledPaymentDate;
        public DateTime ScheduledPaymentDate
        {
            get { return scheduledPaymentDate; }
            set
            {
                // Picking a date also hides the calendar. ReCalc later compares this value with
                // OldPaymentDate.
                scheduledPaymentDate = value;
                ShowCalendar = false;
                OnPropertyChanged("ScheduledPaymentDate");
            }
        }

        private string bankRoutingNumber;
        public string BankRoutingNumber
        {
            get { return bankRoutingNumber; }
            set
            {
                bankRoutingNumber = value;
                OnPropertyChanged("BankRoutingNumber");
            }
        }

        private string bankAccountNumber;
        public string BankAccountNumber
        {
            get { return bankAccountNumber; }
            set
            {
                bankAccountNumber = value;
                OnPropertyChanged("BankAccountNumber");
                // PropertyChanged is raised before the nickname is regenerated. While Yes is
                // checked, the nickname tracks the last four digits as they are typed.
                if (SaveAccountYesChecked)
                {
                    GenerateNickName();
                }
            }
        }

        private string bankAccountNumberConfirm;
        public string BankAccountNumberConfirm { get { return bankAccountNumberConfirm; } set { bankAccountNumberConfirm = value; OnPropertyChanged("BankAccountNumberConfirm"); } }

        private string bankAccountCategory;
        public string BankAccountCategory
        {
            get { return bankAccountCategory; }
            set
            {
                bankAccountCategory = value;
                OnPropertyChanged("BankAccountCategory");
            }
        }

        private string _bankAccountErrorMessage = "";
        /// <summary>
        /// The three error-message setters raise PropertyChanged only when the text actually
        /// changes. Clearing an already empty message therefore causes no UI update.
        /// </summary>
        public string BankAccountErrorMessage { get { return _bankAccountErrorMessage; } set { if (_bankAccountErrorMessage != value) { _bankAccountErrorMessage = value; OnPropertyChanged("BankAccountErrorMessage"); } } }

        private string _routingNumberErrorMessage = "";
        public string RoutingNumberErrorMessage { get { return _routingNumberErrorMessage; } set { if (_routingNumberErrorMessage != value) { _routingNumberErrorMessage = value; OnPropertyChanged("RoutingNumberErrorMessage"); } } }

        private string _confirmBankAccountErrorMessage = "";
        public string ConfirmBankAccountErrorMessage { get { return _confirmBankAccountErrorMessage; } set { if (_confirmBankAccountErrorMessage != value) { _confirmBankAccountErrorMessage = value; OnPropertyChanged("ConfirmBankAccountErrorMessage"); } } }

        private InitialPaymentDTO initialPaymentData;
        public InitialPaymentDTO InitialPaymentData { get { return initialPaymentData; } set { initialPaymentData = value; OnPropertyChanged("InitialPaymentData"); } }

        private List<string> donationAmounts;
        public List<string> DonationAmounts { get { return donationAmounts; } set { donationAmounts = value; OnPropertyChanged("DonationAmounts"); } }

        private bool showPaymentMethods;
        public bool ShowPaymentMethods { get { return showPaymentMethods; } set { showPaymentMethods = value; OnPropertyChanged("ShowPaymentMethods"); } }

        private bool quickPay;
        public bool QuickPay { get { return quickPay; } set { quickPay = value; OnPropertyChanged("QuickPay"); } }

        private bool saveQuickPay;
        public bool SaveQuickPay { get { return saveQuickPay; } set { saveQuickPay = value; OnPropertyChanged("SaveQuickPay"); } }

        private string currentPage;
        public string CurrentPage { get { return currentPage; } set { currentPage = value; OnPropertyChanged("CurrentPage"); } }

        private bool showExistingWallet;
        public bool ShowExistingWallet {

            get
            {
                return showExistingWallet;
            }
            set {
              // Showing or hiding the existing-wallet picker re-evaluates whether the
              // save-for-quick-pay option is enabled. It is enabled when Yes is checked or an
              // existing wallet is shown. Unlike the Yes and No setters, this setter leaves
              // SaveQuickPay as it is when disabling.
              showExistingWallet = value;
                if (SaveAccountYesChecked || showExistingWallet)
                {
                    this.IsEnabledSaveQuickPay = true;
                }
                else {
                    this.IsEnabledSaveQuickPay = false;
                }
                OnPropertyChanged("ShowExistingWallet");
                OnPropertyChanged("IsEnabledSaveQuickPay");

            } }

        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Commands
        ICommand tapclose;
        ICommand tapcontinue;
        ICommand tapCalendar;
        ICommand chkCheckingCommand;
        ICommand chkSavingsCommand;
        ICommand chkSaveAccountYesCommand;
        ICommand chkSaveAccountNoCommand;
        ICommand newWalletCheckedCommand;
        ICommand existingRoutingCheckedCommand;
        ICommand quickPayInfoTapCommand;

        /// <summary>
        /// TapClose action
        /// </summary>
        public ICommand TapClose { get { return tapclose; } }

        /// <summary>
        /// TapContinue action
        /// </summary>
        public ICommand TapContinue { get { return tapcontinue; } }


        /// <summary>
        /// TapCalender action
        /// </summary>
        public ICommand TapCalendar { get { return tapCalendar; } }

        /// <summary>
        /// ChkCheckingCommand action
        /// </summary>
        public ICommand ChkCheckingCommand { get { return chkCheckingCommand; } }

        /// <summary>
        /// ChkSavingsCommand  action
        /// </summary>
        public ICommand ChkSavingsCommand { get { return chkSavingsCommand; } }

        /// <summary>
        /// ChkSaveAccountYesCommand  action
        /// </summary>
        public ICommand ChkSaveAccountYesCommand { get { return chkSaveAccountYesCommand; } }

        /// <summary>
        /// ChkSaveAccountNoCommand  action
        /// </summary>
        public ICommand ChkSaveAccountNoCommand { get { return chkSaveAccountNoCommand; } }

        /// <summary>
        /// NewWalletCheckedCommand  action
        /// </summary>
        public ICommand NewWalletCheckedCommand { get { return newWalletCheckedCommand; } }

        /// <summary>
        /// ExistingRoutingCheckedCommand action
        /// </summary>
        public ICommand ExistingRoutingCheckedCommand { get { return existingRoutingCheckedCommand; } }

        /// <summary>
        /// QuickPayInfoTapCommand action
        /// </summary>
        public ICommand QuickPayInfoTapCommand { get { return quickPayInfoTapCommand; } }

        /// <summary>
        /// Each read builds a new command that opens the given url in the platform's embedded
        /// browser. It does nothing when no INativeBrowserService is registered with
        /// DependencyService.
        /// </summary>
        public ICommand ClickCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>((url) =>
                {
                    service = DependencyService.Get<INativeBrowserService>();
                    if (service == null) return;
                    service.LaunchNativeEmbeddedBrowser(url);

                });
            }
        }


        #endregion

        #region Constructor


        public PayOneTimeViewModel(IPaymentServices services)
        {
            // Checking is set through its field, so no nickname logic runs. The Yes setter that
            // follows does run GenerateNickName, and with no account number yet this leaves
            // AccountNickName empty.
            this.checkingChecked = true;
            this.SaveAccountYesChecked = false;
            this.PayOneTimeEnabled = true;
            this.ShowProcessing = false;
            this.InitialDataLoaded = false;
            // This must come after the SaveAccountYesChecked assignment. That setter disables the
            // quick-pay option because no existing wallet is shown yet, and this line re-enables
            // it for the initial form.
            this.IsEnabledSaveQuickPay = true;
            _services = services;
            initialPaymentDTO = new InitialPaymentDTO();
            validatePaymentInfo = new ValidatePaymentInfo();
            validatePaymentResponse = new ValidatePaymentResponse();

            // Each command forwards to a private or public method of this class. None has a
            // CanExecute condition, so all stay executable.
            tapclose = new Command(() => { ClosePage(); });
            tapcontinue = new Command(() => { Continue(); });
            chkCheckingCommand = new Command(() => { CheckingCheckedChanged(); });
            chkSavingsCommand = new Command(() => { SavingsCheckedChanged(); });
            newWalletCheckedCommand = new Command(() => { UseNewWallet(); });
            existingRoutingCheckedCommand = new Command(() => { UseExistingWallet(); });
            quickPayInfoTapCommand = new Command(() => { QuickPayInfo(); });
            chkSaveAccountNoCommand = new Command(() => { SaveAccountNo(); });
            chkSaveAccountYesCommand = new Command(() => { SaveAccountYes(); });
            tapCalendar = new Command(() => { OpenCalendar(); });

        }

        private void CompletedCommandExecutedAsync(object param)
        {

        }
        #endregion

        #region ## Methods ##

        /// <summary>
        /// Loads everything the form shows, in a fixed order. First it gets the loan number and the
        /// wallets, then the initial payment info. It then sends one validation call to get
        /// donation amounts and contact details. It returns early, after alerting the user, when
        /// the info is null or carries errors or messages, or when validation gives no response.
        /// Any exception is logged, the popups and page are closed, and an alert is shown.
        /// </summary>
        public async Task LoadInitialPaymentInfo()
        {

            try
            {
               
                // Pushes the activity popup. Every exit path below hides it again or pops all
                // popups.
                ShowHideSpinner(true, "Loading Payment Data...");

                this.LoanNumber = await UserUtil.GetLoanNumber();

                this.ActLoadingVisible = false;
                 
               var walletCollection  = await _services.GetUserWallets(this.LoanNumber);

                if (walletCollection != null && walletCollection.Wallets != null)
                {
                    // Builds two lists in the same order: a display label of the form "nickname -
                    // ending <account>" and the matching wallet id. The Wallet setter relies on
                    // that shared index.
                    List<string> walletList = new List<string>();
                    List<int?> walletIds = new List<int?>();
                    foreach (var wallet in walletCollection.Wallets)
                    {
                        walletList.Add(wallet.AccountNickname + " - ending " + wallet.DebitAccount);
                        walletIds.Add(wallet.WalletId);
                    }
                    this.Wallets = walletList;
                    this.WalletIds = walletIds;
                }
                // With no saved wallets the form goes straight to new-account entry. Otherwise the
                // placeholder text is selected. It matches no entry in Wallets, so WalletId stays
                // null until the user picks a real wallet, and ValidateWallet rejects the form
                // until then.
                if(this.Wallets == null || this.Wallets.Count < 1)
                {
                    this.ShowPaymentMethods = false;
                    this.ShowNewWallet = true;
                    this.ShowExistingWallet = false;
                }
                else
                {
                    this.Wallet = "Select Wallet...";
                    this.ShowPaymentMethods = true;
                    this.NewWalletChecked = false;
                    this.ShowExistingWallet = true;
                }
                UserUtil.WriteLog("PayOneTimeViewModel.LoadInitialPaymentInfo() Before GetInitialPaymentInfo", LogLevel.Information, "LoanNumber: " + LoanNumber);
                initialPaymentDTO = await _services.GetInitialPaymentInfo(LoanNumber);
                UserUtil.WriteLog("PayOneTimeViewModel.LoadInitialPaymentInfo() After GetInitialPaymentInfo", LogLevel.Information, "LoanNumber: " + LoanNumber);

                if (initialPaymentDTO == null)
                {
                    ShowHideSpinner(false, "Loading Payment Data...");
                    await ErrorHandler.DisplayAlert(new ErrorObject("Payment", Resources.TALDARENStringResource.NoPaymentData, "OK", "Cancel"));

                    // Closes this page only while a popup such as the spinner is still stacked,
                    // then clears any remaining popups before returning.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await App.Navigation.PopAsync();
                    }
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                         await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }

                    return;
                }

                this.AllowQuickPaySetup = initialPaymentDTO.AllowQuickPaySetup;

                // Only the first server error is shown, after navigating to MyLoanPage with the
                // side menu closed. Errors and Messages are read through Count, so the DTO must
                // supply non-null lists.
                if ((initialPaymentDTO != null && initialPaymentDTO.Errors.Count > 0))
                {
                    UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;
                    App.basePage.IsPresented = false;
                    await App.Navigation.PushAsync(new Views.MyLoanPage(null), false);
                    ShowHideSpinner(false, "Loading Payment Data...");
                    await ErrorHandler.DisplayAlert(new ErrorObject(initialPaymentDTO.Errors[0].Item1.ToString(),
                                                        initialPaymentDTO.Errors[0].Item2.ToString(),
                                                            "OK", "Cancel"));
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                          await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }
                    return;
                }
                // A server message also stops loading here, so the form fields below are not
                // filled when one is present.
                if ((initialPaymentDTO != null && initialPaymentDTO.Messages.Count > 0))
                {
                    ShowHideSpinner(false, "Loading Payment Data...");
                    await ErrorHandler.DisplayAlert(new ErrorObject(initialPaymentDTO.Messages[0].Item1.ToString(),
                                                                        initialPaymentDTO.Messages[0].Item2.ToString(),
                                                                            "OK", "Cancel"));

                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                          await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }
                    return;
                }

                // Locally stored loan data for this loan. Its BorrowerFullName is used below, so a
                // missing record raises an exception that the catch block handles.
                LoanDataLD loanData = await localDataManager.GetLoanDataLOCAL(LoanNumber);



                DateTime paymentDate = initialPaymentDTO.PaymentDate;
              

                // Seeds ReCalc's date baseline with the server date, so showing the initial date
                // alone does not trigger a recalculation.
                this.OldPaymentDate = paymentDate;
                this.ScheduledPaymentDate = paymentDate;
                this.PaymentAmount = initialPaymentDTO.PaymentAmount;
                this.LateFees = initialPaymentDTO.LateCharge.ToString("C");
                this.FeesAndCharges = initialPaymentDTO.UncollectedFees.ToString("C");
                this.RegularMonthlyAmount = initialPaymentDTO.RegularMonthlyAmount.ToString("C");
                this.TotalAmountDue = initialPaymentDTO.TotalAmountDue.ToString("C");
                // Totals are formatted with the "C" currency format of the current culture. The
                // DonationValue setter later parses PaymentSubTotal back by removing "$".
                this.PaymentSubTotal = initialPaymentDTO.TotalPaymentAmount.ToString("C");
                OrigPaymentSubTotal = Convert.ToDecimal(initialPaymentDTO.TotalPaymentAmount);
                this.TotalPaymentAmount = initialPaymentDTO.TotalPaymentAmount.ToString("C");
                this.TotalAmountToBeWithdrawn = initialPaymentDTO.TotalAmountToBeWithdrawn.ToString("C");
                OrigTotalToBeWithdrawn = Convert.ToDecimal(initialPaymentDTO.TotalAmountToBeWithdrawn);

                // Request for the first validation, copied from the initial DTO with the donation
                // fixed at zero. ValidateLoan overwrites several of these fields, such as
                // PayerName, PaymentAmount, PaymentDate and WalletId, from the view-model
                // properties. That is why PaymentAmount and ScheduledPaymentDate are assigned
                // above before the call.
                this.validatePaymentInfo = new ValidatePaymentInfo();
                this.validatePaymentInfo.AccountNickName = initialPaymentDTO.AccountNickName;
                this.validatePaymentInfo.AdditionalEscrow = initialPaymentDTO.AdditionalEscrow;
                this.validatePaymentInfo.AdditionalPrincipal = initialPaymentDTO.AdditionalPrincipal;
                this.validatePaymentInfo.BankAccountType = initialPaymentDTO.BankAccountType;
                this.validatePaymentInfo.CCFDonation = 0.0M;
                this.validatePaymentInfo.LoanProfile = initialPaymentDTO.LoanProfile;
                this.validatePaymentInfo.PendingPayments = initialPaymentDTO.PendingPayments;
                this.validatePaymentInfo.PayerName = loanData.BorrowerFullName;
                this.validatePaymentInfo.PaymentAmount = initialPaymentDTO.PaymentAmount;
                this.validatePaymentInfo.PaymentDate = paymentDate;
                this.validatePaymentInfo.PreviousPaymentDate = paymentDate;
                this.validatePaymentInfo.WalletId = this.WalletId;
                this.validatePaymentInfo.CreateNewProfile = this.SaveAccountYesChecked && !this.ShowExistingWallet;

                // GetWallet is false, so no stored wallet is fetched; the donation stays zero and
                // the call only returns amounts and details for the form.
                this.validatePaymentResponse = await ValidateLoan(this.validatePaymentInfo,false);

                if (validatePaymentResponse == null)
                {
                    UserUtil.WriteLog("PayOneTimeViewModel.LoadInitialPaymentInfo()", LogLevel.Critical, "validatePaymentResponse==null");
                    ShowHideSpinner(false, "Loading Payment Data...");
                    // The cleanup runs on the main thread: popups are cleared, the alert is shown,
                    // and then this page is popped.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                              await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                        }
                          await ErrorHandler.DisplayAlert(new ErrorObject("Payment","There was an issue loading your payment data. Please try again", "OK", "Cancel"));

                        await App.Navigation.PopAsync();
                    });
                    return;
                }

                // Turns the server's decimal donation amounts into "$" labels for the donation
                // slider.
                this.DonationAmounts = LoadDonationAmounts(validatePaymentResponse.DonationAmounts);
                this.PayerName = loanData.BorrowerFullName;
                this.CustomerAddress = validatePaymentResponse.CustomerAddress;
                this.EmailAddress = validatePaymentResponse.Email;
                this.DueDate = validatePaymentResponse.DueDate.ToString("MM/dd/yyyy");
                this.OverdueAmount = validatePaymentResponse.UncollectedFees.ToString("C");
                this.ConvenienceFee = validatePaymentResponse.ConvenienceFee.ToString("C");
                // The setters for these zero values pick LightGray, and the explicit assignments
                // after them replace that with the #666666 color for the initial form.
                this.AdditionalPrincipal = 0.0M;
                AdditionalPrincipalColor = Color.FromHex("#666666");
                this.AdditionalEscrow = 0.0M;
                AdditionalEscrowColor = Color.FromHex("#666666");
                PaymentAmountColor = Color.FromHex("#666666");
                this.BankRoutingNumber = string.Empty;
                this.DonationsMadeLastMonth = validatePaymentResponse.DonationsMadeLastMonth.ToString("C");
                this.DonationsMadeThisYear = validatePaymentResponse.DonationsMadeThisYear.ToString("C");

                this.AccountNickName = validatePaymentResponse.AccountNickName;
                this.FirstName = validatePaymentResponse.FirstName;
                this.ShouldEnableCCF = validatePaymentResponse.ShouldEnableCCF;
                this.ShouldDisplayCCFDonationAmount = validatePaymentResponse.ShouldDisplayCCFDonationAmount;



                // Three cases are handled. Enabled and displayed shows the area and the slider.
                // Enabled but not displayed shows the area without the slider. Neither shows
                // nothing. When CCF is not enabled but the amount is displayed, the flags keep
                // their earlier values, which start false.
                if (ShouldEnableCCF && ShouldDisplayCCFDonationAmount)
                {
                    this.ShowDonationArea = true;
                    this.ShowDonationSlider = true;
                }
                if (ShouldEnableCCF == false && ShouldDisplayCCFDonationAmount == false)
                {
                    this.ShowDonationArea = false;
                    this.ShowDonationSlider = false;
                }
                if (ShouldEnableCCF && ShouldDisplayCCFDonationAmount == false)
                {
                    this.ShowDonationArea = true;
                    this.ShowDonationSlider = false;
                }

                DateTime modifiedDate = validatePaymentResponse.LoanProfile.ModifiedDate;
                // Ticks of the loan profile's modified date are stored and later sent with the
                // payment in Continue as ProfileModifiedDateTicks.
                ProfileModifiedDateTicks = ConvertDateTimeToTicks(initialPaymentDTO.LoanProfile.ModifiedDate);

                // Closes the loading popup once the form is filled.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                }
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("PayOneTimeViewModel.LoadInitialPaymentInfo()", LogLevel.Critical, "Exception: " + ex.Message + ", StackTrace: " + ex.StackTrace);
                ShowHideSpinner(false, "Loading Payment Data...");
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await App.Navigation.PopAsync();
                    }
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }
                    await ErrorHandler.DisplayAlert(new ErrorObject("Payment", Resources.TALDARENStringResource.MakeAPaymentError, "OK", "Cancel"));
                });

            }
        }

        /// <summary>
        /// Converts each amount to a "$" label. Values whose text is "0.00" or "0.0" become
        /// "$0.00". Values of at least 1 are truncated to whole units, so 5.75 becomes "$5". Values
        /// below 1 keep only their fractional part, so 0.5 becomes "$0.5". A plain 0 goes through
        /// the last branch and gives "$0". The list is also assigned to DonationAmounts here, so
        /// callers that assign the result again raise PropertyChanged twice. A null list throws.
        /// </summary>
        private List<string> LoadDonationAmounts(List<decimal> donationAmounts)
        {
            List<string> donationTexts = new List<string>();

            decimal amount = 0.00M;

            foreach (var item in donationAmounts)
            {
                if (item.ToString() == "0.00" || item.ToString() == "0.0")
                {
                    amount = 0.00M;
                }
                else if ((int)item >= 1)
                {
                    amount = (int)item;
                }
                else
                {
                    amount = item - Math.Floor(item);
                }

                donationTexts.Add("$" + amount.ToString());
            }

            this.DonationAmounts = donationTexts;
            return donationTexts;
        }

        private void GenerateNickName()
        {
            // Takes the last four characters when the number is longer than four and the whole
            // number otherwise; null or empty stays as it is. For example, an account number of
            // 123456789 gives "6789" and a nickname of "Checking *6789", or "Savings *6789" when
            // savings is checked.
            string lastFour = string.IsNullOrEmpty(BankAccountNumber) ? BankAccountNumber : BankAccountNumber.Length > 4 ? BankAccountNumber.Substring(BankAccountNumber.Length - 4, 4) : BankAccountNumber;

            if (!string.IsNullOrEmpty(lastFour))
            {
                AccountNickName = SavingsChecked ? "Savings *" + lastFour : "Checking *" + lastFour;
            }
            else
            {
                AccountNickName = string.Empty;
            }
        }

        /// <summary>
        /// Returns the DateTime's Ticks, which count 100-nanosecond intervals from
        /// DateTime.MinValue.
        /// </summary>
        public static long ConvertDateTimeToTicks(System.DateTime dtInput)
        {
            return dtInput.Ticks;
        }

        /// <summary>
        /// Opens the quick-pay help popup without awaiting the push.
        /// </summary>
        private void QuickPayInfo()
        {
            var popupPage = new GalneRio.Views.PopUpQuickPayHelp(false);
            App.Navigation.PushPopupAsync(popupPage);
        }

        /// <summary>
        /// Switches the form to entering a new bank account. Because this goes through the
        /// ShowExistingWallet setter, the quick-pay option stays enabled only if Yes is checked.
        /// </summary>
        private void UseNewWallet()
        {
            ShowNewWallet = true;
            ShowExistingWallet = false;
            NewWalletChecked = true;
        }

        /// <summary>
        /// Switches back to picking a saved wallet. Continue then fetches that wallet's routing and
        /// account numbers instead of using the typed ones.
        /// </summary>
        private void UseExistingWallet()
        {
            ShowNewWallet = false;
            ShowExistingWallet = true;
            NewWalletChecked = false;
        }
        /// <summary>
        /// Clears and locks the nickname entry. The No setter then clears the Yes field and
        /// disables quick pay unless an existing wallet is shown.
        /// </summary>
        public void SaveAccountNo()
        {
            this.AccountNickName = string.Empty;
            this.IsNickNameEnabled = false;
            SaveAccountNoChecked = true;
        }

        /// <summary>
        /// Unlocks the nickname entry. The Yes setter builds a default nickname from the account
        /// number and account type.
        /// </summary>
        public void SaveAccountYes()
        {
            this.IsNickNameEnabled = true;
            SaveAccountYesChecked = true;
        }

        /// <summary>
        /// Method for the RaisePropertyChanged
        /// </summary>
        /// <param name="propertyName">Property name</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// CheckingCheckedChanged
        /// </summary>
        public void CheckingCheckedChanged()
        {
            // Acts only when checking is currently off, turning it on and savings off. Tapping an
            // already checked box does nothing, so exactly one account type stays selected.
            // SavingsCheckedChanged mirrors this.
            if (checkingChecked == false)
            {
                this.CheckingChecked = !this.CheckingChecked;
                this.SavingsChecked = !this.CheckingChecked;
            }
        }

        /// <summary>
        /// SavingsCheckedChanged
        /// </summary>
        public void SavingsCheckedChanged()
        {
            if (this.SavingsChecked == false)
            {
                this.SavingsChecked = !this.SavingsChecked;
                this.CheckingChecked = !this.SavingsChecked;
            }
        }

        public void ClosePage()
        {
            // Pops the current page without awaiting it.
            App.Navigation.PopAsync();
        }



        /// <summary>
        /// Queued to the main thread. Each of the four inputs is compared with its baseline only
        /// after InitialDataLoaded is true. Every changed baseline is updated, and one server
        /// recalculation runs if any changed. For example, raising PaymentAmount from 1000 to 1200
        /// stores 1200 in OldPaymentAmount and calls CalculateNewTotals once. If the server then
        /// returns a different PaymentAmount, the next ReCalc sees that as a change.
        /// </summary>
        public void ReCalc()
        {
            bool doRecalc = false;

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (AdditionalPrincipal != OldAdditionalPrincipal && InitialDataLoaded)
                {
                    OldAdditionalPrincipal = AdditionalPrincipal;
                    doRecalc = true;
                }

                if (AdditionalEscrow != OldAdditionalEscrow && InitialDataLoaded)
                {
                    OldAdditionalEscrow = AdditionalEscrow;
                    doRecalc = true;
                }

                if (PaymentAmount != OldPaymentAmount && InitialDataLoaded)
                {
                    OldPaymentAmount = PaymentAmount;
                    doRecalc = true;
                }

                if (ScheduledPaymentDate != OldPaymentDate && InitialDataLoaded)
                {
                    OldPaymentDate = ScheduledPaymentDate;
                    doRecalc = true;
                }

                if (doRecalc)
                {
                    await CalculateNewTotals();
                }
            });
        }

        /// <summary>
        /// Returns 1 when the server totals were applied and -1 when validation returned nothing or
        /// failed. On an exception it shows an alert, logs, clears popups and closes the page.
        /// </summary>
        private async Task<int> CalculateNewTotals()
        {
            try
            {
                //Calculate new totals from API

                ValidatePaymentResponse validateData = await ValidateLoan();


                if (validateData == null)
                {
                    return -1;
                }

                if (validateData != null)
                {
                    // Replaces the displayed subtotal, withdrawal total, payment amount and late
                    // fee with the server's figures, and rebuilds the donation labels. The
                    // "BuildSlider" message asks subscribers to rebuild the slider, and is sent
                    // only when there is at least one amount.
                    this.PaymentSubTotal = validateData.TotalPaymentAmount.ToString("C");
                    this.TotalAmountToBeWithdrawn = validateData.TotalAmountToBeWithdrawn.ToString("C");
                    this.PaymentAmount = validateData.PaymentAmount;
                    this.LateFees = validateData.LateCharge.ToString("C");
                    this.DonationAmounts = LoadDonationAmounts(validateData.DonationAmounts);

                    if (DonationAmounts.Count > 0)
                    {
                        MessagingCenter.Send<string, List<string>>("PayOneTimePage", "BuildSlider", DonationAmounts);
                    }
                }
                return 1;

            }
            catch (Exception ex)
            {
                await ErrorHandler.DisplayAlert(new ErrorObject("One Time Payment", Core.Resources.TALDARENStringResource.OneTimePaymentError, "OK", "Cancel"));
                try
                {
                    UserUtil.WriteLog("OneTimePayment-CalculateNewTotals", LogLevel.Critical, "LoanNumber=" + LoanNumber + ";" + ex.Message);
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                          await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }
                    ClosePage();

                    return -1;
                }
                catch (Exception ex1)
                {
                    //Do Nothing
                }


                return -1;
            }

        }


        /// <summary>
        /// The async void entry point of the Continue command. All work is inside try/catch,
        /// because an exception escaping an async void method would not reach the caller.
        /// </summary>
        public async void Continue()
        {

            try
            {
                // Field validation runs first. When it fails, the error messages or the wallet
                // alert are already showing, so the method simply stops.
                bool isValidated = await Validate();

                if (isValidated == false)
                {
                    return;
                }

                // A nickname is required only when a new account is both chosen through the
                // new-wallet option and being saved.
                if (NewWalletChecked && SaveAccountYesChecked && string.IsNullOrEmpty(this.AccountNickName))
                {
                    await ErrorHandler.DisplayAlert(new ErrorObject("Payment", "Please enter an Account NickName", "OK", "Cancel"));
                    return;
                }

                // Disables the pay button while the request is in flight. Every exit path below
                // sets PayOneTimeEnabled back to true.
                this.ShowProcessing = true;
                this.PayOneTimeEnabled = false;

                ShowHideSpinner(true, "Validating Payment Data");
                // A fresh request built from the current form. The local name hides the field of
                // the same name, so the request made during loading is left untouched.
                ValidatePaymentInfo validatePaymentInfo = new ValidatePaymentInfo();

                validatePaymentInfo.AccountNickName = AccountNickName;

                validatePaymentInfo.AdditionalEscrow = AdditionalEscrow;
                validatePaymentInfo.AdditionalPrincipal = AdditionalPrincipal;
                validatePaymentInfo.BankAccountType = this.checkingChecked == true ? "CHECKING" : "SAVINGS";
                validatePaymentInfo.LoanProfile = this.initialPaymentDTO.LoanProfile;
                validatePaymentInfo.PendingPayments = this.initialPaymentDTO.PendingPayments;
                validatePaymentInfo.PayerName = PayerName;
                validatePaymentInfo.PaymentAmount = this.PaymentAmount;
                validatePaymentInfo.PaymentDate = ScheduledPaymentDate;
                validatePaymentInfo.PreviousPaymentDate = this.initialPaymentDTO.PaymentDate;
                validatePaymentInfo.WalletId = this.WalletId;


                // A new account sends the typed routing and account numbers. An existing wallet is
                // fetched by id, and its stored routing number, account number and nickname
                // replace the form values. If WalletId is null or the wallet is not found, these
                // stay unset.
                if (ShowNewWallet)
                {
                    validatePaymentInfo.BankRoutingNumber = this.BankRoutingNumber;
                    validatePaymentInfo.BankAccountNumber = this.BankAccountNumber;
                }
                else
                {
                    if (this.WalletId.HasValue)
                    {

                        var wallet = await _services.GetUserWallet(this.WalletId);
                        if (wallet != null)
                        {
                            validatePaymentInfo.BankRoutingNumber = wallet.Wallet.DebitRouting;
                            validatePaymentInfo.BankAccountNumber = wallet.Wallet.DebitAccount;
                            validatePaymentInfo.AccountNickName = wallet.Wallet.AccountNickname;
                        }
                    }

                }
                validatePaymentInfo.CreateNewProfile = this.SaveAccountYesChecked && !this.ShowExistingWallet;
                // The donation is taken from the text with "$" removed. For example, "$5" sends 5,
                // while null, "" or "$" send zero.
                validatePaymentInfo.CCFDonation = String.IsNullOrEmpty(DonationValue?.Replace("$", "")) ? 0.0M : Convert.ToDecimal(DonationValue.Replace("$", ""));




                ValidatePaymentResponse validateData = await _services.ValidatePaymentInfo(validatePaymentInfo);

                // Server errors re-enable the form and show only the first error.
                if (validateData != null && validateData.Errors != null && validateData.Errors.Count > 0)
                {
                    this.PayOneTimeEnabled = true;
                    this.ShowProcessing = false;
                    ShowHideSpinner(false, "Validating Payment Data");
                    await ErrorHandler.DisplayAlert(new ErrorObject(validateData.Errors[0].Item1.ToString(),
                                                    validateData.Errors[0].Item2.ToString(),
                                                        "OK", "Cancel"));

                    return;
                }



                // A message is shown but does not end the method by itself. The Succeded check
                // below decides whether to stop.
                if ((validateData != null && validateData.Messages != null && validateData.Messages.Count > 0))
                {
                    this.PayOneTimeEnabled = true;
                    this.ShowProcessing = false;
                    ShowHideSpinner(false, "Validating Payment Data");
                    await ErrorHandler.DisplayAlert(new ErrorObject(validateData.Messages[0].Item1.ToString(),
                                                                    validateData.Messages[0].Item2.ToString(),
                                                                         "OK", "Cancel"));

                }

                if (validateData != null && validateData.Succeded == false)
                {
                    ShowHideSpinner(false, "Validating Payment Data");
                    this.PayOneTimeEnabled = true;
                    this.ShowProcessing = false;
                    return;
                }


                // No response at all clears every popup, including the spinner, and shows a
                // validation alert.
                if (validateData == null)
                {
                    this.PayOneTimeEnabled = true;
                    this.ShowProcessing = false;

                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }
                    await ErrorHandler.DisplayAlert(new ErrorObject("Payment", Resources.TALDARENStringResource.ValidationError, "OK", "Cancel"));
                    return;
                }


                CurrentPage = "PayVerificationPage";


                // Totals, amounts, nickname, email and donation come from the server's response.
                // Routing, account and wallet id come from the request sent, and debit
                // authorization is marked true. The page that receives this DTO carries the
                // payment forward.
                InsertUserPaymentDTO insertUserPaymentDTO = new InsertUserPaymentDTO();

                insertUserPaymentDTO.BankAccountType = this.checkingChecked == true ? "CHECKING" : "SAVINGS";
                insertUserPaymentDTO.LoanNumber = this.LoanNumber.ToString();
                insertUserPaymentDTO.PaymentTotal = validateData.TotalAmountToBeWithdrawn;
                insertUserPaymentDTO.PaymentAmount = validateData.PaymentAmount;
                insertUserPaymentDTO.PaymentSubTotal = validateData.TotalPaymentAmount;
                insertUserPaymentDTO.PaymentAdditionalPrincipal = validateData.AdditionalPrincipal;
                insertUserPaymentDTO.PaymentAdditionalEscrow = validateData.AdditionalEscrow;
                insertUserPaymentDTO.BankRoutingNumber = validatePaymentInfo.BankRoutingNumber;
                insertUserPaymentDTO.BankAccountNumber = validatePaymentInfo.BankAccountNumber;
                insertUserPaymentDTO.ScheduledPaymentDate = ScheduledPaymentDate;
                insertUserPaymentDTO.WalletId = validatePaymentInfo.WalletId;
                insertUserPaymentDTO.AccountNickName = validateData.AccountNickName;
                insertUserPaymentDTO.EmailAddress = validateData.Email;
                insertUserPaymentDTO.HasAuthorizedDebit = true;
                insertUserPaymentDTO.UserId = string.Empty;
                insertUserPaymentDTO.CreatedBy = string.Empty;
                insertUserPaymentDTO.DebitName = PayerName;
                insertUserPaymentDTO.ProfileModifiedDateTicks = ProfileModifiedDateTicks;
                insertUserPaymentDTO.SavePaymentForQuickPay = this.SaveQuickPay;
                insertUserPaymentDTO.CreateNewProfile = this.SaveAccountYesChecked && !this.ShowExistingWallet;
                insertUserPaymentDTO.PaymentDonation = validateData.CCFDonation;
                insertUserPaymentDTO.TotalAmountToBeWithdrawn = validateData.TotalAmountToBeWithdrawn;
                this.PayOneTimeEnabled = true;
                // Summary figures for the verification page, taken from the same response.
                PaymentInfoDTO paymentInfoDTO = new PaymentInfoDTO();
                paymentInfoDTO.ConvenienceFee = validateData.ConvenienceFee;
                paymentInfoDTO.FirstName = this.FirstName;
                paymentInfoDTO.TotalAppliedToLoan = validateData.TotalAppliedToLoan;
                paymentInfoDTO.TotalToBeWithDrawn = validateData.TotalAmountToBeWithdrawn;


                UIHelper.NavigatePage = UIHelper.PageType.VerifyPayment;



                // Opens verification without animation, then restores the form's state in case the
                // user navigates back.
                await App.Navigation.PushAsync(new Views.PayVerificationPage(insertUserPaymentDTO, paymentInfoDTO), false);

                this.PayOneTimeEnabled = true;
                this.ShowProcessing = false;
                ShowHideSpinner(false, "Validating Payment Data");
            }
            catch (Exception ex)
            {
                await ErrorHandler.DisplayAlert(new ErrorObject("One Time Payment", Core.Resources.TALDARENStringResource.OneTimePaymentError, "OK", "Cancel"));
                try
                {

                    UserUtil.WriteLog("OneTimePayment-Continue", LogLevel.Critical, "LoanNumber=" + LoanNumber + ";" + ex.Message);
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        // Pops the page only while a popup is still stacked, then clears all
                        // popups and pops the page again through ClosePage.
                        await App.Navigation.PopAsync();
                    }

                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                          await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }
                    ClosePage();
                }
                catch (Exception ex1)
                {
                    // Nothing to do here
                }

            }
        }

        /// <summary>
        /// Validates using the given request as a base. When GetWallet is true and no new account
        /// is being entered, it fills the routing number, account number and nickname from the
        /// stored wallet for WalletId. It then overwrites account type, payer name, amount, date,
        /// previous date, wallet id and profile flag from this view model. The donation is always
        /// sent as zero.
        /// </summary>
        public async Task<ValidatePaymentResponse> ValidateLoan(ValidatePaymentInfo validatePaymentInfo, bool GetWallet)
        {
            IPaymentServices paymentServices = new PaymentServices();

            validatePaymentInfo.AccountNickName = validatePaymentInfo.AccountNickName;

            validatePaymentInfo.AdditionalEscrow = validatePaymentInfo.AdditionalEscrow;
            validatePaymentInfo.AdditionalPrincipal = validatePaymentInfo.AdditionalPrincipal;

            if (GetWallet)
            {
                if (ShowNewWallet)
                {

                    validatePaymentInfo.BankRoutingNumber = validatePaymentInfo.BankRoutingNumber;
                    validatePaymentInfo.BankAccountNumber = validatePaymentInfo.BankAccountNumber;
                }
                else
                {
                    var wallet = await paymentServices.GetUserWallet(this.WalletId);
                    if (wallet != null)
                    {
                        validatePaymentInfo.BankRoutingNumber = wallet.Wallet.DebitRouting;
                        validatePaymentInfo.BankAccountNumber = wallet.Wallet.DebitAccount;
                        validatePaymentInfo.AccountNickName = wallet.Wallet.AccountNickname;
                    }

                }
            }



            validatePaymentInfo.BankAccountType = this.checkingChecked == true ? "CHECKING" : "SAVINGS";

            validatePaymentInfo.CCFDonation = 0.0M;
            validatePaymentInfo.LoanProfile = validatePaymentInfo.LoanProfile;
            validatePaymentInfo.PendingPayments = validatePaymentInfo.PendingPayments;
            validatePaymentInfo.PayerName = PayerName;
            validatePaymentInfo.PaymentAmount = this.PaymentAmount;
            validatePaymentInfo.PaymentDate = ScheduledPaymentDate;
            // Reads initialPaymentDTO, so this overload expects the initial payment info to be
            // loaded already.
            validatePaymentInfo.PreviousPaymentDate = this.initialPaymentDTO.PaymentDate;


            validatePaymentInfo.WalletId = this.WalletId;
            validatePaymentInfo.CreateNewProfile = this.SaveAccountYesChecked && !this.ShowExistingWallet;
            validatePaymentInfo.CCFDonation = validatePaymentInfo.CCFDonation;

            return await paymentServices.ValidatePaymentInfo(validatePaymentInfo);
        }

        /// <summary>
        /// Builds a request entirely from the current properties and the loaded initial info,
        /// including the typed donation. It sends no routing or account numbers. CalculateNewTotals
        /// uses it to refresh the totals.
        /// </summary>
        public async Task<ValidatePaymentResponse> ValidateLoan()
        {
            IPaymentServices paymentServices = new PaymentServices();


            ValidatePaymentInfo validatePaymentInfo = new ValidatePaymentInfo();


            validatePaymentInfo.AccountNickName = AccountNickName;

            validatePaymentInfo.AdditionalEscrow = AdditionalEscrow;
            validatePaymentInfo.AdditionalPrincipal = AdditionalPrincipal;



            validatePaymentInfo.BankAccountType = this.checkingChecked == true ? "CHECKING" : "SAVINGS";

            validatePaymentInfo.LoanProfile = initialPaymentDTO.LoanProfile;
            validatePaymentInfo.PendingPayments = initialPaymentDTO.PendingPayments;
            validatePaymentInfo.PayerName = PayerName;
            validatePaymentInfo.PaymentAmount = this.PaymentAmount;
            validatePaymentInfo.PaymentDate = ScheduledPaymentDate;
            validatePaymentInfo.PreviousPaymentDate = this.initialPaymentDTO.PaymentDate;

            validatePaymentInfo.WalletId = this.WalletId;
            validatePaymentInfo.CreateNewProfile = this.SaveAccountYesChecked && !this.ShowExistingWallet;
            // The same "$"-stripping rule as Continue: empty or missing text becomes zero and any
            // other text must parse as a decimal.
            validatePaymentInfo.CCFDonation = String.IsNullOrEmpty(DonationValue?.Replace("$", "")) ? 0.0M : Convert.ToDecimal(DonationValue.Replace("$", ""));

            return await paymentServices.ValidatePaymentInfo(validatePaymentInfo);
        }

        /// <summary>
        /// Queued to the main thread and not awaited. Showing pushes a PopUpActivity with the
        /// title. Hiding pops whatever popup is on top and ignores the title. Each show therefore
        /// needs exactly one hide, or a different popup may be removed.
        /// </summary>
        private void ShowHideSpinner(bool ShowHide, string TitleMsg)
        {
            Device.BeginInvokeOnMainThread(async () =>
           {
               if (ShowHide == true)
               {
                   var popupPage = new GalneRio.Views.PopUpActivity(TitleMsg);
                   App.Navigation.PushPopupAsync(popupPage);
               }
               else
               {
                       Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

               }
           });
        }


        /// <summary>
        /// Resets the flag and the three field errors before each Validate run, so errors from an
        /// earlier attempt do not linger.
        /// </summary>
        private void ClearValidation()
        {
            IsValid = true;
            
            RoutingNumberErrorMessage = string.Empty;
            BankAccountErrorMessage = string.Empty;
            ConfirmBankAccountErrorMessage = string.Empty;
        }
    
        


        /// <summary>
        /// For a new account, both the routing and the account checks run even when the first
        /// fails, so every error shows at once. Otherwise only the wallet choice is checked. The
        /// result is IsValid after all checks, not the return value of any single check.
        /// </summary>
        public async Task<bool> Validate()
        {

            ClearValidation();
            
            if(ShowNewWallet)
            {
                await ValidateRoutingNumber();
                ValidateBankAccountNumber();
            }
            else
            {
                ValidateWallet();
            }
            return IsValid;
        }

        /// <summary>
        /// An empty routing number fails without an API call. Otherwise the API's verdict decides:
        /// on failure its error message is shown, and on success the returned bank name is stored.
        /// </summary>
        public async Task<bool> ValidateRoutingNumber()
        {
            if (string.IsNullOrEmpty(BankRoutingNumber))
            {
                RoutingNumberErrorMessage = "Please enter your Bank Routing Number";
                IsValid = false;
                return false;
            }
            RoutingNumberErrorMessage = string.Empty;


            RoutingNumberResult result = await APIManager.ValidateRoutingNumber(BankRoutingNumber);

            if(result.Succeded==false)
            {
                RoutingNumberErrorMessage = result.ErrorMessage;
                IsValid = false;
                return false;
            }

            BankName = result.BankName.ToString();
            return true;
        }
        /// <summary>
        /// Requires an account number and an exact match with the confirmation field. An empty
        /// confirmation therefore counts as a mismatch. The confirmation error is cleared only by
        /// ClearValidation.
        /// </summary>
        private void ValidateBankAccountNumber()
        {
            if (string.IsNullOrEmpty(BankAccountNumber))
            {
                BankAccountErrorMessage = "Please enter your Bank Account Number";
                IsValid = false;
            }
            else
            {
                BankAccountErrorMessage = string.Empty;
                if (this.BankAccountNumber != this.BankAccountNumberConfirm)
                {
                    ConfirmBankAccountErrorMessage = "Your Bank Account Number does not match.";
                    IsValid = false;
                }
                else
                {
                    BankAccountErrorMessage = string.Empty;
                }
            }
        }

        /// <summary>
        /// Fails when nothing is picked or the picked text has no wallet id, which includes the
        /// "Select Wallet..." placeholder. The alert is started without awaiting it, so Validate
        /// returns at once.
        /// </summary>
        private void ValidateWallet()
        {
            if (string.IsNullOrEmpty(Wallet) || WalletId == null)
            {
                _ = ErrorHandler.DisplayAlert(new ErrorObject("Payment", Resources.TALDARENStringResource.WalletError, "OK", "Cancel"));
                IsValid = false;
            }
        }

        public void OpenCalendar()
        {
            // Sends the "SetFocus" message from "PayOneTimePage" to whatever subscribes to it.
            MessagingCenter.Send<string>("PayOneTimePage", "SetFocus");
        }
        #endregion


    }
}
