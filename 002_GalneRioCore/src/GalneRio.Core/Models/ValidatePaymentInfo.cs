/*
 * Collects a payment's data: payer, amount, the current and previous dates, the additional
 * principal, escrow and CCFDonation amounts, and bank routing, account, type and nickname.
 * WalletId is nullable, so it can be left unset. Also holds the CreateNewProfile flag, the loan
 * profile and the pending payments.
 */
using System;
using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    public class ValidatePaymentInfo
    {
        public string PayerName { get; set; }
        public decimal PaymentAmount { get; set; }
        public DateTime PaymentDate { get; set; }
        public DateTime PreviousPaymentDate { get; set; }
        public decimal AdditionalPrincipal { get; set; }
        public decimal AdditionalEscrow { get; set; }
        public decimal CCFDonation { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankAccountType { get; set; }
        public string AccountNickName { get; set; }
        public int? WalletId { get; set; }
        public bool CreateNewProfile { get; set; }
        public LoanProfile LoanProfile { get; set; }
        public IList<PendingPayments> PendingPayments { get; set; }
    }
}
