/*
 * Backs a quick-pay popup with two flows. LoadData fetches the signed-in loan's quick-pay
 * breakdown through IPaymentServices and copies it into nine label/value pairs, per-row visibility
 * flags, row heights and a total, raising PropertyChanged for each so bound controls refresh.
 * MakeQuickPay submits the payment for the same loan, then closes popups and shows either a
 * thank-you popup or an error alert. Both flows open an activity popup through ShowHideSpinner
 * before their service call and rely on later pops of the Rg.Plugins popup stack to close it, so
 * the order of pushes and pops matters. Callers can await LoadData, but MakeQuickPay returns void
 * and cannot be awaited.
 */
using GalneRio.Core.Enumerator;
using GalneRio.Core.Models;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Utilities;
using GalneRio.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// Exposes every display field as its own numbered property rather than as a collection, so a
    /// view binds to fixed slots 1 to 10. Each setter stores the value and raises PropertyChanged
    /// under the property's name, even when the new value equals the old one.
    /// </summary>
    public class QuickPayViewModel : INotifyPropertyChanged
    {
        #region NotifyProperty
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters below pass literal strings, so renaming a property without changing its
        /// string leaves bound controls listening for a name that is never raised.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        string LoanNumber = null;
        #region Variables And Properties
        private string token = string.Empty;

        /// <summary>
        /// The navigation property accepts the Navigation object from the calling page. Navigation is a platform specific construct and the best plave for it is not in
        /// the View model, because the Page is tightly coupled with Navigation. Navigation object constructed within a Content Page (in the same class or any helper class)
        /// can be passed to a view model as a parameter. This allows the View Model to call functions such as Navigation.PopAsync or Navigation.PushAsync
        /// </summary>
        /// 
        public INavigation Navigation { get; set; }
        /// <summary>
        /// Supplied through the constructor; both the quick-pay fetch in LoadData and the payment
        /// submission in MakeQuickPay go through this service.
        /// </summary>
        private IPaymentServices _paymentServices;
        private DisplayAlertMessage _displayAlertMessage;
        ICommand swipeToPayCommand;
        public ICommand SwipeToPayCommand => swipeToPayCommand;

        /// <summary>
        /// Nothing in this class assigns this width, so its value comes only from code or bindings
        /// outside the view model.
        /// </summary>
        int quickPayWidth;
        public int QuickPayWidth
        {
            get { return quickPayWidth; }
            set
            {
                quickPayWidth = value;
                OnPropertyChanged("QuickPayWidth");
            }
        }

        /// <summary>
        /// Row heights 1 to 10 are set together by LoadData: 28 when the matching ShowquickPayLabel
        /// flag is true and 0 otherwise, so a hidden row collapses instead of leaving a blank gap
        /// in the layout.
        /// </summary>
        int rowHeight1;
        public int RowHeight1
        {
            get { return rowHeight1; }
            set
            {
                rowHeight1 = value;
                OnPropertyChanged("RowHeight1");
            }
        }
        int rowHeight2;
        public int RowHeight2
        {
            get { return rowHeight2; }
            set
            {
                rowHeight2 = value;
                OnPropertyChanged("RowHeight2");
            }
        }
        int rowHeight3;
        public int RowHeight3
        {
            get { return rowHeight3; }
            set
            {
                rowHeight3 = value;
                OnPropertyChanged("RowHeight3");
            }
        }

        int rowHeight4;
        public int RowHeight4
        {
            get { return rowHeight4; }
            set
            {
                rowHeight4 = value;
                OnPropertyChanged("RowHeight4");

            }
        }
        int rowHeight5;
        public int RowHeight5
        {
            get { return rowHeight5; }
            set
            {
                rowHeight5 = value;
                OnPropertyChanged("RowHeight5");
            }
        }

        int rowHeight6;
        public int RowHeight6
        {
            get { return rowHeight6; }
            set
            {
                rowHeight6 = value;
                OnPropertyChanged("RowHeight6");
            }
        }
        int rowHeight7;
        public int RowHeight7
        {
            get { return rowHeight7; }
            set
            {
                rowHeight7 = value;
                OnPropertyChanged("RowHeight7");
            }
        }
        int rowHeight8;
        public int RowHeight8
        {
            get { return rowHeight8; }
            set
            {
                rowHeight8 = value;
                OnPropertyChanged("RowHeight8");
            }
        }

        int rowHeight9;
        public int RowHeight9
        {
            get { return rowHeight9; }
            set
            {
                rowHeight9 = value;
                OnPropertyChanged("RowHeight9");
            }
        }

        int rowHeight10;
        public int RowHeight10
        {
            get { return rowHeight10; }
            set
            {
                rowHeight10 = value;
                OnPropertyChanged("RowHeight10");
            }
        }


        /// <summary>
        /// Visibility flags 1 to 10 are filled by LoadData from the backend display status, and a
        /// flag is forced to false when its matching label is null; the row heights are derived
        /// from these flags afterwards.
        /// </summary>
        bool showquickPayLabel1;
        public bool ShowquickPayLabel1
        {
            get { return showquickPayLabel1; }
            set
            {
                showquickPayLabel1 = value;
                OnPropertyChanged("ShowquickPayLabel1");
            }
        }

        bool showquickPayLabel2;
        public bool ShowquickPayLabel2
        {
            get { return showquickPayLabel2; }
            set
            {
                showquickPayLabel2 = value;
                OnPropertyChanged("ShowquickPayLabel2");
            }
        }
        bool showquickPayLabel3;
        public bool ShowquickPayLabel3
        {
            get { return showquickPayLabel3; }
            set
            {
                showquickPayLabel3 = value;
                OnPropertyChanged("ShowquickPayLabel3");
            }
        }
        bool showquickPayLabel4;
        public bool ShowquickPayLabel4
        {
            get { return showquickPayLabel4; }
            set
            {
                showquickPayLabel4 = value;
                OnPropertyChanged("ShowquickPayLabel4");
            }
        }
        bool showquickPayLabel5;
        public bool ShowquickPayLabel5
        {
            get { return showquickPayLabel5; }
            set
            {
                showquickPayLabel5 = value;
                OnPropertyChanged("ShowquickPayLabel5");
            }
        }

        bool showquickPayLabel6;
        public bool ShowquickPayLabel6
        {
            get { return showquickPayLabel6; }
            set
            {
                showquickPayLabel6 = value;
                OnPropertyChanged("ShowquickPayLabel6");
            }
        }
        bool showquickPayLabel7;
        public bool ShowquickPayLabel7
        {
            get { return showquickPayLabel7; }
            set
            {
                showquickPayLabel7 = value;
                OnPropertyChanged("ShowquickPayLabel7");
            }
        }
        bool showquickPayLabel8;
        public bool ShowquickPayLabel8
        {
            get { return showquickPayLabel8; }
            set
            {
                showquickPayLabel8 = value;
                OnPropertyChanged("ShowquickPayLabel8");
            }
        }
        bool showquickPayLabel9;
        public bool ShowquickPayLabel9
        {
            get { return showquickPayLabel9; }
            set
            {
                showquickPayLabel9 = value;
                OnPropertyChanged("ShowquickPayLabel9");
            }
        }
        bool showquickPayLabel10;
        public bool ShowquickPayLabel10
        {
            get { return showquickPayLabel10; }
            set
            {
                showquickPayLabel10 = value;
                OnPropertyChanged("ShowquickPayLabel10");
            }
        }


        /// <summary>
        /// Labels 1 to 9 are copied straight from the backend fields, while label 10 is always
        /// cleared to an empty string by LoadData.
        /// </summary>
        string quickPayLabel1;
        public string QuickPayLabel1
        {
            get { return quickPayLabel1; }
            set
            {
                quickPayLabel1 = value;
                OnPropertyChanged("QuickPayLabel1");
            }
        }
        string quickPayLabel2;
        public string QuickPayLabel2
        {
            get { return quickPayLabel2; }
            set
            {
                quickPayLabel2 = value;
                OnPropertyChanged("QuickPayLabel2");
            }
        }
        string quickPayLabel3;
        public string QuickPayLabel3
        {
            get { return quickPayLabel3; }
            set
            {
                quickPayLabel3 = value;
                OnPropertyChanged("QuickPayLabel3");
            }
        }
        string quickPayLabel4;
        public string QuickPayLabel4
        {
            get { return quickPayLabel4; }
            set
            {
                quickPayLabel4 = value;
                OnPropertyChanged("QuickPayLabel4");
            }
        }
        string quickPayLabel5;
        public string QuickPayLabel5
        {
            get { return quickPayLabel5; }
            set
            {
                quickPayLabel5 = value;
                OnPropertyChanged("QuickPayLabel5");
            }
        }

        string quickPayLabel6;
        public string QuickPayLabel6
        {
            get { return quickPayLabel6; }
            set
            {
                quickPayLabel6 = value;
                OnPropertyChanged("QuickPayLabel6");
            }
        }
        string quickPayLabel7;
        public string QuickPayLabel7
        {
            get { return quickPayLabel7; }
            set
            {
                quickPayLabel7 = value;
                OnPropertyChanged("QuickPayLabel7");
            }
        }
        string quickPayLabel8;
        public string QuickPayLabel8
        {
            get { return quickPayLabel8; }
            set
            {
                quickPayLabel8 = value;
                OnPropertyChanged("QuickPayLabel8");
            }
        }
        string quickPayLabel9;
        public string QuickPayLabel9
        {
            get { return quickPayLabel9; }
            set
            {
                quickPayLabel9 = value;
                OnPropertyChanged("QuickPayLabel9");
            }
        }
        string quickPayLabel10;
        public string QuickPayLabel10
        {
            get { return quickPayLabel10; }
            set
            {
                quickPayLabel10 = value;
                OnPropertyChanged("QuickPayLabel10");
            }
        }

        /// <summary>
        /// Values 1 to 9 hold the backend text, replaced by "$0" when the value is empty but its
        /// label is not; value 10 is always cleared to an empty string.
        /// </summary>
        string quickPayValue1;
        public string QuickPayValue1
        {
            get { return quickPayValue1; }
            set
            {
                quickPayValue1 = value;
                OnPropertyChanged("QuickPayValue1");
            }
        }
        string quickPayValue2;
        public string QuickPayValue2
        {
            get { return quickPayValue2; }
            set
            {
                quickPayValue2 = value;
                OnPropertyChanged("QuickPayValue2");
            }
        }
        string quickPayValue3;
        public string QuickPayValue3
        {
            get { return quickPayValue3; }
            set
            {
                quickPayValue3 = value;
                OnPropertyChanged("QuickPayValue3");
            }
        }
        string quickPayValue4;
        public string QuickPayValue4
        {
            get { return quickPayValue4; }
            set
            {
                quickPayValue4 = value;
                OnPropertyChanged("QuickPayValue4");
            }
        }
        string quickPayValue5;
        public string QuickPayValue5
        {
            get { return quickPayValue5; }
            set
            {
                quickPayValue5 = value;
                OnPropertyChanged("QuickPayValue5");
            }
        }

        string quickPayValue6;
        public string QuickPayValue6
        {
            get { return quickPayValue6; }
            set
            {
                quickPayValue6 = value;
                OnPropertyChanged("QuickPayValue6");
            }
        }

        string quickPayValue7;
        public string QuickPayValue7
        {
            get { return quickPayValue7; }
            set
            {
                quickPayValue7 = value;
                OnPropertyChanged("QuickPayValue7");
            }
        }
        string quickPayValue8;
        public string QuickPayValue8
        {
            get { return quickPayValue8; }
            set
            {
                quickPayValue8 = value;
                OnPropertyChanged("QuickPayValue8");
            }
        }
        string quickPayValue9;
        public string QuickPayValue9
        {
            get { return quickPayValue9; }
            set
            {
                quickPayValue9 = value;
                OnPropertyChanged("QuickPayValue9");
            }
        }
        string quickPayValue10;
        public string QuickPayValue10
        {
            get { return quickPayValue10; }
            set
            {
                quickPayValue10 = value;
                OnPropertyChanged("QuickPayValue10");
            }
        }

        /// <summary>
        /// The total label and value are updated only when the response carries a total section;
        /// otherwise they keep what they held before, which is null on the first load.
        /// </summary>
        string totalPaymentAmountLabel;
        public string TotalPaymentAmountLabel
        {
            get { return totalPaymentAmountLabel; }
            set
            {
                totalPaymentAmountLabel = value;
                OnPropertyChanged("TotalPaymentAmountLabel");
            }
        }
        string totalPaymentAmountValue;
        public string TotalPaymentAmountValue
        {
            get { return totalPaymentAmountValue; }
            set
            {
                totalPaymentAmountValue = value;
                OnPropertyChanged("TotalPaymentAmountValue");
            }
        }

        /// <summary>
        /// Colour bound to the swipe control; it starts as the platform accent colour and is
        /// switched only by MakeQuickPay.
        /// </summary>
        Color quickPayColor;
        public Color QuickPayColor
        {
            get => quickPayColor;
            set
            {
                quickPayColor = value;
                OnPropertyChanged("QuickPayColor");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initialze Constructor 
        /// </summary>
        public QuickPayViewModel(IPaymentServices paymentServices)
        {
            _paymentServices = paymentServices;
            // The initial colour before any swipe is the platform accent colour; GetQuickPayColor
            // is not consulted until MakeQuickPay runs.
            QuickPayColor = Xamarin.Forms.Color.Accent;
        }
        /// <summary>
        /// Maps a swipe state to a colour. Only the exact, case-sensitive string "UnSwiped" gives
        /// the first colour, and any other value, including null and the "Swiped" passed by
        /// MakeQuickPay, gives the second.
        /// </summary>
        Color GetQuickPayColor(string State)
        {
            if (State == "UnSwiped")
                return Xamarin.Forms.Color.FromHex("#F7901D");
            else
                return Xamarin.Forms.Color.FromHex("#ffb347");
        }
        #endregion
        #region Methods
        /// <summary>
        /// load the intial data
        /// </summary>
        /// <returns></returns>
        public async Task LoadData()
        {
            // The activity popup is pushed before any await so progress shows during the token,
            // loan-number and service calls. The path that returns early and the code after the
            // data block both pop the popup stack again.
            ShowHideSpinner(true, "Loading Quick Pay Data...");
            //Load Data into Fields
            token = await UserUtil.GetToken();
            // The loan number is read fresh from UserUtil on every load, not taken from the
            // LoanNumber field.
            string loanNumber = await UserUtil.GetLoanNumber();
            // A null result skips every field update and leaves the previous values on screen,
            // going straight to hiding the spinner.
            var quickPayData = await _paymentServices.GetQuickPay(loanNumber);
            // Inside this block QuickPayFields and QuickPayFieldsDisplayStatus are read without
            // null checks, so any response without an ErrorMessage must carry both.
            if (quickPayData != null)
            {
                // A non-empty ErrorMessage takes precedence over any fields in the response: an
                // alert is shown, popups are popped, and the method returns before any bound
                // property is touched.
                if (!string.IsNullOrEmpty(quickPayData.ErrorMessage))
                {
                    ErrorHandler.DisplayAlert(new ErrorObject("Quick Pay", quickPayData.ErrorMessage, "OK", "Cancel"));
                    await PopupNavigation.Instance.PopAsync(true);
                    ShowHideSpinner(false, "Loading Quick Pay Data...");
                    return;
                }

                // Each label is copied as it stands, and its value defaults to "$0" only when the
                // value is empty and the label is not. For example, label "Principal" with value
                // "" shows "$0", while an empty label with an empty value keeps the empty value,
                // so the row reads blank.
                QuickPayLabel1 = quickPayData.QuickPayFields.QuickPayLabel1;
                QuickPayValue1 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue1) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel1) ? "$0" : quickPayData.QuickPayFields.QuickPayValue1;
                QuickPayLabel2 = quickPayData.QuickPayFields.QuickPayLabel2;
                QuickPayValue2 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue2) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel2) ? "$0" : quickPayData.QuickPayFields.QuickPayValue2;
                QuickPayLabel3 = quickPayData.QuickPayFields.QuickPayLabel3;
                QuickPayValue3 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue3) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel3) ? "$0" : quickPayData.QuickPayFields.QuickPayValue3;
                QuickPayLabel4 = quickPayData.QuickPayFields.QuickPayLabel4;
                QuickPayValue4 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue4) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel4) ? "$0" : quickPayData.QuickPayFields.QuickPayValue4;
                QuickPayLabel5 = quickPayData.QuickPayFields.QuickPayLabel5;
                QuickPayValue5 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue5) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel5) ? "$0" : quickPayData.QuickPayFields.QuickPayValue5;
                QuickPayLabel6 = quickPayData.QuickPayFields.QuickPayLabel6;
                QuickPayValue6 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue6) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel6) ? "$0" : quickPayData.QuickPayFields.QuickPayValue6;
                QuickPayLabel7 = quickPayData.QuickPayFields.QuickPayLabel7;
                QuickPayValue7 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue7) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel7) ? "$0" : quickPayData.QuickPayFields.QuickPayValue7;
                QuickPayLabel8 = quickPayData.QuickPayFields.QuickPayLabel8;
                QuickPayValue8 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue8) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel8) ? "$0" : quickPayData.QuickPayFields.QuickPayValue8;
                QuickPayLabel9 = quickPayData.QuickPayFields.QuickPayLabel9;
                QuickPayValue9 = string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayValue9) && !string.IsNullOrEmpty(quickPayData.QuickPayFields.QuickPayLabel9) ? "$0" : quickPayData.QuickPayFields.QuickPayValue9;

                // Slot 10 is cleared rather than read from the backend fields. Because
                // string.Empty is not null, its visibility in the next block still follows the
                // backend display status.
                QuickPayLabel10 = string.Empty;
                QuickPayValue10 = string.Empty;

                //Capture Show Status from Backend into local variables.
                ShowquickPayLabel1 = (QuickPayLabel1 != null) ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel1 : false;
                // Like the check for row 1 above, each check tests the label property just
                // assigned. A null backend label forces its row hidden whatever the display status
                // says, while an empty but non-null label leaves the backend status in charge.
                ShowquickPayLabel2 = (QuickPayLabel2) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel2 : false;
                ShowquickPayLabel3 = (QuickPayLabel3) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel3 : false;
                ShowquickPayLabel4 = (QuickPayLabel4) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel4 : false;
                ShowquickPayLabel5 = (QuickPayLabel5) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel5 : false;
                ShowquickPayLabel6 = (QuickPayLabel6) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel6 : false;
                ShowquickPayLabel7 = (QuickPayLabel7) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel7 : false;
                ShowquickPayLabel8 = (QuickPayLabel8) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel8 : false;
                ShowquickPayLabel9 = (QuickPayLabel9) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel9 : false;
                ShowquickPayLabel10 = (QuickPayLabel10) != null ? quickPayData.QuickPayFieldsDisplayStatus.QuickPayLabel10 : false;

                //Set Row height based on Show Status
                RowHeight1 = ShowquickPayLabel1 ? 28 : 0;
                // Example: ShowquickPayLabel2 true gives RowHeight2 28 and false gives 0. Rows 1
                // to 10 all follow this rule, so visibility and height cannot disagree after a
                // load.
                RowHeight2 = ShowquickPayLabel2 ? 28 : 0;
                RowHeight3 = ShowquickPayLabel3 ? 28 : 0;
                RowHeight4 = ShowquickPayLabel4 ? 28 : 0;
                RowHeight5 = ShowquickPayLabel5 ? 28 : 0;
                RowHeight6 = ShowquickPayLabel6 ? 28 : 0;
                RowHeight7 = ShowquickPayLabel7 ? 28 : 0;
                RowHeight8 = ShowquickPayLabel8 ? 28 : 0;
                RowHeight9 = ShowquickPayLabel9 ? 28 : 0;
                RowHeight10 = ShowquickPayLabel10 ? 28 : 0;

                // The total section is optional in the response; when it is null, the total label
                // and value are left unchanged.
                if (quickPayData.TotalAmountToBeWithdrawn != null)
                {
                    TotalPaymentAmountLabel = quickPayData.TotalAmountToBeWithdrawn.TotalAmountToBeWithdrawnLabel;
                    TotalPaymentAmountValue = quickPayData.TotalAmountToBeWithdrawn.TotalAmountToBeWithdrawnValue;
                }
            }
            // Reached both after a successful load and when the service returned null, so the
            // spinner pushed at the start is popped in either case.
            ShowHideSpinner(false, "Loading Quick Pay Data...");
        }
        /// <summary>
        /// Make QuickPay
        /// </summary>
        /// <returns></returns>
        public async void MakeQuickPay()
        {
            // Runs as async void, so a caller gets control back at the first await and cannot
            // observe when the payment finishes or whether it threw. The spinner pushed here is
            // popped by the popup calls in each branch below.
            ShowHideSpinner(true, "Processing Quick Pay...");
            //Invoke QuickPay Method
            string LoanNumber = await UserUtil.GetLoanNumber();
            // Switches the control to the second colour before the request is sent, so the change
            // is visible while the payment is processed; no branch below sets the colour back.
            QuickPayColor = GetQuickPayColor("Swiped");
            _displayAlertMessage = new DisplayAlertMessage();

            // The local LoanNumber declared above shadows the class field of the same name, so the
            // submission and the log message both use the value just read from UserUtil.
            var quickPayResponse = await _paymentServices.MakeQuickPay(LoanNumber);
            // A null response goes to the last branch, which only closes popups and shows no
            // alert.
            if (quickPayResponse != null)
            {
                // OK marks success; any other response is split by whether it carries a Message.
                if (quickPayResponse.OK)
                {
                    var quickPayResult = new QuickPayResult();
                    try
                    {
                        // Result is parsed as JSON into QuickPayResult. A parse failure is caught
                        // and leaves the default instance, so the thank-you flow below still runs.
                        quickPayResult = JsonConvert.DeserializeObject<QuickPayResult>(quickPayResponse.Result);
                    }
                    catch (Exception)
                    {

                    }
                    //hide the ActivityIndicator
                    await PopupNavigation.Instance.PopAsync(true);

                    // After the spinner is popped, any popups still open are closed, so the
                    // thank-you popup pushed next ends up alone on the stack.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {

                        await PopupNavigation.Instance.PopAllAsync(true);
                    }

                    await App.Navigation.PushPopupAsync(new PopUpQPThankyou(null, null),true);

                    // Logged only on the OK path, after the thank-you popup has been pushed, with
                    // the loan number that was submitted.
                    var logMsg = "Quick Pay Made by Loan " + LoanNumber;
                    UserUtil.WriteLog("Mobile Payment - QP", LogLevel.Information, logMsg);
                }
                else
                {
                    // With a server message, the spinner is popped first and the alert is shown,
                    // then any remaining popups are closed. Without a message, every popup is
                    // closed first and a generic server-error alert from the string resources
                    // follows.
                    if (quickPayResponse.Message != null)
                    {
                        //hide the ActivityIndicator
                        await PopupNavigation.Instance.PopAsync(true);
                        // Message is converted with ToString, so a message that is not a string is
                        // shown in its string form.
                        ErrorHandler.DisplayAlert(new ErrorObject("Quick Pay", quickPayResponse.Message.ToString(), "OK", "Cancel"));

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {

                            await PopupNavigation.Instance.PopAllAsync(true);
                        }
                    }
                    else
                    {
                        // Clears the whole stack, spinner included, in one call before the
                        // fallback alert is shown.
                        await PopupNavigation.Instance.PopAllAsync(true);
                        ErrorHandler.DisplayAlert(new ErrorObject("Quick Pay", Resources.TALDARENStringResource.ServerError, "OK", "Cancel"));
                    }
                }
            }
            else
            {
                //hide the ActivityIndicator
                await PopupNavigation.Instance.PopAsync(true);
                ShowHideSpinner(false, "Processing Quick Pay...");
            }
        }
        /// <summary>
        /// Shows or hides the activity popup: true pushes a new PopUpActivity titled with TitleMsg,
        /// and false pops whatever popup is on top, so it closes the spinner only when nothing was
        /// pushed after it. Neither the push nor the pop is awaited, so the method returns before
        /// either finishes, and TitleMsg is ignored when hiding.
        /// </summary>
        private void ShowHideSpinner(bool ShowHide, string TitleMsg)
        {
            if (ShowHide)
            {
                PopUpActivity spinner = new PopUpActivity(TitleMsg);
                App.Navigation.PushPopupAsync(spinner,true);
            }
            else
            {
                // Hide spinner
                PopupNavigation.Instance.PopAsync(true);
            }
        }
        #endregion
    }
}
