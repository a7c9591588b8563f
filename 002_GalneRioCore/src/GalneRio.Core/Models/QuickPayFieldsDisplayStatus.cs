/*
 * Ten independent flags, QuickPayLabel1 through QuickPayLabel10, all false by default. This class
 * does not say which field each number belongs to.
 */
namespace GalneRio.Core.Models
{
    public class QuickPayFieldsDisplayStatus
    {
        public bool QuickPayLabel1 { get; set; }
        public bool QuickPayLabel2 { get; set; }
        public bool QuickPayLabel3 { get; set; }
        public bool QuickPayLabel4 { get; set; }
        public bool QuickPayLabel5 { get; set; }
        public bool QuickPayLabel6 { get; set; }
        public bool QuickPayLabel7 { get; set; }
        public bool QuickPayLabel8 { get; set; }
        public bool QuickPayLabel9 { get; set; }
        public bool QuickPayLabel10 { get; set; }
    }
}
