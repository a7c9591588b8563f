/*
 * One quick pay row, separate from the QuickPayItem nested in QuickPayViewModel2 that CustomSwiper
 * binds.
 */
namespace GalneRio.Core.Models
{
    public class QuickPayItem
    {
        public string FieldName { get; set; }
        public string LabelText { get; set; }
        public string ValueText { get; set; }
        public bool IsOptional { get; set; }
        public bool DefaultToggle { get; set; }
    }
}
