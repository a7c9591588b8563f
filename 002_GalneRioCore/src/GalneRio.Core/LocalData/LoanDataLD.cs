/*
 * A local SQLite row for one loan: borrower, property and mailing addresses, phone numbers,
 * payment and balance figures, and terms, plus the cache fields inherited from LocalTableBase.
 * LoanServices reads these rows to build the loan list and the loan edit form.
 */
using System;
using SQLite;

namespace GalneRio.LocalData
{
    [Table("LoanDataLD")]
    public class LoanDataLD : LocalTableBase
    {
        /// <summary>
        /// One row per loan number; LoanServices looks rows up by it.
        /// </summary>
        [PrimaryKey]
        public string LoanNumber { get; set; }

        public string BorrowerFullName { get; set; }

        public string Attention { get; set; }

        /// <summary>
        /// Also serves as the loan's display name in LoanServices.GetLoans.
        /// </summary>
        public string PropertyStreet { get; set; }

        public string PropertyCity { get; set; }

        public string PropertyState { get; set; }

        public string PropertyZipCode { get; set; }

        public string MailingStreet { get; set; }

        public string MailingCity { get; set; }

        public string MailingState { get; set; }

        public string MailingZipCode { get; set; }

        public string HomePhone { get; set; }

        public string WorkPhone { get; set; }

        public string CellPhone { get; set; }

        public string Fax { get; set; }

        /// <summary>
        /// Dates in this table are stored as text, not as DateTime.
        /// </summary>
        public string NextPaymentDue { get; set; }

        public string LastPaymentDate { get; set; }

        /// <summary>
        /// Money figures are decimal, so cents are kept exactly.
        /// </summary>
        public Decimal TotalDue { get; set; }

        public Decimal PreviousPaymentReceived { get; set; }

        public Decimal PendingPayment { get; set; }

        public string LienType { get; set; }

        public string LoanTerm { get; set; }

        public Decimal OrigLoanAmount { get; set; }

        public Decimal UnpaidPrincipalBal { get; set; }

        public Decimal EscrowBal { get; set; }

        public string LoanOrigDate { get; set; }

        public string FirstPaymentDate { get; set; }

        public string LoanMaturityDate { get; set; }

        public double CurrentInterestRate { get; set; }

        /// <summary>
        /// Stored as an int and copied as is into LoanEdit.QuickPay.
        /// </summary>
        public int QuickPay { get; set; }

        public int ProblemLoan { get; set; }

        public int IsFullyLoaded { get; set; }
    }
}
