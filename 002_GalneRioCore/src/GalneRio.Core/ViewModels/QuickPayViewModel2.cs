/*
 * Backs a quick-pay screen: LoadData turns a QuickPayDTO into bindable QuickPayItem rows and
 * records the original totals, toggling SwtQPToggled makes UpdateTotal recompute the shown totals
 * from those originals and each optional item's IsOn, and MakeQuickPay turns the toggles into a
 * request, calls the payment service and shows a thank-you or error popup. Spinners and result
 * popups share the Rg popup stack, so the order of pushes and pops matters. LoadData must finish
 * before totals are recomputed, because the original amounts and the list are only set there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalneRio.Core.Models;
using GalneRio.Core.Models.Payment;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using GalneRio.Utilities;
using GalneRio.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class QuickPayViewModel2 : BaseViewModel
    {
        string token = string.Empty;
        List<LoanDataLD> LoanDataLOCAL;
        LocalDataManager localDataManager;
        IPaymentServices _paymentServices;
        public INavigation Navigation { get; set; }
        private ObservableCollection<QuickPayItem> _listOfItems = new ObservableCollection<QuickPayItem>();
        /// <summary>
        /// Totals exactly as loaded; UpdateTotal always starts from these rather than from the
        /// displayed strings, so toggling an item off and on again returns to the same amount
        /// instead of subtracting twice.
        /// </summary>
        decimal _origTotalAmountToBeWithdrawn = 0.0M;
        decimal _origTotalPaymentAmount = 0.0M;

        DisplayAlertMessage _displayAlertMessage;

        /// <summary>
        /// One row of the quick-pay breakdown; only ValueText raises change notifications, so after
        /// binding only value changes reach the UI, not label or toggle changes made in code.
        /// </summary>
        public class QuickPayItem : BaseViewModel
        {
            string valueText;

            public string FieldName { get; set; }
            public string LabelText { get; set; }
            public string ValueText { get { return valueText; } set { valueText = value; OnPropertyChanged(nameof(ValueText)); } }
            public bool DoDisplay { get; set; }
            /// <summary>
            /// Items that are not optional are set to IsOn = true at load, so they are always
            /// counted as applied in MakeQuickPay and never subtracted in UpdateTotal.
            /// </summary>
            public bool IsOptional { get; set; }
            public bool IsOn { get; set; }
        }

        bool swtQPToggled;
        /// <summary>
        /// UpdateTotal reads each item's IsOn rather than this flag, so the setter acts only as a
        /// trigger to recompute totals whenever the switch binding writes to it.
        /// </summary>
        public bool SwtQPToggled
        {
            get
            {
                return swtQPToggled;
            }
            set
            {
                swtQPToggled = value;
                UpdateTotal();
                OnPropertyChanged(nameof(SwtQPToggled));
            }
        }


        ICommand swipeToPayCommand;
        public ICommand SwipeToPayCommand => swipeToPayCommand;

        ICommand quickPayInfoTapCommand;
        public ICommand QuickPayInfoTapCommand => quickPayInfoTapCommand;

        string totalAmountToBeWithdrawnValue;
        public string TotalAmountToBeWithdrawnValue
        {
            get
            {
                return totalAmountToBeWithdrawnValue;
            }
            set
            {
                totalAmountToBeWithdrawnValue = value;
                OnPropertyChanged(nameof(TotalAmountToBeWithdrawnValue));
            }
        }
        

        string totalAmountToBeWithdrawnLabel;
        public string TotalAmountToBeWithdrawnLabel
        {
            get { return totalAmountToBeWithdrawnLabel; }
            set
            {
                totalAmountToBeWithdrawnLabel = value;
                OnPropertyChanged(nameof(TotalAmountToBeWithdrawnLabel));
            }
        }

        bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; OnPropertyChanged(nameof(IsVisible)); }
        }

        /// <summary>
        /// Wires the info-tap command and starts visible; the service is kept for MakeQuickPay.
        /// </summary>
        public QuickPayViewModel2(IPaymentServices paymentServices)
        {
            _paymentServices = paymentServices;

            quickPayInfoTapCommand = new Command(() => { QuickPayInfo(); });
            IsVisible = true;
        }


        public async Task LoadData(QuickPayDTO quickPayDTO)
        {
            // This spinner popup is removed later by a ShowHideSpinner(false) or PopAsync on
            // whichever path LoadData takes.
            ShowHideSpinner(true, "Loading Quick Pay Data...");

            await UserUtil.GetLoanNumber();

            await Task.Delay(500);

            // A local list that hides the field; the field changes only when ListOfItems is
            // assigned on the main thread, so until then UpdateTotal still works on the previous
            // list.
            var _listOfItems = new ObservableCollection<QuickPayItem>();

            if (quickPayDTO != null)
            {
                if (quickPayDTO.QuickPayItems != null)
                {
                    foreach (var item in quickPayDTO.QuickPayItems)
                    {
                        // Optional items start at the server's DefaultToggle; e.g. an optional
                        // donation row with DefaultToggle false starts off, while a required row
                        // is forced on.
                        QuickPayItem _itemToBeAdded = new QuickPayItem() { FieldName = item.FieldName, LabelText = item.LabelText, ValueText = item.ValueText, IsOptional = item.IsOptional, IsOn = item.IsOptional ? item.DefaultToggle : true };
                        _listOfItems.Add(_itemToBeAdded);

                        if (item.FieldName != null && item.FieldName == "TOTALPAYMENTAMOUNT")
                        {
                            // Strips the currency symbol and group separators before parsing with
                            // the invariant culture, so "$1,234.56" becomes 1234.56M; a value in
                            // any other format makes Convert throw.
                            _origTotalPaymentAmount = Convert.ToDecimal(item.ValueText.Replace("$", "").Replace(",", ""), CultureInfo.InvariantCulture);
                        }
                    }
                }

                // Errors and bound-property updates run on the UI thread; LoadData returns before
                // this block has run.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!String.IsNullOrEmpty(quickPayDTO.ErrorMessage))
                    {
                        // On a server-side error the alert is shown, then two popups are popped:
                        // one here and one by ShowHideSpinner(false).
                        ErrorHandler.DisplayAlert(new ErrorObject("Quick Pay", quickPayDTO.ErrorMessage, "OK", "Cancel"));
                        await PopupNavigation.Instance.PopAsync(true);
                        this.ShowHideSpinner(false, "Loading Quick Pay Data...");
                    }
                    else
                    { 
                        if (quickPayDTO.TotalAmountToBeWithdrawn != null)
                        {
                            TotalAmountToBeWithdrawnLabel = quickPayDTO.TotalAmountToBeWithdrawn.TotalAmountToBeWithdrawnLabel;
                            TotalAmountToBeWithdrawnValue = quickPayDTO.TotalAmountToBeWithdrawn.TotalAmountToBeWithdrawnValue;

                            // Same parsing rule as the payment total; this becomes the base for
                            // the withdrawal total shown after toggles.
                            _origTotalAmountToBeWithdrawn = Convert.ToDecimal(quickPayDTO.TotalAmountToBeWithdrawn.TotalAmountToBeWithdrawnValue.Replace("$", "").Replace(",", ""), CultureInfo.InvariantCulture);
                        }

                        ListOfItems = _listOfItems;
                        ShowHideSpinner(false, "Loading Quick Pay Data...");
                        // Tells listeners that the data is in place, after the list is assigned
                        // and the spinner is hidden.
                        MessagingCenter.Send<string>("PQuickPay2", "DoneLoadingData");

                        IsVisible = true;
                    }
                });
                
			}
            else
            {
                // A null DTO only hides the spinner, leaving the list and totals unchanged.
                ShowHideSpinner(false, "Loading Quick Pay Data...");
            }
        }





        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions; the outcome is shown
        /// only through popups and alerts.
        /// </summary>
        public async void MakeQuickPay(ObservableCollection<QuickPayItem> quickPayData)
        {
            this.ShowHideSpinner(true, "Processing Quick Pay...");

            var ccfItem = quickPayData.FirstOrDefault(item => item.LabelText == "CCF Donation");
            // A missing row counts as applied: with no "CCF Donation" row, DoNotApplyCCF is sent
            // as false.
            bool doApplyCCF = ccfItem == null || ccfItem.IsOn;

            // Unlike UpdateTotal, rows here are matched by label text, taking the first label that
            // contains "Principal" (or "Escrow" below); a null LabelText would throw.
            var addlPrincipalItem = quickPayData.FirstOrDefault(item => item.LabelText.Contains("Principal"));
            bool doApplyAddlPrincipal = addlPrincipalItem == null || addlPrincipalItem.IsOn;

            var addlEscrowItem = quickPayData.FirstOrDefault(item => item.LabelText.Contains("Escrow"));
            bool doApplyAddlEscrow = addlEscrowItem == null || addlEscrowItem.IsOn;

            var LoanNumber = await UserUtil.GetLoanNumber();

            _displayAlertMessage = new DisplayAlertMessage();

            var makeQuickPayRequest = new MakeQuickPayRequest()
            {
                LoanNumber = LoanNumber,
                DoNotApplyCCF = !doApplyCCF,
                DoNotApplyAdditionalPrincipal = !doApplyAddlPrincipal,
                DoNotApplyAdditionalEscrow = !doApplyAddlEscrow
            };

            // The request carries only the loan number and the three opt-out flags.
            var quickPayResponse = await _paymentServices.MakeQuickPay2(makeQuickPayRequest);

            if (quickPayResponse != null)
            {
                if (quickPayResponse.OK)
                {
                    // Starts as an empty Result so that a deserialization exception still leaves a
                    // non-null object for the thank-you popup; JSON "null" yields null, which the
                    // log step checks.
                    var res = new Result();
                    try
                    {
                        res = JsonConvert.DeserializeObject<Result>(quickPayResponse.Result);
                    }
                    catch (Exception ex)
                    {
                        UserUtil.WriteLog($"QuickPayPayment - Error deserializing quickPayResponse;", Enumerator.LogLevel.Error, $"Error message: {ex.Message}");
                    }

                    localDataManager = new LocalDataManager();
                    // Whether offer details exist for this loan decides which thank-you popup is
                    // shown.
                    var loanOfferDetailLOCAL = await localDataManager.GetAllLoanOfferDetails(LoanNumber);


                    Device.BeginInvokeOnMainThread(async () => {
                        // The first pop removes the processing spinner; anything still stacked is
                        // then cleared so the thank-you popup appears alone.
                        await PopupNavigation.Instance.PopAsync(true);

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {                            
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }

                        if (loanOfferDetailLOCAL != null)
                        {
                            var pupQPThankyou = new PopUpQPThankyou(res, loanOfferDetailLOCAL);
                            await App.Navigation.PushPopupAsync(pupQPThankyou, true);
                        }
                        else
                        {
                            var pupQPThankyou = new PopUpQPThankyouNoOffer(res, loanOfferDetailLOCAL);
                            await App.Navigation.PushPopupAsync(pupQPThankyou, true);
                        }
                    });

                    var strLogMessage = $"Quick Pay Made by Loan {LoanNumber}; ";
                    if (res != null)
                    {
                        // Unescapes the raw JSON so the log holds readable text rather than
                        // escaped quotes.
                        var unescapedResult = System.Text.RegularExpressions.Regex.Unescape(quickPayResponse.Result);
                        strLogMessage = $"Quick Pay Made by Loan {LoanNumber}; ConfirmationNumber: {res.ConfirmationNumber}; UserId: {res.UserId}; TotalAmountWithdrawn: {res.PaymentTotal}; OneTimePaymentId: {res.OneTimePaymentId} ConvenienceFee: {res.ConvenienceFeeAmount}; LateCharge: {res.LateChargeAmount}; OtherFees: {res.OtherFees}; CCFEligible: {res.Ccfeligible}; CCFDonation: {res.PaymentDonation}; AdditionalPrincipal: {res.PaymentAdditionalPrincipal};  AdditionalEscrow: {res.PaymentAdditionalEscrow};  quickPayResponse.Result: {unescapedResult}";
                    }
                    UserUtil.WriteLog($"QuickPayPayment; Mobile Payment - QP", Enumerator.LogLevel.Information, $"{strLogMessage}");
                }
                else
                {
                    // With a server message the spinner is popped and the message shown; returning
                    // here skips nothing else, since this is the last step of the method.
                    if (quickPayResponse.Message != null)
                    {
                        Device.BeginInvokeOnMainThread(async () => {
                            await PopupNavigation.Instance.PopAsync(true);

                            ErrorHandler.DisplayAlert(new ErrorObject("Quick Pay", quickPayResponse.Message.ToString(), "OK", "Cancel"));

                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await PopupNavigation.Instance.PopAllAsync(true);
                            }
                        });
                        return;
                    }
                    else
                    {
                        // With no message all popups are closed and a generic server-error alert
                        // is shown; the alert call runs straight away, while the pop is queued for
                        // the UI thread.
                        Device.BeginInvokeOnMainThread(async () => await PopupNavigation.Instance.PopAllAsync(true));
                        ErrorHandler.DisplayAlert(new ErrorObject("Quick Pay", Resources.TALDARENStringResource.ServerError, "OK", "Cancel"));
                    }
                }
            }
            else
			{
                // A null response queues two pops: this one and the one in ShowHideSpinner(false),
                // together removing the spinner and the popup under it.
                Device.BeginInvokeOnMainThread(async () => {
                    await PopupNavigation.Instance.PopAsync(true);
                });
                this.ShowHideSpinner(false, "Processing Quick Pay...");
            }
        }



        /// <summary>
        /// Push and pop are not awaited; because both go through BeginInvokeOnMainThread they run
        /// in call order, and hiding always pops whatever popup is on top.
        /// </summary>
        void ShowHideSpinner(Boolean ShowHide, string TitleMsg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ShowHide)
                {
                    var pupActivity = new PopUpActivity(TitleMsg);
                    App.Navigation.PushPopupAsync(pupActivity, true);
                }
                else
                    PopupNavigation.Instance.PopAsync(true);
            });
        }

        /// <summary>
        /// Pushes the quick-pay help popup without awaiting it; bound to QuickPayInfoTapCommand.
        /// </summary>
        void QuickPayInfo()
        {
            var quickPayHelpPopup = new PopUpQuickPayHelp(false);
            App.Navigation.PushPopupAsync(quickPayHelpPopup, true);
        }

		public ObservableCollection<QuickPayItem> ListOfItems
        {
            get { return _listOfItems; }
            set { _listOfItems = value; OnPropertyChanged(nameof(ListOfItems)); }
        }        

        /// <summary>
        /// Example: originals withdrawal $500.00 and payment $480.00, CCF $5.00 off, principal
        /// $100.00 on, escrow $20.00 off; withdrawal = 500 - 5 - 20 = 475, payment = 480 - 20 =
        /// 460, since the donation is left out of the payment total.
        /// </summary>
        private void UpdateTotal()
        {
            var ccfItem = _listOfItems.FirstOrDefault(item => item.FieldName == "CCFDONATION");
            decimal ccfItemValue = ccfItem == null ? 0.00M : Convert.ToDecimal(ccfItem.ValueText.Replace("$", "").Replace(",", ""), CultureInfo.InvariantCulture);
            var newCcfItemValue = ccfItem == null ? 0.00M : ccfItem.IsOn ? 0.00M : ccfItemValue * (-1);

            var addlPrincipalItem = _listOfItems.FirstOrDefault(item => item.FieldName == "ADDITIONALPRINCIPAL");
            decimal addlPrincipalItemValue = addlPrincipalItem == null ? 0.00M : Convert.ToDecimal(addlPrincipalItem.ValueText.Replace("$", "").Replace(",", ""), CultureInfo.InvariantCulture);
            var newAddlPrincipalItemValue = addlPrincipalItem == null ? 0.00M : addlPrincipalItem.IsOn ? 0.00M : addlPrincipalItemValue * (-1);

            var addlEscrowItem = _listOfItems.FirstOrDefault(item => item.FieldName == "ADDITIONALESCROW");
            decimal addlEscrowItemValue = addlEscrowItem == null ? 0.00M : Convert.ToDecimal(addlEscrowItem.ValueText.Replace("$", "").Replace(",", ""), CultureInfo.InvariantCulture);
            var newAddlEscrowItemValue = addlEscrowItem == null ? 0.00M : addlEscrowItem.IsOn ? 0.00M : addlEscrowItemValue * (-1);

            // IndexOf(null) gives -1 when there is no TOTALPAYMENTAMOUNT row, which the check
            // below uses to skip updating it.
            var totalPaymentAmountIndex = _listOfItems.IndexOf(_listOfItems.Where(item => item.FieldName == "TOTALPAYMENTAMOUNT").FirstOrDefault());

            decimal newTotalAmountToBeWithdrawn = this._origTotalAmountToBeWithdrawn + newCcfItemValue + newAddlPrincipalItemValue + newAddlEscrowItemValue;
            decimal newTotalPaymentAmount = this._origTotalPaymentAmount + newAddlPrincipalItemValue + newAddlEscrowItemValue;

            Device.BeginInvokeOnMainThread(() =>
            {
                if (totalPaymentAmountIndex >= 0)
                {
                    // "{0:C}" formats with the current culture, while loading parsed with the
                    // invariant culture after removing "$" and ",".
                    ListOfItems[totalPaymentAmountIndex].ValueText = String.Format("{0:C}", newTotalPaymentAmount);
                }
                TotalAmountToBeWithdrawnValue = String.Format("{0:C}", newTotalAmountToBeWithdrawn);
            });
        }

    }
}
