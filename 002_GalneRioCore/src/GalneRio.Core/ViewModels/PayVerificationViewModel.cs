/*
 * Backs the payment review screen. Its bound properties hold the amounts, bank details and
 * agreement toggle shown to the user, and each setter raises PropertyChanged so the view
 * refreshes. ContinuePayment drives submission: it checks the agreement switch and the email,
 * shows a processing popup, and sends PaymentData through MakePayment. It then parses the JSON
 * reply into InsertUserPayResults, and either opens the confirmation page and logs the outcome or
 * shows an error and pops back. Popups go through the shared PopupNavigation stack and pages
 * through App.Navigation, so PaymentData, PaymentInfoDTOInfo and Navigation must be set before the
 * continue command runs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalneRio.Core.Interfaces;
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.Views;
using GalneRio.Utilities;
using GalneRio.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// Implements INotifyPropertyChanged directly, with no base class. Every bindable property
    /// below stores its value and then raises the event with its own name as a string literal, so a
    /// renamed property needs its literal updated or bindings stop refreshing.
    /// </summary>
    public class PayVerificationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned by ClickCommand from the DependencyService each time that command runs; it is
        /// null when no platform implementation is registered.
        /// </summary>
        private INativeBrowserService service;

        /// <summary>
        /// Flipped by ToggleAgreeCommand and read by ContinuePayment before any payment is sent.
        /// </summary>
        private bool swtAgree;
        public bool SwtAgree
        {
            get { return swtAgree; }
            set
            {
                swtAgree = value;
                OnPropertyChanged("SwtAgree");
            }
        }

        private bool isCCFVisible;
        public bool IsCCFVisible
        {
            get { return isCCFVisible; }
            set
            {
                isCCFVisible = value;
                OnPropertyChanged("IsCCFVisible");
            }
        }

        private bool isAdditionalEscrowVisible;
        public bool IsAdditionalEscrowVisible
        {
            get { return isAdditionalEscrowVisible; }
            set
            {
                isAdditionalEscrowVisible = value;
                OnPropertyChanged("IsAdditionalEscrowVisible");
            }
        }

        private bool isAdditionalPaymentVisible;
        public bool IsAdditionalPaymentVisible
        {
            get { return isAdditionalPaymentVisible; }
            set
            {
                isAdditionalPaymentVisible = value;
                OnPropertyChanged("IsAdditionalPaymentVisible");
            }
        }

        private string firstName;
        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        private bool showProcessing;
        public bool ShowProcessing
        {
            get { return showProcessing; }
            set
            {
                showProcessing = value;
                OnPropertyChanged("ShowProcessing");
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
            }
        }

        private string borrowersName;
        public string BorrowersName
        {
            get { return borrowersName; }
            set
            {
                borrowersName = value;
                OnPropertyChanged("BorrowersName");
            }
        }

        private int additionalPrincipalHeight;
        public int AdditionalPrincipalHeight
        {
            get { return additionalPrincipalHeight; }
            set
            {
                additionalPrincipalHeight = value;
                OnPropertyChanged("AdditionalPrincipalHeight");
            }
        }

        private int additionalEscrowHeight;
        public int AdditionalEscrowHeight
        {
            get { return additionalEscrowHeight; }
            set
            {
                additionalEscrowHeight = value;
                OnPropertyChanged("AdditionalEscrowHeight");
            }
        }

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

        private string bankAccountType;
        public string BankAccountType
        {
            get { return bankAccountType; }
            set
            {
                bankAccountType = value;
                OnPropertyChanged("BankAccountType");
            }
        }

        private string totalAppliedToLoan;
        public string TotalAppliedToLoan
        {
            get { return totalAppliedToLoan; }
            set
            {
                totalAppliedToLoan = value;
                OnPropertyChanged("TotalAppliedToLoan");
            }
        }

        private string paymentAmount;
        public string PaymentAmount
        {
            get { return paymentAmount; }
            set
            {
                paymentAmount = value;
                OnPropertyChanged("PaymentAmount");
            }
        }

        private string additionalPrincipal;
        public string AdditionalPrincipal
        {
            get { return additionalPrincipal; }
            set
            {
                additionalPrincipal = value;
                OnPropertyChanged("AdditionalPrincipal");
            }
        }

        private string ccfDonationAmount;
        public string CCFDonationAmount
        {
            get { return ccfDonationAmount; }
            set
            {
                ccfDonationAmount = value;
                OnPropertyChanged("CCFDonationAmount");
            }
        }

        private string additionalEscrow;
        public string AdditionalEscrow
        {
            get { return additionalEscrow; }
            set
            {
                additionalEscrow = value;
                OnPropertyChanged("AdditionalEscrow");
            }
        }

        private string totalAmountToBeWithdrawn;
        public string TotalAmountToBeWithdrawn
        {
            get { return totalAmountToBeWithdrawn; }
            set
            {
                totalAmountToBeWithdrawn = value;
                OnPropertyChanged("TotalAmountToBeWithdrawn");
            }
        }

        private string convenienceFee;
        public string ConvenienceFee
        {
            get { return convenienceFee; }
            set
            {
                convenienceFee = value;
                OnPropertyChanged("ConvenienceFee");
            }
        }

        /// <summary>
        /// A public field as well as a property; writing the field directly skips the change
        /// notification, and ScheduledPaymentDateString reads its value through the property.
        /// </summary>
        public DateTime scheduledPaymentDate;
        public DateTime ScheduledPaymentDate
        {
            get { return scheduledPaymentDate; }
            set
            {
                scheduledPaymentDate = value;
                OnPropertyChanged("ScheduledPaymentDate");
            }
        }

        /// <summary>
        /// Handed to PayConfirmationPage and read for FirstName and TotalToBeWithDrawn in the
        /// success log, so it must be non-null before a successful payment because the log step
        /// dereferences it.
        /// </summary>
        public PaymentInfoDTO paymentInfoDTOInfo;
        public PaymentInfoDTO PaymentInfoDTOInfo
        {
            get { return paymentInfoDTOInfo; }
            set
            {
                paymentInfoDTOInfo = value;
                OnPropertyChanged("PaymentInfoDTOInfo");
            }
        }

        private string totalPaymentAmount;
        public string TotalPaymentAmount
        {
            get { return totalPaymentAmount; }
            set
            {
                totalPaymentAmount = value;
                OnPropertyChanged("TotalPaymentAmount");
            }
        }

        public string scheduledpaymentDateString;
        public string ScheduledPaymentDateString
        {
            // Always derived from ScheduledPaymentDate in two-digit month/day/year form; the
            // setter only stores into scheduledpaymentDateString and raises the event, which makes
            // the binding re-read this formatted date.
            get { return ScheduledPaymentDate.ToString("MM/dd/yy"); }
            set
            {
                scheduledpaymentDateString = value;
                OnPropertyChanged("ScheduledPaymentDateString");
            }
        }

        public string emailAddress;
        public string EmailAddress
        {
            get { return emailAddress; }
            set
            {
                emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        private bool verificationEnabled;
        public bool VerificationEnabled
        {
            get { return verificationEnabled; }
            set
            {
                verificationEnabled = value;
                OnPropertyChanged("VerificationEnabled");
            }
        }

        public ICommand ToggleAgreeCommand
        {
            get
            {
                // A new Command is built on every read of the property; it ignores its parameter
                // and inverts SwtAgree, whose setter notifies the view.
                return new Command(x =>
                {
                    SwtAgree = !SwtAgree;
                });
            }
        }

        /// <summary>
        /// Used only in the error path that removes a page before popping; it is assigned only by
        /// the INavigation constructor.
        /// </summary>
        public INavigation Navigation { get; set; }

        /// <summary>
        /// Both commands are assigned only by the INavigation constructor; an instance built with
        /// the IPaymentServices constructor exposes null here.
        /// </summary>
        private ICommand tapclose;
        public ICommand TapClose
        {
            get { return tapclose; }
        }

        private ICommand tapcontinuePayment;
        public ICommand TapcontinuePayment
        {
            get { return tapcontinuePayment; }
        }

        private IPaymentServices paymentServices;

        /// <summary>
        /// The request sent by MakePayment; its LoanNumber, WalletId and SavePaymentForQuickPay are
        /// also read back into the success log.
        /// </summary>
        private InsertUserPaymentDTO paymentdata;
        public InsertUserPaymentDTO PaymentData
        {
            get { return paymentdata; }
            set
            {
                paymentdata = value;
                OnPropertyChanged("PaymentData");
            }
        }

        public ICommand ClickCommand
        {
            get
            {
                // Takes the URL as the command parameter; the browser service is resolved when the
                // command executes, and the call is skipped silently when the platform registers
                // none.
                return new Command<string>((url) =>
                {
                    service = DependencyService.Get<INativeBrowserService>();
                    if (service == null)
                        return;

                    service.LaunchNativeEmbeddedBrowser(url);
                    return;
                });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; every property setter calls it
        /// with the property's name.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        string token = string.Empty;

        /// <summary>
        /// Wires TapClose to pop the current page and TapcontinuePayment to run ContinuePayment;
        /// the commands start the async work without waiting for it to finish.
        /// </summary>
        public PayVerificationViewModel(INavigation navigation)
        {
            this.Navigation = navigation;

            tapclose = new Command(async () => await ClosePage());
            tapcontinuePayment = new Command(async () => await ContinuePayment());
        }

        public PayVerificationViewModel(IPaymentServices paymentServices)
        {
            this.paymentServices = paymentServices;
        }

        /// <summary>
        /// Pops the top page of the app-wide App.Navigation stack, not the Navigation passed to the
        /// constructor.
        /// </summary>
        public async Task ClosePage()
        {
            await App.Navigation.PopAsync();
        }

        /// <summary>
        /// Validation happens before anything is shown: if the terms are not agreed to, or the
        /// email is null or empty, only an alert appears and no payment is attempted.
        /// </summary>
        public async Task ContinuePayment()
        {
            if (swtAgree == false)
            {
                await ErrorHandler.DisplayAlert(new ErrorObject("Payment", TALDARENStringResource.AgreeToTerms, "OK", "Cancel"));
                return;
            }

            if (String.IsNullOrEmpty(this.EmailAddress))
            {
                await ErrorHandler.DisplayAlert(new ErrorObject("Payment", TALDARENStringResource.EmailNotEntered, "OK", "Cancel"));
                return;
            }

            // From here the processing flags are set, and the spinner popup stays open until one
            // of the branches below clears the popup stack with PopAllAsync.
            ShowProcessing = true;
            #region Boolean properties for View and Functional checking
            VerificationEnabled = false;
            #endregion

            ShowHideSpinner(true, "Processing Payment...");

            // res is null when the service returned nothing; otherwise res.OK tells whether the
            // server accepted the payment, and res.Result carries the JSON body parsed next.
            InsertUserPaymentResult res = await MakePayment();
            InsertUserPayResults insertUserPayResultsDS = null;

            if (res != null && res.Result != null)
            {
                #region insertUserPayResultsDS = JsonConvert.DeserializeObject<InsertUserPayResults>(res.Result);
                // A body that does not parse as InsertUserPayResults leaves insertUserPayResultsDS
                // null, which routes the flow to the error branch below even when res.OK is true.
                try
                {
                    insertUserPayResultsDS = JsonConvert.DeserializeObject<InsertUserPayResults>(res.Result);
                }
                catch (Exception)
                {
                    // The response could not be read; close any open popups.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                }
                #endregion
            }

            // With no response at all, the generic failure text is shown first, then the spinner
            // and any other popups are cleared, and the user stays on this page.
            if (res == null)
            {
                await ErrorHandler.DisplayAlert(new ErrorObject(
                    "Payment", TALDARENStringResource.PaymentNotGoingThrough, "OK", "Cancel"));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
                
            }
            else if (res != null && (!res.OK || insertUserPayResultsDS == null))
            {
                #region Close Popup in stack
                // For a rejected payment, or an accepted one whose body could not be parsed,
                // popups are cleared first and then the server's Message is shown as the alert
                // text.
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
                #endregion
                await ErrorHandler.DisplayAlert(new ErrorObject(
                    "Payment", res.Message, "OK", "Cancel"));

                #region if One Pay limit, or paid but the result could not be read: back to the loan
                // Two cases go back further. In the first, res.OK is true, meaning the payment
                // went through but its result could not be parsed. In the second, the server's
                // message contains the one-transaction-per-day text as a substring. Any other
                // rejection just pops one page.
                if (res.OK || res.Message.Contains("one transaction is allowed per day"))
                {
                    #region Remove 
                    // Removes the last entry of App.Navigation's stack through this view model's
                    // Navigation before the following PopAsync, so two pages leave the stack.
                    Navigation.RemovePage(App.Navigation.NavigationStack[App.Navigation.NavigationStack.Count - 1]);
                    #endregion
                    await App.Navigation.PopAsync();
                }
                else
                {
                    await App.Navigation.PopAsync();
                }
                #endregion
            }
            else
            {
                // Reached only with a response that parsed; a positive PaymentDonation shows a
                // long toast before the confirmation page opens.
                if (res.OK)
                {
                    if (insertUserPayResultsDS.PaymentDonation > 0)
                    {
                        DependencyService.Get<IMessage>().LongAlert(TALDARENStringResource.DonationThankYou);
                    }

                    // Records the confirmation page type in the shared UIHelper state before
                    // pushing; the push is not animated, and the spinner popup is cleared only
                    // after the page has been pushed.
                    UIHelper.NavigatePage = UIHelper.PageType.ConfirmPayment;
                    await App.Navigation.PushAsync(new PayConfirmationPage(insertUserPayResultsDS, BorrowersName, PaymentInfoDTOInfo), false);
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    #region Log the payment confirmation
                    // Regex.Unescape turns escape sequences in the raw JSON, such as
                    // backslash-quote, back into plain characters before the JSON is appended to
                    // the log line.
                    string result = System.Text.RegularExpressions.Regex.Unescape(res.Result); 
                    // Sixteen placeholders, numbered 0 to 15, map in order to the arguments.
                    // TotalToBeWithDrawn is formatted as currency in the current culture; the
                    // other values use string.Format's default conversion.
                    string message = string.Format("OneTimePaymentMade; One Time Payment Made by {0}; LoanNumber: {1}; WalletId: {2}; ConfirmationNumber: {3}; UserId: {4}; TotalToBeWithdrawn: {5}; OneTimePaymentId: {6}; ConvenienceFee: {7}; LateCharge: {8}; OtherFees: {9}; CCFEligible: {10}; CCFDonation: {11}; AdditionalPrincipal: {12};  AdditionalEscrow: {13}; QuickPaySetUp: {14}; res.Result: {15}",
                        PaymentInfoDTOInfo.FirstName, PaymentData.LoanNumber, PaymentData.WalletId, insertUserPayResultsDS.ConfirmationNumber, insertUserPayResultsDS.UserId, PaymentInfoDTOInfo.TotalToBeWithDrawn.ToString("C"), insertUserPayResultsDS.OneTimePaymentId, insertUserPayResultsDS.ConvenienceFeeAmount, insertUserPayResultsDS.LateChargeAmount, insertUserPayResultsDS.OtherFees, insertUserPayResultsDS.Ccfeligible, insertUserPayResultsDS.PaymentDonation, insertUserPayResultsDS.PaymentAdditionalPrincipal, insertUserPayResultsDS.PaymentAdditionalEscrow, PaymentData.SavePaymentForQuickPay, result);
                    await UserUtil.WriteLog("MOBILE Payment initiated!", Enumerator.LogLevel.Information, message);
                    #endregion
                }
                else
                {
                    #region Close Popup in stack
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    #endregion
                }

            }
        }

        /// <summary>
        /// Pushes a PopUpActivity carrying TitleMsg when ShowPopUp is true, and otherwise pops the
        /// top popup; neither call is awaited, so the method returns without waiting for the popup
        /// stack to change.
        /// </summary>
        private void ShowHideSpinner(bool ShowPopUp, string TitleMsg)
        {
            if (ShowPopUp)
            {
                var popupPage = new PopUpActivity(TitleMsg);
                App.Navigation.PushPopupAsync(popupPage);
            }
            else PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Builds a fresh PaymentServices for each call and sends PaymentData as it is, so
        /// PaymentData must be populated before ContinuePayment runs.
        /// </summary>
        public async Task<InsertUserPaymentResult> MakePayment()
        {
            var paymentService = new PaymentServices();
            return await paymentService.InsertPayment(this.PaymentData);
        }

    }
}
