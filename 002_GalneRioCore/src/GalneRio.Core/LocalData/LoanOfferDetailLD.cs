/*
 * Stores one loan offer summary per row, with the offer's detail items kept in a single string
 * column and several object-typed properties left out of the table.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace GalneRio.LocalData
{
    [Table("LoanOfferDetailLD")]
    public class LoanOfferDetailLD : LocalTableBase
    {
        [PrimaryKey, AutoIncrement]
        public int LoanOfferDetailID { get; set; }

        public int LoanTypeId { get; set; }

        public string LoanTypeDisclaimer { get; set; }

        public string LnOfferDetailItemsBlobbed { get; set; }

        public int MarketingLoanTemplateTypeId { get; set; }
        public string LoanNumber { get; set; }

        /// <summary>
        /// Ignored properties are not stored, so they come back null on every row read from the
        /// database.
        /// </summary>
        [Ignore] public object IsUserInterested { get; set; }
        [Ignore] public object UserRespondedDate { get; set; }
        [Ignore] public object LODetail { get; set; }
        public string BorrowerFirstName { get; set; }
        [Ignore] public object CRMOpportunityId { get; set; }
        [Ignore] public object ViewName { get; set; }
        public int IsUserActionNeeded { get; set; }
    }
}
