/*
 * Response and result shapes for the loan service calls: app version minimums, generic
 * OK/Message/Result envelopes, one-time payment records, payment validation data, routing number
 * checks and saved payment wallets. The types hold data only and refer to one another. For
 * example, QuickPayResult.Result is the Result payment record, ValidatePaymentResponse carries
 * Wallet, ValidationMessages and ValidationError lists, and WalletResult carries Wallets. Several
 * classes share member names but not member types, so values copied between them may need
 * conversion.
 */
using System;
using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    /// <summary>
    /// The minimum versions are strings, and comparing them as strings orders "10.0" before "9.0",
    /// so parse them into System.Version or a similar type before comparing.
    /// </summary>
    public class AppVersion
    {
        public string MinVersionAndroid { get; set; }
        public string MinVersionIOS { get; set; }
    }
    /// <summary>
    /// An envelope shape shared with PasswordResult and QuickPayResponse: an int ID, an OK flag,
    /// and untyped IdString, Message and Result members. A reader must cast Message or Result
    /// before use.
    /// </summary>
    public class EmailResult
    {
        public int ID { get; set; }
        public object IdString { get; set; }
        public bool OK { get; set; }
        public object Message { get; set; }
        public object Result { get; set; }
    }
    /// <summary>
    /// The same envelope as EmailResult, but with IdString, Message and Result typed as string, so
    /// their values arrive without casting.
    /// </summary>
    public class InsertUserPaymentResult
    {
        public int ID { get; set; }
        public string IdString { get; set; }
        public bool OK { get; set; }
        public string Message { get; set; }
        public string Result { get; set; }
    }
    /// <summary>
    /// A one-time payment record that uses DateTime and nullable decimals, while Result uses
    /// strings for the dates and plain decimals for the same amounts. Copying between the two needs
    /// date parsing and a choice of what to put where this record has null.
    /// </summary>
    public class InsertUserPayResults
    {
        /// <summary>
        /// This is a long, while Result.OneTimePaymentId is an int, so narrowing needs an explicit
        /// cast, which throws or wraps above int.MaxValue.
        /// </summary>
        public long OneTimePaymentId { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        /// <summary>
        /// A nullable DateTime, so null means no date. ScheduledPaymentDate and CreateDate below
        /// are non-nullable and read 0001-01-01 when unset.
        /// </summary>
        public DateTime? NextDueDate { get; set; }
        public decimal? LateChargeAmount { get; set; }
        public decimal? OtherFees { get; set; }
        public decimal? TotalDue { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal PaymentAdditionalPrincipal { get; set; }
        public decimal PaymentAdditionalEscrow { get; set; }
        public decimal PaymentSubTotal { get; set; }
        public decimal ConvenienceFeeAmount { get; set; }
        public decimal PaymentTotal { get; set; }
        public DateTime ScheduledPaymentDate { get; set; }
        public string EmailAddress { get; set; }
        public bool HasAuthorizedDebit { get; set; }
        public string ConfirmationNumber { get; set; }
        public string PaymentResponse { get; set; }
        public DateTime CreateDate { get; set; }
        public string CreateBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string ModifiedBy { get; set; }
        public string LoanNumber { get; set; }
        public string UserId { get; set; }
        public decimal PaymentDonation { get; set; }
        public decimal? CurrentPaymentDue { get; set; }
        public bool? PaymentAllowedFlagWeb { get; set; }
        public decimal? CurrentPayment { get; set; }
        public bool? FeeAssesmentFlag { get; set; }
        public DateTime? FuturePaymentDate { get; set; }
        public bool? FuturePaymentDateAllowed { get; set; }
        public DateTime? LateChargeDate { get; set; }
        public decimal? CurrentEscrowPayment { get; set; }
        public decimal? UncollectedLateCharges { get; set; }
        public decimal? UnappliedFundsCodeU { get; set; }
        public decimal? PastDueAmount { get; set; }
        public decimal? DefaultPaymentDueAmount { get; set; }
        public decimal? PastDuePayments { get; set; }
        public string DebitName { get; set; }
        public bool Ccfeligible { get; set; }
        public decimal CcfpriorMonthAmount { get; set; }
        public decimal CcfyearToDateAmount { get; set; }
        /// <summary>
        /// A long? here but an int? in Wallet.WalletId and WalletResult.LatestUsedWalletId, so
        /// matching a wallet means converting one side.
        /// </summary>
        public long? WalletId { get; set; }
        public decimal TotalAppliedToLoan { get; set; }
        public string FirstName { get; set; }
    }
    public class LoanOfferUserResponse
    {
        /// <summary>
        /// Typed as object, so the id may hold a number, a string or null, and callers must check
        /// it before use.
        /// </summary>
        public object CRMOpportunityId { get; set; }
    }
    public class PasswordResult
    {
        public int ID { get; set; }
        public object IdString { get; set; }
        public bool OK { get; set; }
        public object Message { get; set; }
        public object Result { get; set; }
    }
    public class QuickPayResponse
    {
        public int ID { get; set; }
        public object IdString { get; set; }
        public bool OK { get; set; }
        public object Message { get; set; }
        public string Result { get; set; }
    }
    /// <summary>
    /// Unlike QuickPayResponse, whose Result is a string, this envelope's Result is the full
    /// payment record type below.
    /// </summary>
    public class QuickPayResult
    {
        public int ID { get; set; }
        public string IdString { get; set; }
        public string Message { get; set; }
        public bool OK { get; set; }
        public Result Result { get; set; }
    }
    /// <summary>
    /// A payment outcome with an int ResponseCode, an ErrorMessage string and a Succeded flag; when
    /// unset, ResponseCode reads 0 and Succeded reads false.
    /// </summary>
    public class PaymentResponse
    {
        public string PaymentId { get; set; }
        public string AchGuaranteeCode { get; set; }
        public string ResultValue { get; set; }
        public int ResponseCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeded { get; set; }
        
    }
    /// <summary>
    /// A payment record that keeps its dates as strings, so no date format is enforced here and
    /// callers must parse them. The amounts are non-nullable, so a missing amount reads 0 rather
    /// than null.
    /// </summary>
    public class Result
    {
        public int OneTimePaymentId { get; set; }
        public string AccountNickName { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public string NextDueDate { get; set; }
        public decimal LateChargeAmount { get; set; }
        public decimal OtherFees { get; set; }
        public decimal TotalDue { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal PaymentAdditionalPrincipal { get; set; }
        public decimal PaymentAdditionalEscrow { get; set; }
        public decimal PaymentSubTotal { get; set; }
        public decimal ConvenienceFeeAmount { get; set; }
        public decimal PaymentTotal { get; set; }
        public string ScheduledPaymentDate { get; set; }
        public string EmailAddress { get; set; }
        public bool SendEmailConfirmation { get; set; }
        public bool HasAuthorizedDebit { get; set; }
        public string ConfirmationNumber { get; set; }
        public string PaymentResponse { get; set; }
        public string CreateDate { get; set; }
        public string CreateBy { get; set; }
        public string ModifiedDate { get; set; }
        public string ModifiedBy { get; set; }
        public string LoanNumber { get; set; }
        public string UserId { get; set; }
        public decimal PaymentDonation { get; set; }
        /// <summary>
        /// A double, unlike the decimal amounts around it. C# has no implicit conversion between
        /// double and decimal, so combining this value with them needs an explicit cast.
        /// </summary>
        public double CurrentPaymentDue { get; set; }
        public bool PaymentAllowedFlagWeb { get; set; }
        public decimal CurrentPayment { get; set; }
        public bool FeeAssesmentFlag { get; set; }
        public string FuturePaymentDate { get; set; }
        public bool FuturePaymentDateAllowed { get; set; }
        public string LateChargeDate { get; set; }
        public decimal CurrentEscrowPayment { get; set; }
        public decimal UncollectedLateCharges { get; set; }
        public decimal UnappliedFundsCodeU { get; set; }
        public decimal PastDueAmount { get; set; }
        public decimal DefaultPaymentDueAmount { get; set; }
        public decimal PastDuePayments { get; set; }
        public string DebitName { get; set; }
        public bool Ccfeligible { get; set; }
        public decimal CcfpriorMonthAmount { get; set; }
        public decimal CcfyearToDateAmount { get; set; }
        public decimal RegularMonthlyPayment { get; set; }
    }
    /// <summary>
    /// BankName is an untyped object, and the int code, message and Succeded flag sit beside it as
    /// plain fields.
    /// </summary>
    public class RoutingNumberResult
    {
        public object BankName { get; set; }
        public int ResponseCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeded { get; set; }
    }
    public class ValidatePaymentResponse
    {
        /// <summary>
        /// A list of decimal amounts that is null until set, so check it before enumerating.
        /// </summary>
        public List<decimal> DonationAmounts { get; set; }
        public bool ShouldDisplayPayerName { get; set; }
        public string CustomerAddress { get; set; }
        public bool ShouldDisplayCustomerAddress { get; set; }
        /// <summary>
        /// The non-nullable DateTimes in this class, such as DueDate, PaymentDate and
        /// MinimumPaymentDate, read 0001-01-01 when unset, so that value stands for no date.
        /// </summary>
        public DateTime DueDate { get; set; }
        public bool ShouldDisplayDueDate { get; set; }
        public decimal RegularMonthlyAmount { get; set; }
        public bool ShouldDisplayMonthlyPayment { get; set; }
        public decimal UncollectedFees { get; set; }
        public bool ShouldDisplayUncollectedFees { get; set; }
        public decimal ConvenienceFee { get; set; }
        public bool ShouldDisplayConvenienceFee { get; set; }
        public decimal LateCharge { get; set; }
        public bool ShouldDisplayLateCharge { get; set; }
        public decimal TotalAmountDue { get; set; }
        public decimal PaymentAmount { get; set; }
        public DateTime PaymentDate { get; set; }
        public decimal AdditionalPrincipal { get; set; }
        public decimal AdditionalEscrow { get; set; }
        public bool ShouldEnableCCF { get; set; }
        public bool ShouldDisplayCCFDonationAmount { get; set; }
        public decimal CCFDonation { get; set; }
        public decimal DonationsMadeLastMonth { get; set; }
        public decimal DonationsMadeThisYear { get; set; }
        public decimal TotalPaymentAmount { get; set; }
        public bool ShouldDisplayTotalPaymentAmount { get; set; }
        public decimal TotalAmountToBeWithdrawn { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public string AccountNickName { get; set; }
        public object CalculatedAccountNickName { get; set; }
        public DateTime MinimumPaymentDate { get; set; }
        public DateTime MaximumPaymentDate { get; set; }
        /// <summary>
        /// Both lists hold pairs of strings named Item1 and Item2; nothing here says which item is
        /// the key.
        /// </summary>
        public List<ValidationMessages> Messages { get; set; }
        public List<ValidationError> Errors { get; set; }
        public string Email { get; set; }
        public LoanProfile LoanProfile { get; set; }
        public IList<PendingPayments> PendingPayments { get; set; }
        public IList<Wallet> Wallets { get; set; }
        public bool HasPaymentsCreatedOnCurrentDate { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Stored as a raw long count rather than a DateTime; new DateTime(value) turns it back
        /// into a date only if it holds DateTime ticks.
        /// </summary>
        public long ProfileModifiedDateTicks { get; set; }
        public bool Succeded { get; set; }
        public decimal TotalAppliedToLoan { get; set; }
    }
    /// <summary>
    /// Item1 and Item2 match the member names of a two-string System.Tuple, so such a tuple
    /// serialized by member name fits this shape.
    /// </summary>
    public class ValidationError
    {
        public string Item1 { get; set; }
        public string Item2 { get; set; }
    }
    public class ValidationMessages
    {
        public string Item1 { get; set; }
        public string Item2 { get; set; }
    }
    /// <summary>
    /// One split of a payment: a target account, a decimal amount and two posting account strings.
    /// Nothing here checks that the splits add up to any total.
    /// </summary>
    public class Split
    {
        public string SplitAccount { get; set; }
        public decimal SplitAmount { get; set; }
        public string PostingInfoAccount { get; set; }
        public string PostingInfoMapAccount { get; set; }
    }
    /// <summary>
    /// The same Item1/Item2 string pair shape as ValidationError and ValidationMessages.
    /// </summary>
    public class CustomPaymentInformation
    {
        public string Item1 { get; set; }
        public string Item2 { get; set; }
    }
    /// <summary>
    /// Wallets is null until set, and LatestUsedWalletId is null when no wallet id is given;
    /// ErrorMessage is an untyped object.
    /// </summary>
    public class WalletResult
    {
        public List<Wallet> Wallets { get; set; }
        public int? LatestUsedWalletId { get; set; }
        public int ResponseCode { get; set; }
        public object ErrorMessage { get; set; }
        public bool Succeded { get; set; }
    }
    /// <summary>
    /// The nullable bools keep three states, so null means a flag that was not supplied rather than
    /// false; test them with == true or GetValueOrDefault.
    /// </summary>
    public class Wallet
    {
        /// <summary>
        /// An int?, so a wallet can carry no id; InsertUserPayResults uses long? for the same name.
        /// </summary>
        public int? WalletId { get; set; }
        public string LoanNumber { get; set; }
        public string AccountNickname { get; set; }
        public string PaymentType { get; set; }
        public string TransferType { get; set; }
        public string DebitAccount { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string DebitRouting { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public bool? IsDebitAccountUnauthorized { get; set; }
        public bool? IsDebitVelocityFailure { get; set; }
        public bool? IsCreditAccountUnauthorized { get; set; }
        public bool? IsCreditVelocityFailure { get; set; }
        public string DebitVelocityFailureMsg { get; set; }
    }
}
