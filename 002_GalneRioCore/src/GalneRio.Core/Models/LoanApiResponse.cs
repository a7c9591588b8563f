/*
 * Plain data classes carry loan data between layers and through JSON: loan summaries and details,
 * automatic payment drafts, transaction history, refinance offers, payment limits and borrower
 * contact data. The shapes nest: LoanSummariesDto holds LoanInfoDTO items, and each of those can
 * hold LoanDetailsDTO, MSHelocLoanDetail, InterestTaxInfoDTO, ServiceReleaseInfoDTO,
 * LoanACHDetailDTO and an MSAddress. Only two members run any code. Loan maps two JSON keys
 * through Newtonsoft attributes. The MSBorrowerInfo constructor creates an empty mailing address.
 * All other members are settable storage with no checks, so any rules on the values must be kept
 * by the code that fills them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    /// <summary>
    /// Year-to-date and prior-year totals, reached through LoanInfoDTO.InterestTaxes; each is
    /// nullable, so null means no value was supplied, which callers can tell apart from an actual
    /// 0.
    /// </summary>
    public class InterestTaxInfoDTO
    {
        public decimal? YtdInterest { get; set; } = null;
        public decimal? YtdTaxes { get; set; } = null;
        public decimal? LastYearInterest { get; set; } = null;
        public decimal? LastYearTaxes { get; set; } = null;
    }

    /// <summary>
    /// A minimal loan reference whose JSON keys differ from its C# property names.
    /// </summary>
    public class Loan
    {
        /// <summary>
        /// The JSON key contains a space and so cannot match a property name; Newtonsoft uses this
        /// attribute both when reading and when writing, so the output also carries "Loan Name".
        /// </summary>
        [JsonProperty(PropertyName = "Loan Name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "Loan Number")]
        public string LoanNumber { get; set; }
    }

    /// <summary>
    /// Draft settings for one loan, reached through LoanInfoDTO.LoanAchDetails; amounts, dates and
    /// day numbers are nullable, so an unset schedule leaves them null rather than 0.
    /// </summary>
    public class LoanACHDetailDTO
    {
        public int Id { get; set; }
        public string LoanNumber { get; set; }
        public string PaymentSchedule { get; set; }
        public string PaymentScheduleDesc { get; set; }
        /// <summary>
        /// Nullable, so a missing day stays null instead of becoming 0; the day-of-month and
        /// day-of-week choices are held apart here.
        /// </summary>
        public int? DraftDay { get; set; }
        public DateTime? NextDraftDate { get; set; } = null;
        public int? DraftOnDayOfWeek { get; set; }
        public decimal? Amount { get; set; }
        public decimal? SBAmount { get; set; }
        public decimal? SummaryAmount { get; set; }
        public decimal? AdditionalPrincipalPayment { get; set; }
        public decimal? AdditionalEscrowPayment { get; set; }
        public string ThirdPartyName { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountNumberHashed { get; set; }
        public string ReEnterBankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public string BankAccountTypeDescription { get; set; }
        public string BankName { get; set; }
        public string BankAddress { get; set; }
        public string BankCity { get; set; }
        public string BankState { get; set; }
        public string ACHStatus { get; set; }
        public string CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string ModifiedDateDesc { get; set; }
        /// <summary>
        /// Both maps have int keys; Newtonsoft writes those keys as JSON property-name strings and
        /// parses them back to int on read, and either map is null until something assigns it.
        /// </summary>
        public IDictionary<int, string> DraftOnDays { get; set; } = null;
        public IDictionary<int, string> DraftOnWeekDays { get; set; } = null;
        public string BorrowerFullName { get; set; }
        public string IsNextDraftDateYN { get; set; }
    }

    /// <summary>
    /// Groups the transaction rows of one loan; each row is the plural-named LoanActivities type,
    /// and PaymentHistory in turn holds a list of these groups.
    /// </summary>
    public class LoanActivity
    {
        public string LoanNumber { get; set; }
        public IList<LoanActivities> LoanActivities { get; set; }
        /// <summary>
        /// Not nullable, so when the value is absent it stays at default(DateTime) rather than
        /// null, and callers can only spot a missing date by that minimum value.
        /// </summary>
        public DateTime LatestLoadTransactionDate { get; set; }
    }

    /// <summary>
    /// One transaction row; the breakdown amounts are nullable, so a component that was not
    /// supplied stays null and does not count as zero in any sum a caller builds.
    /// </summary>
    public class LoanActivities
    {
        public string AccountNumber { get; set; }
        public DateTime DateAddedTransaction { get; set; }
        public decimal? TransactionAmount { get; set; } = null;
        public decimal? PrincipalAmount { get; set; } = null;
        public decimal? InterestAmount { get; set; } = null;
        public decimal? EscrowAmount { get; set; } = null;
        public decimal? LateChargeAmount { get; set; } = null;
        public decimal? FeeStopPaymentAmt { get; set; } = null;
        public decimal? UnappliedFundsAmt { get; set; } = null;
        public string TransactionTypeCode { get; set; }
        public int PaymentType { get; set; }
        public string Description { get; set; }
        public int RowCount { get; set; }
    }

    /// <summary>
    /// Detail view of one loan, reached through LoanInfoDTO.LoanDetails; dates and CurrentPrincipal
    /// are plain strings, so no parsing or format check happens here, and the amounts use float and
    /// decimal side by side.
    /// </summary>
    public class LoanDetailsDTO
    {
        public bool Arm { get; set; }
        public string BorrowersName { get; set; }
        public string ClosingDate { get; set; }
        public string CoborrowersName { get; set; }
        public float CurrentInterestRate { get; set; }
        public string FirstPaymentDate { get; set; }
        public float LastPaymentReceived { get; set; }
        public string LoanMaturityDate { get; set; }
        public string LoanOriginationDate { get; set; }
        public int LoanType { get; set; }
        public string NextPaymentChange { get; set; }
        public string NextPaymentDue { get; set; }
        public float OriginalLoanAmount { get; set; }
        public float TotalDue { get; set; }
        public string CurrentPrincipal { get; set; }
        /// <summary>
        /// Decimal and nullable, unlike the float amounts above it; mixing the two kinds in
        /// arithmetic needs an explicit cast in C#.
        /// </summary>
        public decimal? EscrowBalance { get; set; } = null;
        public bool IsShowReversalReason { get; set; }
        public string ReversalReason { get; set; }
        public DateTime? TransactionDate { get; set; } = null;
        public decimal? TransactionAmount { get; set; } = null;
        public string LastPaymentDate { get; set; }
        /// <summary>
        /// BorrowerInfo and InsuranceInfos are public fields rather than properties; Newtonsoft
        /// still reads and writes public fields by default, and neither one is created here, so
        /// both start as null.
        /// </summary>
        public MSBorrowerInfo BorrowerInfo;
        public List<InsuranceInfoDetailDTO> InsuranceInfos;
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public bool IsCeaseAndDesist { get; set; }
    }

    /// <summary>
    /// Editable contact and mailing data for one loan, wrapped in a list by MyLoansData.
    /// </summary>
    public class LoanEdit
    {
        public string LoanNumber { get; set; }
        public string Attention { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string HomePhone { get; set; }
        public string WorkPhone { get; set; }
        public string CellPhone { get; set; }
        public string Fax { get; set; }
        /// <summary>
        /// An int here, while MyLoan.QuickPay is a bool, so copying between the two types needs an
        /// explicit conversion.
        /// </summary>
        public int QuickPay { get; set; }
    }
    /// <summary>
    /// A wrapper whose only member is the list; with Newtonsoft the JSON key on output is the
    /// lower-case name exactly as declared.
    /// </summary>
    public class MyLoansData{
        public List<LoanEdit> myLoansData { get; set; }
    }
    /// <summary>
    /// Summary of one loan as kept in LoanSummariesDto.LoanSummaries; it combines flags and dates
    /// with the nested detail, HELOC, tax, ACH, address and new-servicer objects, and each of those
    /// stays null unless assigned.
    /// </summary>
    public class LoanInfoDTO
    {
        public int DBBorrowerInfoId { get; set; }
        public int DBBorrowerLoanId { get; set; }
        public string BadAddressFlag { get; set; }
        public int BorrowerIndex { get; set; }
        public string CertifiedFundsFlag { get; set; }
        public string CurrentPrincipal { get; set; }
        public int DaysDelinquent { get; set; }
        public DateTime? DueDate { get; set; } = null;
        /// <summary>
        /// Filled only when a caller supplies HELOC data; the type repeats many LoanDetailsDTO
        /// fields and adds credit-line values held as strings.
        /// </summary>
        public MSHelocLoanDetail HelocAccount { get; set; }
        public InterestTaxInfoDTO InterestTaxes { get; set; }
        public bool IsWCRequired { get; set; }
        public DateTime? LastPaymentDate { get; set; } = null;
        public int LienPositionCode { get; set; }
        public LoanDetailsDTO LoanDetails { get; set; } 
        public string LoanStatus { get; set; }
        /// <summary>
        /// LoanSubType and Status use enum types from GalneRio.Core.Enumerator, so incoming JSON
        /// must hold a value that converts to those enums or deserialization fails.
        /// </summary>
        public GalneRio.Core.Enumerator.LoanTypes LoanSubType { get; set; }
        public string LossMitRepayCondition { get; set; }
        public ServiceReleaseInfoDTO NewServicer { get; set; }
        /// <summary>
        /// The casing differs from LoanNumber elsewhere; Newtonsoft writes the key as "Loannumber",
        /// and when reading it falls back to a case-insensitive name match.
        /// </summary>
        public string Loannumber { get; set; }
        public MSAddress PropertyAddress { get; set; }
        public bool ServiceReleasedFlag { get; set; }
        public GalneRio.Core.Enumerator.LoanStatus Status { get; set; }
        public string BorrowerFullName { get; set; }
        public LoanACHDetailDTO LoanAchDetails { get; set; }
        public bool IsAllowOnDocusign { get; set; }
        public bool IsOptInForPaperless { get; set; }
        public DateTime? PaidOffDate { get; set; } = null;
        public string LoanModFlag { get; set; }
        public bool HasOfferBeenShown { get; set; }
        public int QuickPayWalletId { get; set; }
    }

    /// <summary>
    /// One marketing offer shown to a borrower, with its figures nested in LnOfferDetail.
    /// </summary>
    public class LoanOfferDetail
    {
        public int LoanTypeId { get; set; }
        public string LoanTypeDisclaimer { get; set; }
        public LnOfferDetail LnOfferDetail { get; set; }
        public int MarketingLoanTemplateTypeId { get; set; }
        public string LoanNumber { get; set; }
        /// <summary>
        /// The members declared dynamic accept any value type, and member access on them is bound
        /// only at run time, so a wrong assumption about their shape fails during execution and not
        /// at compile time.
        /// </summary>
        public dynamic IsUserInterested { get; set; }
        public dynamic UserRespondedDate { get; set; }
        public dynamic LODetail { get; set; }
        public string BorrowerFirstName { get; set; }
        public dynamic CRMOpportunityId { get; set; }
        public dynamic ViewName { get; set; }
        public bool IsUserActionNeeded { get; set; }
    }

    /// <summary>
    /// Offer figures for one loan; most metrics come as an unsuffixed value plus suffixes 1 through
    /// 4, giving five parallel nullable slots per metric that callers must read by matching suffix.
    /// </summary>
    public class LnOfferDetail
    {
        public string LoanNumber { get; set; }
        public string EncompassLoanNumber { get; set; }
        public string Lokey { get; set; }
        public decimal? TotalScore { get; set; }
        public decimal? PandI { get; set; }
        public decimal? BalancePrincipal { get; set; }
        public int OriginalTerm { get; set; }
        public DateTime? EndorsementDate { get; set; }
        public string TargetType { get; set; }
        public bool IsEligible { get; set; }
        public bool IsEligibleNonPrime { get; set; }
        public decimal? NewRate { get; set; }
        public int NewTerm { get; set; }
        public decimal? NewBalancePrincipal { get; set; }
        /// <summary>
        /// MetricValue has only suffixes 1 through 4 with no unsuffixed slot, unlike the Apr,
        /// MaxCashOutAmount and Mip groups below.
        /// </summary>
        public decimal? MetricValue1 { get; set; }
        public decimal? MetricValue2 { get; set; }
        public decimal? MetricValue3 { get; set; }
        public decimal? MetricValue4 { get; set; }
        public decimal? Apr { get; set; }
        public decimal? Apr1 { get; set; }
        public decimal? Apr2 { get; set; }
        public decimal? Apr3 { get; set; }
        public decimal? Apr4 { get; set; }
        public decimal? MaxCashOutAmount { get; set; }
        public decimal? MaxCashOutAmount1 { get; set; }
        public decimal? MaxCashOutAmount2 { get; set; }
        public decimal? MaxCashOutAmount3 { get; set; }
        public decimal? MaxCashOutAmount4 { get; set; }
        public decimal? MonthlyMip { get; set; }
        public decimal? MonthlyMip1 { get; set; }
        public decimal? MonthlyMip2 { get; set; }
        public decimal? MonthlyMip3 { get; set; }
        public decimal? MonthlyMip4 { get; set; }
        public decimal? MonthlyMipfactor { get; set; }
        public decimal? MonthlyMipfactor1 { get; set; }
        public decimal? MonthlyMipfactor2 { get; set; }
        public decimal? MonthlyMipfactor3 { get; set; }
        public decimal? MonthlyMipfactor4 { get; set; }
        public decimal? MonthlySavings { get; set; }
        public decimal? MonthlySavings1 { get; set; }
        public decimal? MonthlySavings2 { get; set; }
        public decimal? MonthlySavings3 { get; set; }
        public decimal? MonthlySavings4 { get; set; }
        public decimal? NewPandI { get; set; }
        public decimal? NewPandI1 { get; set; }
        public decimal? NewPandI2 { get; set; }
        public decimal? NewPandI3 { get; set; }
        public decimal? NewPandI4 { get; set; }
        public decimal? Ufmip { get; set; }
        public decimal? Ufmip1 { get; set; }
        public decimal? Ufmip2 { get; set; }
        public decimal? Ufmip3 { get; set; }
        public decimal? Ufmip4 { get; set; }
        public decimal? Ufmipfactor { get; set; }
        public decimal? Ufmipfactor1 { get; set; }
        public decimal? Ufmipfactor2 { get; set; }
        public decimal? Ufmipfactor3 { get; set; }
        public decimal? Ufmipfactor4 { get; set; }
        public decimal? BuyDownRate { get; set; }
        public decimal? BuyDownRateDay30Spread { get; set; }
        public decimal? BuyDownDay30SpreadPandI { get; set; }
        public decimal? Day30SpreadAdditionalSavings { get; set; }
        public decimal? BuyDownDay30SpreadCost { get; set; }
        public string OpportunityId { get; set; }
        public string BorrowerId { get; set; }
        public string CoBorrowerId { get; set; }
        public string PropertyId { get; set; }
        /// <summary>
        /// The PotentialInitial values have no numbered copies; only PotentialNewLoanAmount repeats
        /// for suffixes 1 through 4.
        /// </summary>
        public decimal? PotentialNewLoanAmount { get; set; }
        public decimal? PotentialInitialNewRateWeOffer { get; set; }
        public decimal? PotentialInitialNewPayment { get; set; }
        public decimal? PotentialInitialNewApr { get; set; }
        public decimal? PotentialMonthlyChange { get; set; }
        public decimal? PotentialNewLoanAmount1 { get; set; }
        public decimal? PotentialNewLoanAmount2 { get; set; }
        public decimal? PotentialNewLoanAmount3 { get; set; }
        public decimal? PotentialNewLoanAmount4 { get; set; }
    }

    /// <summary>
    /// Payment limits and dues for one loan, split into Web and IVR variants; almost no member is
    /// nullable, so absent numbers read as 0 and absent dates as default(DateTime).
    /// </summary>
    public class LoanProfile
    {
        public string LoanNumber { get; set; }
        public bool PaymentAllowedFlagWeb { get; set; }
        public bool PaymentAllowedFlagIvr { get; set; }
        public string CreditName { get; set; }
        public string PrimaryBorrower { get; set; }
        public string SecondaryBorrower { get; set; }
        public string PrimaryLastFourSsn { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerAddress2 { get; set; }
        public string CustomerCity { get; set; }
        public string CustomerState { get; set; }
        public string CustomerZip { get; set; }
        public bool FeeAssesmentFlag { get; set; }
        public DateTime NextDueDate { get; set; }
        public bool FuturePaymentDateAllowed { get; set; }
        public DateTime FuturePaymentDate { get; set; }
        public DateTime LateChargeDate { get; set; }
        /// <summary>
        /// Amounts mix double and decimal; C# has no implicit conversion between them, so
        /// comparing, say, MinimumPaymentWeb with MaximumPaymentWeb requires a cast first.
        /// </summary>
        public double CurrentPayment { get; set; }
        public double CurrentEscrowPayment { get; set; }
        public double CurrentPaymentDue { get; set; }
        public double LateChargeAmount { get; set; }
        public double TotalDue { get; set; }
        public double MinimumPaymentWeb { get; set; }
        public double MinimumPaymentIvr { get; set; }
        public decimal MaximumPaymentWeb { get; set; }
        public decimal MaximumPaymentIvr { get; set; }
        public decimal UncollectedLateCharges { get; set; }
        public double OtherFees { get; set; }
        public decimal UnappliedFundsCodeU { get; set; }
        public double PastDueAmount { get; set; }
        public double DefaultPaymentDueAmount { get; set; }
        public decimal PastDuePayments { get; set; }
        public string DebitJoinName { get; set; }
        public string PrimaryBorrowerEmail { get; set; }
        public bool Ccfeligible { get; set; }
        public decimal CcfpriorMonthAmount { get; set; }
        public decimal CcfyearToDateAmount { get; set; }
        public decimal ConvenienceFeeAmount { get; set; }
        public decimal RegularMonthlyPayment { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// The only nullable amount here, so an unset additional principal stays null instead of 0.
        /// </summary>
        public decimal? AdditionalPrincipalPaymentWeb { get; set; }
    }

    /// <summary>
    /// Top-level result listing every loan summary for one borrower together with load-state and
    /// expiry values.
    /// </summary>
    public class LoanSummariesDto
    {
        public string BorrowerName { get; set; }
        public bool IsFullyLoaded { get; set; }
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance can be counted or enumerated without a null
        /// check; a caller or deserializer can still assign null later.
        /// </summary>
        public IList<LoanInfoDTO> LoanSummaries { get; set; } = new List<LoanInfoDTO>();
    }

    /// <summary>
    /// Records a borrower's response to an offer; here IsUserInterested is a bool, while
    /// LoanOfferDetail declares it dynamic.
    /// </summary>
    public class MarketingLoanOfferUser
    {
        public int MarketingLoanTypeId { get; set; }
        public string LoanNumber { get; set; }
        public bool IsUserInterested { get; set; }
        public string LoanOfficerName { get; set; }
        public int MarketingLoanTemplateTypeId { get; set; }
        public string UpdatedByUserId { get; set; }
    }

    /// <summary>
    /// Postal address used as LoanInfoDTO.PropertyAddress and MSBorrowerInfo.MailingAddress; every
    /// part is an unvalidated string.
    /// </summary>
    public class MSAddress
    {
        public string Attention { get; set; }
        public string StreetAddress { get; set; }
        public string StreetAddress2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
    }

    /// <summary>
    /// Borrower contact data that mixes public fields (the phones, Active, AddressVerifiedType)
    /// with properties; Newtonsoft handles both kinds by default.
    /// </summary>
    public class MSBorrowerInfo
    {
        public string LoanNumber { get; set; }
        public string PrimaryPhone;
        public string WorkPhone;
        public string CellPhone;
        public string FaxNumber;
        public MSAddress MailingAddress { get; set; }
        public bool Active;
        public GalneRio.Core.Enumerator.AddressVerifiedType AddressVerifiedType;
        public int LoanStatus { get; set; }

        /// <summary>
        /// Creates MailingAddress at once, so callers can set nested parts such as
        /// MailingAddress.City on a new instance without first checking for null.
        /// </summary>
        public MSBorrowerInfo()
        {
            MailingAddress = new MSAddress();
        }
    }

    /// <summary>
    /// HELOC view of a loan that repeats many LoanDetailsDTO members; credit-line values are
    /// strings, so any arithmetic on them requires parsing first.
    /// </summary>
    public class MSHelocLoanDetail
    {
        public MSBorrowerInfo BorrowerInfo { get; set; }
        public string BorrowersName { get; set; }
        public string ClosingDate { get; set; }
        public string CoborrowersName { get; set; }
        public float CurrentInterestRate { get; set; }
        public string FirstPaymentDate { get; set; }
        public float LastPaymentReceived { get; set; }
        public string LoanOriginationDate { get; set; }
        public int LoanType { get; set; }
        public string NextPaymentDue { get; set; }
        public float TotalDue { get; set; }
        public string CurrentPrincipal { get; set; }
        public string LastPaymentDate { get; set; }
        public string CreditLine { get; set; }
        public string BeginningAvailableCredit { get; set; }
        public string AvailableCredit { get; set; }
        public string DrawPeriod { get; set; }
    }

    /// <summary>
    /// One display row per loan, holding both loan text and layout values such as heights and
    /// colours.
    /// </summary>
    public class MyLoan
    {
        public string LoanNumber { get; set; }
        public string FullAddress { get; set; }
        public string NextPaymentDue { get; set; }
        public bool QuickPay { get; set; }
        public string AdvertisementHeader { get; set; }
        public string AdvertisementText { get; set; }
        public bool ShowAd { get; set; }
        public int StkLoanDetailsHeight { get; set; }
        public int TabletHeight { get; set; }
        public string LoanNumberMask { get; set; }
        public string QuickPayText { get; set; }
        /// <summary>
        /// Declared dynamic, so it accepts whatever colour representation the caller assigns, and
        /// uses of it are checked only at run time.
        /// </summary>
        public dynamic QuickPayColor { get; set; }
    }

    /// <summary>
    /// Wrapper for MyLoan rows; the lower-case name is the JSON key written on output.
    /// </summary>
    public class MyLoanData
    {
        public List<MyLoan> myLoanData { get; set; }
    }

    /// <summary>
    /// A loan number with a list of LoanActivity groups, each of which holds its own transaction
    /// rows, so history is nested two levels deep.
    /// </summary>
    public class PaymentHistory
    {
        public string LoanNumber { get; set; }
        public List<LoanActivity> LoanActivities { get; set; }
        public DateTime LatestLoadTransactionDate { get; set; }
    }

    /// <summary>
    /// Address of the new servicer, reached through LoanInfoDTO.NewServicer; NewServicerPhone is a
    /// public field while the rest are properties.
    /// </summary>
    public class ServiceReleaseInfoDTO
    {
        public string NewServicerName { get; set; }
        public string NewServicerAddress { get; set; }
        public string NewServicerCity { get; set; }
        public string NewServicerState { get; set; }
        public string NewServicerZip { get; set; }
        public string NewServicerPhone;
        public bool ServiceReleasedFlag { get; set; }
    }
}
