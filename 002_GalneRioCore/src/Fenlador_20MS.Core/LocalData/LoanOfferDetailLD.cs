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

        [TextBlob ("LnOfferDetailItemsBlobbed")]
        public string LnOfferDetailItemsBlobbed { get; set; }

        public int MarketingLoanTemplateTypeId { get; set; }
        public string LoanNumber { get; set; }

        public object IsUserInterested { get; set; }
        public object UserRespondedDate { get; set; }
        public object LODetail { get; set; }
        public string BorrowerFirstName { get; set; }
        public object CRMOpportunityId { get; set; }
        public object ViewName { get; set; }
        public int IsUserActionNeeded { get; set; }
    }
}
