// Stands in for the lender's backend web API, which cannot be had: the data it keeps (seeded from seed.json)
// and the request bodies the app sends (shapes of the app's DTOs; JSON names as the app's Newtonsoft writes them).
using System;
using System.Collections.Generic;

namespace GalneRio.Server
{
    public class Data
    {
        public string MinVersionAndroid { get; set; }
        public string MinVersionIOS { get; set; }
        public List<decimal> DonationAmounts { get; set; } = new List<decimal>();
        public Dictionary<string, string> Banks { get; set; } = new Dictionary<string, string>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Loan> Loans { get; set; } = new List<Loan>();
        public List<Wallet> Wallets { get; set; } = new List<Wallet>();
        public List<Activity> Activities { get; set; } = new List<Activity>();
        public List<Offer> Offers { get; set; } = new List<Offer>();
        public List<Payment> Payments { get; set; } = new List<Payment>();
        public List<string> Logs { get; set; } = new List<string>();
    }

    public class User
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public bool GeneralEmailOptIn { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string Last4Ssn { get; set; }
        public string CellPhone { get; set; }
        public string HomePhone { get; set; }
        public List<SecurityQuestion> SecurityQuestions { get; set; } = new List<SecurityQuestion>();
    }

    public class SecurityQuestion
    {
        public string Question { get; set; }
        public string Answer { get; set; }
    }

    public class Address
    {
        public string Attention { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
    }

    public class Loan
    {
        public string LoanNumber { get; set; }
        public string UserName { get; set; }
        public string BorrowerFullName { get; set; }
        public string CoBorrowerName { get; set; }
        public int Status { get; set; }                 // the app's LoanStatus: 0 Active, 2 Problem
        public Address Property { get; set; }
        public Address Mailing { get; set; }
        public string HomePhone { get; set; }
        public string WorkPhone { get; set; }
        public string CellPhone { get; set; }
        public string Fax { get; set; }
        public decimal OriginalLoanAmount { get; set; }
        public decimal PrincipalBalance { get; set; }
        public decimal EscrowBalance { get; set; }
        public decimal InterestRate { get; set; }       // percent
        public string OriginationDate { get; set; }
        public string FirstPaymentDate { get; set; }
        public string MaturityDate { get; set; }
        public int NextDueInDays { get; set; }
        public DateTime NextDueDate { get; set; }
        public decimal MonthlyPrincipalInterest { get; set; }
        public decimal MonthlyEscrow { get; set; }
        public decimal PastDueAmount { get; set; }
        public decimal LateChargeAmount { get; set; }
        public decimal OtherFees { get; set; }
        public decimal LastPaymentAmount { get; set; }
        public int LastPaymentDaysAgo { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public bool PaymentAllowedWeb { get; set; }
        public decimal MaximumPaymentWeb { get; set; }
        public decimal ConvenienceFee { get; set; }
        public bool CcfEligible { get; set; }
        public decimal CcfPriorMonthAmount { get; set; }
        public decimal CcfYearToDateAmount { get; set; }
        public QuickPaySetup QuickPay { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    public class QuickPaySetup
    {
        public int WalletId { get; set; }
        public decimal AdditionalPrincipal { get; set; }
        public decimal AdditionalEscrow { get; set; }
        public decimal Donation { get; set; }
    }

    public class Wallet
    {
        public int WalletId { get; set; }
        public string LoanNumber { get; set; }
        public string AccountNickname { get; set; }
        public string BankAccountType { get; set; }
        public string DebitRouting { get; set; }
        public string DebitAccount { get; set; }
        public int CreatedDaysAgo { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    public class Activity
    {
        public string LoanNumber { get; set; }
        public int DaysAgo { get; set; }
        public DateTime Date { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal PrincipalAmount { get; set; }
        public decimal InterestAmount { get; set; }
        public decimal EscrowAmount { get; set; }
        public decimal LateChargeAmount { get; set; }
        public decimal FeeAmount { get; set; }
        public string TransactionTypeCode { get; set; }
        public string Description { get; set; }
    }

    public class Offer
    {
        public string LoanNumber { get; set; }
        public int MarketingLoanTemplateTypeId { get; set; }
        public int LoanTypeId { get; set; }
        public string LoanTypeDisclaimer { get; set; }
        public string TargetType { get; set; }
        public decimal NewRate { get; set; }
        public int NewTerm { get; set; }
        public decimal Apr { get; set; }
        public decimal MaxCashOutAmount { get; set; }
        public bool? IsUserInterested { get; set; }
        public DateTime? UserRespondedDate { get; set; }
        public string LoanOfficerName { get; set; }
        public string CRMOpportunityId { get; set; }
    }

    public class Payment
    {
        public int OneTimePaymentId { get; set; }
        public string ConfirmationNumber { get; set; }
        public string LoanNumber { get; set; }
        public string UserName { get; set; }
        public string Channel { get; set; }             // OTP or QuickPay
        public DateTime CreatedDate { get; set; }
        public DateTime ScheduledPaymentDate { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal AdditionalPrincipal { get; set; }
        public decimal AdditionalEscrow { get; set; }
        public decimal Donation { get; set; }
        public decimal ConvenienceFee { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public int? WalletId { get; set; }
        public string EmailAddress { get; set; }
        public string DebitName { get; set; }
        public string Status { get; set; }              // Pending or Posted
        public decimal SubTotal => PaymentAmount + AdditionalPrincipal + AdditionalEscrow;
        public decimal Total => SubTotal + Donation + ConvenienceFee;
    }

    // request bodies, as the app sends them
    public class AuthRequest { public string User { get; set; } public string Password { get; set; } }
    public class LoanNumbersRequest { public List<string> LoanNumbers { get; set; } }
    public class OfferAnswer
    {
        public int MarketingLoanTypeId { get; set; }
        public string LoanNumber { get; set; }
        public bool IsUserInterested { get; set; }
        public string LoanOfficerName { get; set; }
        public int MarketingLoanTemplateTypeId { get; set; }
    }
    public class PaymentRequest    // ValidatePaymentInfo and InsertUserPaymentDTO share these names
    {
        public string LoanNumber { get; set; }
        public LoanRef LoanProfile { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal AdditionalPrincipal { get; set; }
        public decimal AdditionalEscrow { get; set; }
        public decimal PaymentAdditionalPrincipal { get; set; }
        public decimal PaymentAdditionalEscrow { get; set; }
        public decimal CCFDonation { get; set; }
        public decimal PaymentDonation { get; set; }
        public DateTime PaymentDate { get; set; }
        public DateTime ScheduledPaymentDate { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public string AccountNickName { get; set; }
        public int? WalletId { get; set; }
        public bool CreateNewProfile { get; set; }
        public bool SavePaymentForQuickPay { get; set; }
        public string EmailAddress { get; set; }
        public string DebitName { get; set; }
        public string PayerName { get; set; }
    }
    public class LoanRef { public string LoanNumber { get; set; } }
    public class QuickPayRequest
    {
        public string LoanNumber { get; set; }
        public bool DoNotApplyCCF { get; set; }
        public bool DoNotApplyAdditionalPrincipal { get; set; }
        public bool DoNotApplyAdditionalEscrow { get; set; }
    }
    public class PasswordRequest { public string OldPassword { get; set; } public string NewPassword { get; set; } }
    public class EmailRequest { public string Email { get; set; } public bool GeneralEmailOptIn { get; set; } }
    public class LoanEditRequest    // LoanEdit; a MyAccount body (no LoanNumber) changes the user's contact info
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
        public string Email { get; set; }
    }
    public class LogRequest { public int Level { get; set; } public string Message { get; set; } }
}
