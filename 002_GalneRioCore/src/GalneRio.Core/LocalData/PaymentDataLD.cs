/*
 * Caches one payment record per loan number, because the loan number is the primary key and a
 * second row with the same number conflicts.
 */
using System;
using GalneRio.Core.Models;
using SQLite;

namespace GalneRio.LocalData
{
    [Table("PaymentDataLD")]
    public class PaymentDataLD : LocalTableBase
    {
        [PrimaryKey]
        public string LoanNumber { get; set; }

        public String PaymentDate { get; set; }

        public Decimal PayAmount { get; set; }

        public Decimal Principal { get; set; }

        public Decimal InterestPayment { get; set; }
    }
}
