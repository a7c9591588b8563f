/*
 * Plain data classes for a loan payment flow: they hold values and have no methods, checks or
 * computed members. InitialPaymentDTO and QuickPayDTO are the outer objects. They nest the smaller
 * types: message and error pairs, pending payments with their splits, and the quick-pay label and
 * value pairs. InsertUserPaymentDTO and PaymentInfoDTO stand alone. Every member is a public
 * auto-property with no initializer, so a fresh instance has null lists and strings, zero
 * decimals, false flags and DateTime.MinValue dates until a caller fills them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using GalneRio.Core.Enumerator;

namespace GalneRio.Core.Models
{
    /// <summary>
    /// Most amounts here are paired with a ShouldDisplay flag, but nothing in the class links the
    /// two, so a caller can set a flag for a zero or unset amount.
    /// </summary>
    public class InitialPaymentDTO
    {
        /// <summary>
        /// Null until assigned, so readers must handle both null and an empty list.
        /// </summary>
        public List<decimal> DonationAmounts { get; set; }
        public bool ShouldDisplayPayerName { get; set; }
        public string CustomerAddress { get; set; }
        public bool ShouldDisplayCustomerAddress { get; set; }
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
        /// <summary>
        /// Stored as given and never summed from the fee, late charge and monthly amount in this
        /// class, so any totals must be kept consistent by whoever sets them.
        /// </summary>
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
        /// <summary>
        /// A plain decimal here, while QuickPayDTO has a property of the same name whose type is
        /// the label and value class below.
        /// </summary>
        public decimal TotalAmountToBeWithdrawn { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public string AccountNickName { get; set; }
        public string CalculatedAccountNickName { get; set; }
        /// <summary>
        /// Together with MaximumPaymentDate this gives a date window, but PaymentDate is not
        /// checked against it here.
        /// </summary>
        public DateTime MinimumPaymentDate { get; set; }
        public DateTime MaximumPaymentDate { get; set; }
        public List<InitialPaymentMessage> Messages { get; set; }
        public List<InitialPaymentError> Errors { get; set; }
        public string Email { get; set; }
        public LoanProfile LoanProfile { get; set; }
        public IList<PendingPayments> PendingPayments { get; set; }
        public IList<Wallet> Wallets { get; set; }
        public bool HasPaymentsCreatedOnCurrentDate { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Int64 and the long in InsertUserPaymentDTO are the same C# type, so the value copies
        /// across with no conversion.
        /// </summary>
        public Int64 ProfileModifiedDateTicks { get; set; }
        public decimal TotalAppliedToLoan { get; set; }
        public bool EnableWallet { get; set; }
        public bool AllowQuickPaySetup { get; set; }
        /// <summary>
        /// The name is spelled differently from QuickPayDTO.Succeeded, so code or serialized data
        /// that relies on the member name must use each spelling as it stands.
        /// </summary>
        public bool Succeded { get; set; }
    }

    /// <summary>
    /// Holds two strings and nothing else. It has the same shape as InitialPaymentMessage but is a
    /// separate type, so the two can't be assigned to each other.
    /// </summary>
    public class InitialPaymentError
    {
        public string Item1 { get; set; }
        public string Item2 { get; set; }
    }

    public class InitialPaymentMessage
    {
        public string Item1 { get; set; }
        public string Item2 { get; set; }
    }

    //Payment
    public class InsertUserPaymentDTO
    {
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public string LoanNumber { get; set; }
        public decimal PaymentSubTotal { get; set; }
        public decimal PaymentTotal { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal PaymentAdditionalPrincipal { get; set; }
        public decimal PaymentAdditionalEscrow { get; set; }
        public decimal PaymentDonation { get; set; }
        public DateTime ScheduledPaymentDate { get; set; }
        public string AccountNickName { get; set; }
        /// <summary>
        /// This is the only nullable number in the class, so it can be left empty, whereas the
        /// decimals default to 0.
        /// </summary>
        public int? WalletId { get; set; }
        public bool CreateNewProfile { get; set; }
        public string EmailAddress { get; set; }
        public bool HasAuthorizedDebit { get; set; }
        public string UserId { get; set; }
        public string CreatedBy { get; set; }
        public long ProfileModifiedDateTicks { get; set; }
        public string DebitName { get; set; }
        public bool SavePaymentForQuickPay { get; set; }
        /// <summary>
        /// Also a decimal and not a computed field, so it isn't derived from PaymentTotal or the
        /// other amounts here.
        /// </summary>
        public decimal TotalAmountToBeWithdrawn { get; set; }
    }

    /// <summary>
    /// Holds four values with no link to the larger DTOs, so it must be filled and copied field by
    /// field.
    /// </summary>
    public class PaymentInfoDTO
    {
        public decimal ConvenienceFee { get; set; }
        public string FirstName { get; set; }
        public decimal TotalAppliedToLoan { get; set; }
        public decimal TotalToBeWithDrawn { get; set; }
    }

    public class PendingPayments
    {
        public int PaymentId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime SchedulePaymentDate { get; set; }
        public string PaymentType { get; set; }
        public string EmailAddress { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal FeeAmount { get; set; }
        public string DebitName { get; set; }
        public string LoanNumber { get; set; }
        public string DebitRouting { get; set; }
        public string DebitAccount { get; set; }
        /// <summary>
        /// Status and TransferType are raw ints with no range check here, so any int can be stored.
        /// </summary>
        public int Status { get; set; }
        public int TransferType { get; set; }
        /// <summary>
        /// Splits and CustomPaymentInformation start null, like the other collections.
        /// </summary>
        public IList<Split> Splits { get; set; }
        public IList<CustomPaymentInformation> CustomPaymentInformation { get; set; }
    }

    public class QuickPayDTO
    {
        /// <summary>
        /// The property shares its type's name. This is legal C#, and code inside the class that
        /// uses the name means the property.
        /// </summary>
        public TotalAmountToBeWithdrawn TotalAmountToBeWithdrawn { get; set; }
        public QuickPayFields QuickPayFields { get; set; }
        public QuickPayFieldsDisplayStatus QuickPayFieldsDisplayStatus { get; set; }
        public List<QuickPayItem> QuickPayItems { get; set; }
        public bool HasQuickPaySetUp { get; set; }
        public bool PaymentAllowedFlagWeb { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Stored next to Succeeded and ErrorMessage, but nothing here keeps the three consistent
        /// with one another.
        /// </summary>
        public int ResponseCode { get; set; }
        public bool Succeeded { get; set; }
    }

    public class TotalAmountToBeWithdrawn
    {
        public string TotalAmountToBeWithdrawnLabel { get; set; }
        /// <summary>
        /// The amount is a string here, not a decimal, so any formatting is done before it is set.
        /// </summary>
        public string TotalAmountToBeWithdrawnValue { get; set; }
    }

    /// <summary>
    /// There is a fixed count of ten label and value string pairs. Showing more rows means adding
    /// properties, and unused slots simply stay null.
    /// </summary>
    public class QuickPayFields
    {
        public string QuickPayLabel1 { get; set; }
        public string QuickPayValue1 { get; set; }
        public string QuickPayLabel2 { get; set; }
        public string QuickPayValue2 { get; set; }
        public string QuickPayLabel3 { get; set; }
        public string QuickPayValue3 { get; set; }
        public string QuickPayLabel4 { get; set; }
        public string QuickPayValue4 { get; set; }
        public string QuickPayLabel5 { get; set; }
        public string QuickPayValue5 { get; set; }
        public string QuickPayLabel6 { get; set; }
        public string QuickPayValue6 { get; set; }
        public string QuickPayLabel7 { get; set; }
        public string QuickPayValue7 { get; set; }
        public string QuickPayLabel8 { get; set; }
        public string QuickPayValue8 { get; set; }
        public string QuickPayLabel9 { get; set; }
        public string QuickPayValue9 { get; set; }
        public string QuickPayLabel10 { get; set; }
        public string QuickPayValue10 { get; set; }
    }
}
