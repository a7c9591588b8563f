/*
 * Turns a stored loan offer record into display-ready text and visibility flags for a
 * Xamarin.Forms campaign screen, and sends the user's interested or not-interested answer for it.
 * PopulateData is the entry point: it copies ids, name and disclaimer from the record,
 * deserializes the record's JSON blob into LnOfferDetailLD, and calls SetHeaderText to pick header
 * wording from the template id. It then formats three numbered offer slots, a current-versus-new
 * summary and cash-out amounts. Every property setter raises PropertyChanged, so each assignment
 * refreshes bound views. The constructor wires commands that flip detail-panel flags, toggle the
 * ad and terms, or call InterestedInAd, which shows a message, posts the answer through
 * LoanServices and writes a log entry. PopulateData should run before the interest commands, since
 * the response carries the LoanTypeId it sets.
 */
using GalneRio.LocalData;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using GalneRio.Core.Models;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Utilities;
using GalneRio.Core.Resources;

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// Holds only strings, flags and ints for binding. Numbers are formatted once in PopulateData
    /// rather than when they are read, so a later change to a source value does not reach the text
    /// until PopulateData runs again.
    /// </summary>
    public class CampaignViewModel : INotifyPropertyChanged
    {
        #region MY INCENTIVE/REWARD 1

        /// <summary>
        /// Offer slot 1 of three parallel slots. PopulateData fills all three from the same term
        /// and rate, but takes amount, APR, payment and savings from each slot's own suffixed
        /// source fields.
        /// </summary>
        private string potentialTerm1;
        public string PotentialTerm1
        {
            get { return potentialTerm1; }
            // Like every setter in this class, this raises PropertyChanged even when the value is
            // unchanged, so assigning the same text still refreshes bindings.
            set
            {
                potentialTerm1 = value;
                OnPropertyChanged("PotentialTerm1");
            }
        }

        /// <summary>
        /// Formatted with a literal dollar sign and n2, falling back to "$0.00" rather than empty
        /// when the source amount is missing.
        /// </summary>
        private string potentialLoanAmt1;
        public string PotentialLoanAmt1
        {
            get { return potentialLoanAmt1; }
            set
            {
                potentialLoanAmt1 = value;
                OnPropertyChanged("PotentialLoanAmt1");
            }
        }

        /// <summary>
        /// Combined rate and APR text such as "3.25 % (3.41 %)"; empty when no new rate exists.
        /// </summary>
        private string potentialNewRate1;
        public string PotentialNewRate1
        {
            get { return potentialNewRate1; }
            set
            {
                potentialNewRate1 = value;
                OnPropertyChanged("PotentialNewRate1");
            }
        }

        /// <summary>
        /// Currency text of NewPandI1; empty when that value is absent.
        /// </summary>
        private string potentialMonthlyRate1;
        public string PotentialMonthlyRate1
        {
            get { return potentialMonthlyRate1; }
            set
            {
                potentialMonthlyRate1 = value;
                OnPropertyChanged("PotentialMonthlyRate1");
            }
        }

        /// <summary>
        /// Currency text of MonthlySavings1; empty when that value is absent.
        /// </summary>
        private string diffFromCurrentMonth1;
        public string DiffFromCurrentMonth1
        {
            get { return diffFromCurrentMonth1; }
            set
            {
                diffFromCurrentMonth1 = value;
                OnPropertyChanged("DiffFromCurrentMonth1");
            }
        }
        #endregion

        #region MY INCENTIVE/REWARD 2

        /// <summary>
        /// Slot 2 mirrors slot 1 field for field; PopulateData reads the suffix-2 source values
        /// into it.
        /// </summary>
        private string potentialTerm2;
        public string PotentialTerm2
        {
            get { return potentialTerm2; }
            set
            {
                potentialTerm2 = value;
                OnPropertyChanged("PotentialTerm2");
            }
        }

        private string potentialLoanAmt2;
        public string PotentialLoanAmt2
        {
            get { return potentialLoanAmt2; }
            set
            {
                potentialLoanAmt2 = value;
                OnPropertyChanged("PotentialLoanAmt2");
            }
        }

        private string potentialNewRate2;
        public string PotentialNewRate2
        {
            get { return potentialNewRate2; }
            set
            {
                potentialNewRate2 = value;
                OnPropertyChanged("PotentialNewRate2");
            }
        }

        private string potentialMonthlyRate2;
        public string PotentialMonthlyRate2
        {
            get { return potentialMonthlyRate2; }
            set
            {
                potentialMonthlyRate2 = value;
                OnPropertyChanged("PotentialMonthlyRate2");
            }
        }

        private string diffFromCurrentMonth2;
        public string DiffFromCurrentMonth2
        {
            get { return diffFromCurrentMonth2; }
            set
            {
                diffFromCurrentMonth2 = value;
                OnPropertyChanged("DiffFromCurrentMonth2");
            }
        }
        #endregion

        #region MY INCENTIVE/REWARD 3

        /// <summary>
        /// Slot 3 is filled like slot 1, from the suffix-3 source values.
        /// </summary>
        private string potentialTerm3;
        public string PotentialTerm3
        {
            get { return potentialTerm3; }
            set
            {
                potentialTerm3 = value;
                OnPropertyChanged("PotentialTerm3");
            }
        }

        private string potentialLoanAmt3;
        public string PotentialLoanAmt3
        {
            get { return potentialLoanAmt3; }
            set
            {
                potentialLoanAmt3 = value;
                OnPropertyChanged("PotentialLoanAmt3");
            }
        }

        private string potentialNewRate3;
        public string PotentialNewRate3
        {
            get { return potentialNewRate3; }
            set
            {
                potentialNewRate3 = value;
                OnPropertyChanged("PotentialNewRate3");
            }
        }

        private string potentialMonthlyRate3;
        public string PotentialMonthlyRate3
        {
            get { return potentialMonthlyRate3; }
            set
            {
                potentialMonthlyRate3 = value;
                OnPropertyChanged("PotentialMonthlyRate3");
            }
        }

        private string diffFromCurrentMonth3;
        public string DiffFromCurrentMonth3
        {
            get { return diffFromCurrentMonth3; }
            set
            {
                diffFromCurrentMonth3 = value;
                OnPropertyChanged("DiffFromCurrentMonth3");
            }
        }

        /// <summary>
        /// From here to CashoutHeader the fields describe a single current-versus-new summary
        /// rather than a numbered slot. Each is set only when PopulateData has deserialized offer
        /// data.
        /// </summary>
        private string currentMonthlyPayment;
        public string CurrentMonthlyPayment
        {
            get { return currentMonthlyPayment; }
            set
            {
                currentMonthlyPayment = value;
                OnPropertyChanged("CurrentMonthlyPayment");
            }
        }

        private string principalLoanAmount;
        public string PrincipalLoanAmount
        {
            get { return principalLoanAmount; }
            set
            {
                principalLoanAmount = value;
                OnPropertyChanged("PrincipalLoanAmount");
            }
        }

        /// <summary>
        /// Raw ToString of OriginalTerm, with no units appended.
        /// </summary>
        private string loanTerm;
        public string LoanTerm
        {
            get { return loanTerm; }
            set
            {
                loanTerm = value;
                OnPropertyChanged("LoanTerm");
            }
        }

        private string potentialMonthlyPayment;
        public string PotentialMonthlyPayment
        {
            get { return potentialMonthlyPayment; }
            set
            {
                potentialMonthlyPayment = value;
                OnPropertyChanged("PotentialMonthlyPayment");
            }
        }

        private string potentialLoanAmount;
        public string PotentialLoanAmount
        {
            get { return potentialLoanAmount; }
            set
            {
                potentialLoanAmount = value;
                OnPropertyChanged("PotentialLoanAmount");
            }
        }

        private string newLoanTerm;
        public string NewLoanTerm
        {
            get { return newLoanTerm; }
            set
            {
                newLoanTerm = value;
                OnPropertyChanged("NewLoanTerm");
            }
        }

        private string potentialNewRate;
        public string PotentialNewRate
        {
            get { return potentialNewRate; }
            set
            {
                potentialNewRate = value;
                OnPropertyChanged("PotentialNewRate");
            }
        }

        private string potentialMonthlySavings;
        public string PotentialMonthlySavings
        {
            get { return potentialMonthlySavings; }
            set
            {
                potentialMonthlySavings = value;
                OnPropertyChanged("PotentialMonthlySavings");
            }
        }

        /// <summary>
        /// Unformatted ToString of Day30SpreadAdditionalSavings, so it is empty when that value is
        /// null. Read it together with ShowAdditionalSavings.
        /// </summary>
        private string additionalSavings;
        public string AdditionalSavings
        {
            get { return additionalSavings; }
            set
            {
                additionalSavings = value;
                OnPropertyChanged("AdditionalSavings");
            }
        }

        /// <summary>
        /// True exactly when Day30SpreadAdditionalSavings has a value, which lets the view hide the
        /// otherwise empty AdditionalSavings text.
        /// </summary>
        private bool showAdditionalSavings;
        public bool ShowAdditionalSavings
        {
            get { return showAdditionalSavings; }
            set
            {
                showAdditionalSavings = value;
                OnPropertyChanged("ShowAdditionalSavings");
            }
        }

        /// <summary>
        /// Rate text with a trailing " %". ShowBuyDownRate is true only when this text is
        /// non-empty.
        /// </summary>
        private string buyDownRate;
        public string BuyDownRate
        {
            get { return buyDownRate; }
            set
            {
                buyDownRate = value;
                OnPropertyChanged("BuyDownRate");
            }
        }

        private bool showBuyDownRate;
        public bool ShowBuyDownRate
        {
            get { return showBuyDownRate; }
            set
            {
                showBuyDownRate = value;
                OnPropertyChanged("ShowBuyDownRate");
            }
        }

        private string potentialInitialNewPayment;
        public string PotentialInitialNewPayment
        {
            get { return potentialInitialNewPayment; }
            set
            {
                potentialInitialNewPayment = value;
                OnPropertyChanged("PotentialInitialNewPayment");
            }
        }

        private string potentialNewLoanAmount;
        public string PotentialNewLoanAmount
        {
            get { return potentialNewLoanAmount; }
            set
            {
                potentialNewLoanAmount = value;
                OnPropertyChanged("PotentialNewLoanAmount");
            }
        }
        private string potentialInitialNewRateWeOffer;
        public string PotentialInitialNewRateWeOffer
        {
            get { return potentialInitialNewRateWeOffer; }
            set
            {
                potentialInitialNewRateWeOffer = value;
                OnPropertyChanged("PotentialInitialNewRateWeOffer");
            }
        }
        private string potentialInitialNewApr;
        public string PotentialInitialNewApr
        {
            get { return potentialInitialNewApr; }
            set
            {
                potentialInitialNewApr = value;
                OnPropertyChanged("PotentialInitialNewApr");
            }
        }

        private string potentialMonthlyChange;
        public string PotentialMonthlyChange
        {
            get { return potentialMonthlyChange; }
            set
            {
                potentialMonthlyChange = value;
                OnPropertyChanged("PotentialMonthlyChange");
            }
        }

        /// <summary>
        /// PopulateData sets this to a fixed string containing inline &lt;sup&gt; markup, whatever
        /// data was loaded.
        /// </summary>
        private string cashoutHeader;
        public string CashoutHeader
        {
            get { return cashoutHeader; }
            set
            {
                cashoutHeader = value;
                OnPropertyChanged("CashoutHeader");
            }
        }
        #endregion

        /// <summary>
        /// The raw stored offer record. PopulateData reads its argument directly and does not
        /// assign this property.
        /// </summary>
        private LoanOfferDetailLD loanOfferDetailLD;
        public LoanOfferDetailLD LoanOfferDetailLD
        {
            get { return loanOfferDetailLD; }
            set
            {
                loanOfferDetailLD = value;
                OnPropertyChanged("LoanOfferDetailLD");
            }
        }

        /// <summary>
        /// Set by PopulateData, or 0 when no record is given. SetHeaderText uses it to choose the
        /// header wording.
        /// </summary>
        private int marketingLoanTemplateTypeId;
        public int MarketingLoanTemplateTypeId
        {
            get { return marketingLoanTemplateTypeId; }
            set
            {
                marketingLoanTemplateTypeId = value;
                OnPropertyChanged("MarketingLoanTemplateTypeId");
            }
        }

        /// <summary>
        /// Loan type id from the stored record, or 0 when absent. InterestedInAd sends this value
        /// as MarketingLoanTypeId.
        /// </summary>
        private int loanTypeId;
        public int LoanTypeId
        {
            get { return loanTypeId; }
            set
            {
                loanTypeId = value;
                OnPropertyChanged("LoanTypeId");
            }
        }

        /// <summary>
        /// ShowHideAdDetails keeps ShowAd and HideAd opposite; the constructor starts them as false
        /// and true.
        /// </summary>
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

        /// <summary>
        /// Toggled by the terms-and-conditions command; starts false.
        /// </summary>
        private bool showTerms;
        public bool ShowTerms
        {
            get { return showTerms; }
            set
            {
                showTerms = value;
                OnPropertyChanged("ShowTerms");
            }
        }

        /// <summary>
        /// Offer1 to Offer3 flags each flip through their own command, so several detail panels can
        /// be open at once.
        /// </summary>
        private bool offer1DetailsVisible;
        public bool Offer1DetailsVisible
        {
            get { return offer1DetailsVisible; }
            set
            {
                offer1DetailsVisible = value;
                OnPropertyChanged("Offer1DetailsVisible");
            }
        }

        private bool offer2DetailsVisible;
        public bool Offer2DetailsVisible
        {
            get { return offer2DetailsVisible; }
            set
            {
                offer2DetailsVisible = value;
                OnPropertyChanged("Offer2DetailsVisible");
            }
        }

        private bool offer3DetailsVisible;
        public bool Offer3DetailsVisible
        {
            get { return offer3DetailsVisible; }
            set
            {
                offer3DetailsVisible = value;
                OnPropertyChanged("Offer3DetailsVisible");
            }
        }

        /// <summary>
        /// Four separate toggles, one per Ln detail command. Repopulating the data does not reset
        /// them.
        /// </summary>
        private bool lnOffer1DetailsVisible;
        public bool LnOffer1DetailsVisible
        {
            get { return lnOffer1DetailsVisible; }
            set
            {
                lnOffer1DetailsVisible = value;
                OnPropertyChanged("LnOffer1DetailsVisible");
            }
        }

        private bool lnOffer2DetailsVisible;
        public bool LnOffer2DetailsVisible
        {
            get { return lnOffer2DetailsVisible; }
            set
            {
                lnOffer2DetailsVisible = value;
                OnPropertyChanged("LnOffer2DetailsVisible");
            }
        }

        private bool lnOffer3DetailsVisible;
        public bool LnOffer3DetailsVisible
        {
            get { return lnOffer3DetailsVisible; }
            set
            {
                lnOffer3DetailsVisible = value;
                OnPropertyChanged("LnOffer3DetailsVisible");
            }
        }

        private bool lnOffer4DetailsVisible;
        public bool LnOffer4DetailsVisible
        {
            get { return lnOffer4DetailsVisible; }
            set
            {
                lnOffer4DetailsVisible = value;
                OnPropertyChanged("LnOffer4DetailsVisible");
            }
        }


        /// <summary>
        /// Mirror of ShowAd; ShowHideAdDetails derives it after flipping ShowAd.
        /// </summary>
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
        /// <summary>
        /// Raises the event only when a subscriber is attached. Derived classes can override it to
        /// observe every property change.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Deserialized from the record's JSON blob in PopulateData. That method writes the backing
        /// field directly, so this property's own change notification is not raised there; the
        /// formatted properties it feeds do raise theirs.
        /// </summary>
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

        private int stkOfferDetailsHeight;
        public int StkOfferDetailsHeight
        {
            get { return stkOfferDetailsHeight; }
            set
            {
                stkOfferDetailsHeight = value;
                OnPropertyChanged("StkOfferDetailsHeight");
            }
        }

        private int stkCampaignHeightRequest;
        public int StkCampaignHeightRequest
        {
            get { return stkCampaignHeightRequest; }
            set
            {
                stkCampaignHeightRequest = value;
                OnPropertyChanged("StkCampaignHeightRequest");
            }
        }

        /// <summary>
        /// Disclaimer text copied from the record's LoanTypeDisclaimer; ShowTerms controls whether
        /// it is shown.
        /// </summary>
        private string tandC;
        public string TandC
        {
            get { return tandC; }
            set
            {
                tandC = value;
                OnPropertyChanged("TandC");
            }
        }

        /// <summary>
        /// SetHeaderText rewrites both header lines together; the second becomes empty for
        /// templates without a subline.
        /// </summary>
        private string advertisementHeader;
        public string AdvertisementHeader
        {
            get { return advertisementHeader; }
            set
            {
                advertisementHeader = value;
                OnPropertyChanged("AdvertisementHeader");
            }
        }

        private string advertisementHeader2;
        public string AdvertisementHeader2
        {
            get { return advertisementHeader2; }
            set
            {
                advertisementHeader2 = value;
                OnPropertyChanged("AdvertisementHeader2");
            }
        }

        #region CashOut Amount
        /// <summary>
        /// Cash-out amounts use the same literal-dollar n2 format as the slot loan amounts. They
        /// read "$0.00" when there is no offer data or no value.
        /// </summary>
        private string cashOutAmount1;
        public string CashOutAmount1
        {
            get { return cashOutAmount1; }
            set
            {
                cashOutAmount1 = value;
                OnPropertyChanged("CashOutAmount1");
            }
        }

        private string cashOutAmount2;
        public string CashOutAmount2
        {
            get { return cashOutAmount2; }
            set
            {
                cashOutAmount2 = value;
                OnPropertyChanged("CashOutAmount2");
            }
        }

        private string cashOutAmount3;
        public string CashOutAmount3
        {
            get { return cashOutAmount3; }
            set
            {
                cashOutAmount3 = value;
                OnPropertyChanged("CashOutAmount3");
            }
        }
        #endregion

        /// <summary>
        /// After PopulateData this holds the greeting form, e.g. "Ann" becomes "Dear Ann,", or
        /// empty when no name was stored.
        /// </summary>
        private string borrowerFirstName;
        public string BorrowerFirstName
        {
            get { return borrowerFirstName; }
            set
            {
                borrowerFirstName = value;
                OnPropertyChanged("BorrowerFirstName");
            }
        }

        /// <summary>
        /// Commands are created once in the constructor and have private setters, so bindings can
        /// attach to them before any data is loaded.
        /// </summary>
        public ICommand CommandShowAdDetailsTapCommand { get; private set; }
        public ICommand CommandShowOffer1DetailsVisible { get; private set; }
        public ICommand CommandShowOffer2DetailsVisible { get; private set; }
        public ICommand CommandShowOffer3DetailsVisible { get; private set; }
        public ICommand CommandShowLnOffer1DetailsVisible { get; private set; }
        public ICommand CommandShowLnOffer2DetailsVisible { get; private set; }
        public ICommand CommandShowLnOffer3DetailsVisible { get; private set; }
        public ICommand CommandShowLnOffer4DetailsVisible { get; private set; }

        /// <summary>
        /// These two take an int command parameter, which becomes the template id sent with the
        /// response. The tapped control must supply it as an int.
        /// </summary>
        public ICommand CommandbtnInterestTapCommand { get; private set; }
        public ICommand CommandbtnNotInterestTapCommand { get; private set; }
        public ICommand TermsandConditionsTapCommand { get; private set; }

        /// <summary>
        /// Wires each command to its handler and sets the starting visibility: ad details closed,
        /// ad summary shown, terms hidden. Data properties stay null until PopulateData runs.
        /// </summary>
        public CampaignViewModel()
        {
            // The ad tap passes an empty message to ShowHideAdDetails, which forwards it to
            // MessagingCenter subscribers.
            CommandShowAdDetailsTapCommand = new Xamarin.Forms.Command(() => ShowHideAdDetails(string.Empty));
            CommandShowOffer1DetailsVisible = new Xamarin.Forms.Command(() => ShowOffer1Details());
            CommandShowOffer2DetailsVisible = new Xamarin.Forms.Command(() => ShowOffer2Details());
            CommandShowOffer3DetailsVisible = new Xamarin.Forms.Command(() => ShowOffer3Details());
            CommandShowLnOffer1DetailsVisible = new Xamarin.Forms.Command(() => ShowLnOffer1Details());
            CommandShowLnOffer2DetailsVisible = new Xamarin.Forms.Command(() => ShowLnOffer2Details());
            CommandShowLnOffer3DetailsVisible = new Xamarin.Forms.Command(() => ShowLnOffer3Details());
            CommandShowLnOffer4DetailsVisible = new Xamarin.Forms.Command(() => ShowLnOffer4Details());
            TermsandConditionsTapCommand = new Xamarin.Forms.Command(() => ShowTandC());

            // The lambda parameter shadows the MarketingLoanTemplateTypeId property, so the id
            // comes from the command parameter. LoanTypeId is read from the property when the
            // command executes, not when it is created.
            CommandbtnInterestTapCommand = new Xamarin.Forms.Command<int>((int MarketingLoanTemplateTypeId) => InterestedInAd(MarketingLoanTemplateTypeId, true, LoanTypeId));
            CommandbtnNotInterestTapCommand = new Xamarin.Forms.Command<int>((int MarketingLoanTemplateTypeId) => InterestedInAd(MarketingLoanTemplateTypeId, false, LoanTypeId));

            ShowAd = false;
            HideAd = true;
            ShowTerms = false;
        }

        /// <summary>
        /// Each Show…Details method only flips its own flag, so a second call restores the original
        /// state.
        /// </summary>
        private void ShowOffer1Details()
        {
            Offer1DetailsVisible = !Offer1DetailsVisible;
        }

        private void ShowOffer2Details()
        {
            Offer2DetailsVisible = !Offer2DetailsVisible;
        }

        private void ShowOffer3Details()
        {
            Offer3DetailsVisible = !Offer3DetailsVisible;
        }

        private void ShowLnOffer1Details()
        {
            LnOffer1DetailsVisible = !LnOffer1DetailsVisible;
        }

        private void ShowLnOffer2Details()
        {
            LnOffer2DetailsVisible = !LnOffer2DetailsVisible;
        }

        private void ShowLnOffer3Details()
        {
            LnOffer3DetailsVisible = !LnOffer3DetailsVisible;
        }

        private void ShowLnOffer4Details()
        {
            LnOffer4DetailsVisible = !LnOffer4DetailsVisible;
        }

        /// <summary>
        /// Flips whether the TandC text is visible.
        /// </summary>
        private void ShowTandC()
        {
            ShowTerms = !ShowTerms;
        }

        /// <summary>
        /// Populate the local data
        /// </summary>
        /// <param name="LoanOfferDetailLocalData"></param>
        public void PopulateData(LoanOfferDetailLD LoanOfferDetailLocalData)
        {
            // The null-conditional reads let a null record zero the ids and null the name and
            // disclaimer instead of throwing. The template id must be set here before
            // SetHeaderText uses it.
            MarketingLoanTemplateTypeId = LoanOfferDetailLocalData?.MarketingLoanTemplateTypeId ?? 0;
            BorrowerFirstName = LoanOfferDetailLocalData?.BorrowerFirstName;
            LoanTypeId = LoanOfferDetailLocalData?.LoanTypeId ?? 0;
            TandC = LoanOfferDetailLocalData?.LoanTypeDisclaimer;
            // Fixed text, set even when the record is null.
            CashoutHeader = $"You may qualify to take cash out!<sup>#</sup>";
            // Only a non-null record refreshes the deserialized offer. With a null record, any
            // offer deserialized by an earlier call stays in place and is formatted again below.
            if (LoanOfferDetailLocalData != null)
            {
                // The record carries the offer as a JSON string, which Json.NET turns into an
                // LnOfferDetailLD; malformed JSON makes this call throw.
                var LoanOfferDetailLdJson = LoanOfferDetailLocalData.LnOfferDetailItemsBlobbed;
                lnOfferDetailLD = JsonConvert.DeserializeObject<LnOfferDetailLD>(LoanOfferDetailLdJson);
            }

            // Runs after deserialization because several header texts multiply
            // LnOfferDetailLD.MonthlySavings; calling it earlier would see stale or null offer
            // data.
            SetHeaderText(MarketingLoanTemplateTypeId);

            // When no offer is available, the slot and summary properties keep whatever values
            // they had before.
            if (LnOfferDetailLD != null)
            {
                // All three slots share NewTerm and NewRate; only the amounts, APRs, payments and
                // savings differ per slot.
                PotentialTerm1 = LnOfferDetailLD.NewTerm.ToString();
                // Example: 1234.5 formats as "$1,234.50" under a culture with comma grouping, and
                // a null amount shows "$0.00" rather than empty.
                PotentialLoanAmt1 = !LnOfferDetailLD.PotentialNewLoanAmount1.HasValue ? "$0.00" : string.Format("${0:n2}", LnOfferDetailLD.PotentialNewLoanAmount1);
                // NewRate decides whether any text appears. A missing Apr1 still leaves the
                // parentheses, e.g. "3.25 % ( %)".
                PotentialNewRate1 = (LnOfferDetailLD.NewRate.HasValue) ? $"{LnOfferDetailLD.NewRate} % ({(LnOfferDetailLD.Apr1.HasValue ? LnOfferDetailLD.Apr1.ToString() : string.Empty)} %)" : string.Empty;
                // "{0:C}" uses the current culture's currency symbol, unlike the literal "$" in
                // the loan amount lines, so the two styles can differ outside US-dollar cultures.
                PotentialMonthlyRate1 = LnOfferDetailLD.NewPandI1.HasValue ? string.Format("{0:C}", LnOfferDetailLD.NewPandI1) : string.Empty;
                DiffFromCurrentMonth1 = LnOfferDetailLD.MonthlySavings1.HasValue ? string.Format("{0:C}", LnOfferDetailLD.MonthlySavings1) : string.Empty;

                PotentialTerm2 = LnOfferDetailLD.NewTerm.ToString();
                PotentialLoanAmt2 = !LnOfferDetailLD.PotentialNewLoanAmount2.HasValue ? "$0.00" : string.Format("${0:n2}", LnOfferDetailLD.PotentialNewLoanAmount2);
                PotentialNewRate2 = (LnOfferDetailLD.NewRate.HasValue) ?  $"{LnOfferDetailLD.NewRate} % ({(LnOfferDetailLD.Apr2.HasValue ? LnOfferDetailLD.Apr2.ToString() : string.Empty)} %)" : string.Empty;
                PotentialMonthlyRate2 = LnOfferDetailLD.NewPandI2.HasValue ? string.Format("{0:C}", LnOfferDetailLD.NewPandI2) : string.Empty;
                DiffFromCurrentMonth2 = LnOfferDetailLD.MonthlySavings2.HasValue ? string.Format("{0:C}", LnOfferDetailLD.MonthlySavings2) : string.Empty;

                PotentialTerm3 = LnOfferDetailLD.NewTerm.ToString();
                PotentialLoanAmt3 = !LnOfferDetailLD.PotentialNewLoanAmount3.HasValue ? "$0.00" : string.Format("${0:n2}", LnOfferDetailLD.PotentialNewLoanAmount3);
                PotentialNewRate3 = (LnOfferDetailLD.NewRate.HasValue) ?  $"{LnOfferDetailLD.NewRate} % ({(LnOfferDetailLD.Apr3.HasValue ? LnOfferDetailLD.Apr3.ToString() : string.Empty)} %)" : string.Empty;
                PotentialMonthlyRate3 = LnOfferDetailLD.NewPandI3.HasValue ? string.Format("{0:C}", LnOfferDetailLD.NewPandI3) : string.Empty;
                DiffFromCurrentMonth3 = LnOfferDetailLD.MonthlySavings3.HasValue ? string.Format("{0:C}", LnOfferDetailLD.MonthlySavings3) : string.Empty;

                // The summary fields follow the same pattern: currency or percent text when the
                // source has a value, empty otherwise.
                CurrentMonthlyPayment = LnOfferDetailLD.PandI.HasValue ? string.Format("{0:C}", LnOfferDetailLD.PandI) : string.Empty;
                PrincipalLoanAmount = LnOfferDetailLD.BalancePrincipal.HasValue ? string.Format("{0:C}", LnOfferDetailLD.BalancePrincipal) : string.Empty;
                LoanTerm = LnOfferDetailLD.OriginalTerm.ToString();
                PotentialMonthlyPayment = LnOfferDetailLD.NewPandI.HasValue ? string.Format("{0:C}", LnOfferDetailLD.NewPandI) : string.Empty;
                PotentialLoanAmount = LnOfferDetailLD.NewBalancePrincipal.HasValue ? string.Format("{0:C}", LnOfferDetailLD.NewBalancePrincipal) : string.Empty;
                NewLoanTerm = LnOfferDetailLD.NewTerm.ToString();
                PotentialNewRate = (LnOfferDetailLD.NewRate.HasValue) ? $"{LnOfferDetailLD.NewRate} % ({(LnOfferDetailLD.Apr.HasValue ? LnOfferDetailLD.Apr.ToString() : string.Empty)} %)" : string.Empty;
                PotentialMonthlySavings = LnOfferDetailLD.MonthlySavings.HasValue ? string.Format("{0:C}", LnOfferDetailLD.MonthlySavings) : string.Empty;
                // Nullable ToString gives an empty string for null, so AdditionalSavings and
                // ShowAdditionalSavings always agree.
                AdditionalSavings = LnOfferDetailLD.Day30SpreadAdditionalSavings.ToString();
                ShowAdditionalSavings = LnOfferDetailLD.Day30SpreadAdditionalSavings.HasValue;
                // Example: a buy-down rate of 2.75 becomes "2.75 %" and ShowBuyDownRate turns
                // true.
                BuyDownRate = LnOfferDetailLD.BuyDownRate.HasValue ? $"{LnOfferDetailLD.BuyDownRate} %" : string.Empty;
                ShowBuyDownRate = LnOfferDetailLD.BuyDownRate.HasValue;
                PotentialInitialNewPayment = LnOfferDetailLD.PotentialInitialNewPayment.HasValue ? string.Format("{0:C}", LnOfferDetailLD.PotentialInitialNewPayment) : string.Empty;
                PotentialNewLoanAmount = LnOfferDetailLD.PotentialNewLoanAmount.HasValue ? string.Format("{0:C}", LnOfferDetailLD.PotentialNewLoanAmount) : string.Empty;
                PotentialInitialNewRateWeOffer = LnOfferDetailLD.PotentialInitialNewRateWeOffer.HasValue ? $"{LnOfferDetailLD.PotentialInitialNewRateWeOffer} %" : string.Empty;
                PotentialInitialNewApr = LnOfferDetailLD.PotentialInitialNewApr.HasValue ? $"{LnOfferDetailLD.PotentialInitialNewApr} %" : string.Empty;
                PotentialMonthlyChange = LnOfferDetailLD.PotentialMonthlyChange.HasValue ? string.Format("{0:C}", LnOfferDetailLD.PotentialMonthlyChange) : string.Empty;
            }

            // BorrowerFirstName was reset from the record at the top of this method, so repeated
            // calls do not stack the "Dear" prefix.
            BorrowerFirstName = string.IsNullOrEmpty(BorrowerFirstName) ? String.Empty : "Dear " + BorrowerFirstName + ",";
            // The field and the property refer to the same object here, so checking the field
            // guards the property reads below.
            if (lnOfferDetailLD != null)
            {
                CashOutAmount1 = !LnOfferDetailLD.MaxCashOutAmount1.HasValue ? "$0.00" : string.Format("${0:n2}", LnOfferDetailLD.MaxCashOutAmount1);
                CashOutAmount2 = !LnOfferDetailLD.MaxCashOutAmount2.HasValue ? "$0.00" : string.Format("${0:n2}", LnOfferDetailLD.MaxCashOutAmount2);
                CashOutAmount3 = !LnOfferDetailLD.MaxCashOutAmount3.HasValue ? "$0.00" : string.Format("${0:n2}", LnOfferDetailLD.MaxCashOutAmount3);
            }
            else
            {
                // Without offer data, all three cash-out amounts show zero rather than staying
                // unset.
                CashOutAmount1 = "$0.00";
                CashOutAmount2 = "$0.00";
                CashOutAmount3 = "$0.00";
            }

        }

        /// <summary>
        /// Set the header and advertisement header text
        /// </summary>
        /// <param name="MarketingLoanTemplateTypeId"></param>
        public void SetHeaderText(int MarketingLoanTemplateTypeId)
        {

            // Typed decimal so the product with MonthlySavings is computed in decimal. For
            // example, 125.50 per month gives "SAVE $1,506.00 per year" under a US-dollar culture.
            decimal monthsPerYear = 12;

            // Both texts start empty, so a template that sets only the first line also clears any
            // earlier second line.
            var headerText = string.Empty;
            var headerText2 = string.Empty;

            // The parameter shadows the property of the same name; PopulateData passes the
            // property's value. Ids not listed fall through to the default text.
            switch (MarketingLoanTemplateTypeId)
            {
                case (int)Enumerator.MarketingLoanTemplateType.Refinance_Save_Money:
                    // Savings-based headers read LnOfferDetailLD and become empty when it or its
                    // MonthlySavings is null, while the subline is still set.
                    headerText = LnOfferDetailLD?.MonthlySavings == null ? string.Empty : string.Format("SAVE {0:C} per year", LnOfferDetailLD.MonthlySavings * monthsPerYear);
                    headerText2 = "by lowering your interest rate and monthly payment";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Refinance_Cash_Available:
                    // Some header texts embed <b> and <sup> tags directly in the string.
                    headerText = "<b>Access to cash in your home!<sup>*</sup></b>";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Refinance_Consolidation:
                    headerText = LnOfferDetailLD?.MonthlySavings == null ? string.Empty : string.Format("SAVE {0:C} per year", LnOfferDetailLD.MonthlySavings * monthsPerYear);
                    headerText2 = "by lowering your interest rate and monthly payment";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Refinance_Save:
                    headerText = "Refinancing could save you money!";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Refinance_Forbearance:
                    headerText = "Refinancing* could save you money!";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Refinance_5Star:
                    headerText = "FREE loan analysis and consultation!";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.VA_Streamline:
                    // This case wraps the savings line itself in <b> and <sup> tags, unlike the
                    // other savings cases.
                    headerText = LnOfferDetailLD?.MonthlySavings == null ? string.Empty : string.Format("<b>SAVE {0:C} per year<sup>#</sup></b>", LnOfferDetailLD.MonthlySavings * monthsPerYear);
                    headerText2 = "Refinance to a Conventional Loan & eliminate Mortgage Insurance Premiums";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.FHA_Streamline:
                    headerText = LnOfferDetailLD?.MonthlySavings == null ? string.Empty : string.Format("SAVE {0:C} per year", LnOfferDetailLD.MonthlySavings * monthsPerYear);
                    headerText2 = "by stopping Mortgage Insurance Premiums payment";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Refinance_Cash_Available_Hand:
                    headerText = "Unlock the equity in your home!";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Fha_Cash_Out_Alert:
                    headerText = "<b>We now offer cashout<sup>*</sup></b>";
                    headerText2 = "Even with late payments, foreclosure or bankruptcies<sup>1</sup>";
                    break;
                case (int)Enumerator.MarketingLoanTemplateType.Arm_51:
                    headerText = "Flex your savings with our 5/1 ARM!";
                    break;
                // Also covers 0, which PopulateData uses when no record was given.
                default:
                    headerText = "See Our Offer Below";
                    break;
            }

            // Both lines are assigned at the end, so each call replaces both header texts.
            AdvertisementHeader = headerText;
            AdvertisementHeader2 = headerText2;
        }

        /// <summary>
        /// Flips ShowAd and sets HideAd from the new value so the two stay opposite. It then
        /// broadcasts with sender "MyLoanPage", message "FadeControl" and msg as the argument; only
        /// subscribers registered for a string sender and a string argument under that message
        /// receive it.
        /// </summary>
        private void ShowHideAdDetails(string msg)
        {
            ShowAd = !ShowAd;
            HideAd = !ShowAd;
            MessagingCenter.Send("MyLoanPage", "FadeControl", msg);
        }

        /// <summary>
        /// Closes the ad, shows a confirmation message, then posts the user's answer for the
        /// current loan and logs it. Because it is async void, the command returns to its caller at
        /// the first await.
        /// </summary>
        private async void InterestedInAd(int MarketingLoanTemplateTypeId, Boolean Interested, int LoanTypeID)
        {
            ShowAd = false;

            string notificationMessageInterestState = string.Empty;
            // The message text comes from the string resource, chosen by the Interested flag.
            notificationMessageInterestState = Interested ? TALDARENStringResource.IAmInterested : TALDARENStringResource.IAmNotInterested;

            // Nothing from this call is read afterwards, so the update below does not depend on
            // how the message is dismissed.
            ErrorHandler.GenericError(new ErrorObject("My Loans", notificationMessageInterestState, "OK", "Cancel"));

            // The loan number is fetched from UserUtil at call time, not taken from the loaded
            // record.
            var LoanNumber = await UserUtil.GetLoanNumber();
            LoanServices MyLoanService = new LoanServices();
            // LoanOfficerName is sent as empty. The template id is the command parameter, and the
            // type id is the LoanTypeId property set by PopulateData.
            MarketingLoanOfferUser marketingLoanOfferUser = new MarketingLoanOfferUser();
            marketingLoanOfferUser.LoanNumber = LoanNumber;
            marketingLoanOfferUser.IsUserInterested = Interested;
            marketingLoanOfferUser.LoanOfficerName = string.Empty;
            marketingLoanOfferUser.MarketingLoanTemplateTypeId = MarketingLoanTemplateTypeId;
            marketingLoanOfferUser.MarketingLoanTypeId = LoanTypeId;

            // Awaited before logging, so the log entry is written only after the update call
            // completes without throwing.
            await MyLoanService.UpdateMarketingLoanOfferUserResponse(marketingLoanOfferUser);

            // Example log text: "LoanNumber: 123 Interested: True".
            var logMessage = $"LoanNumber: {LoanNumber} Interested: {Interested.ToString()}";
            await UserUtil.WriteLog("InterestedInAd", Enumerator.LogLevel.Information, logMessage);
        }
    }
}
