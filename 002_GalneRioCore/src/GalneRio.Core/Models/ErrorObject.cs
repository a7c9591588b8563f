using System;

namespace GalneRio.Core.Models
{
    using Utilities = GalneRio.Utilities;
    public class ErrorObject
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Confirmation { get; set; }
        public string Cancel { get; set; }

        public ErrorObject(
            string Title = "Error",
            string Description = "Error Description",
            String Confirmation = "OK",
            String Cancel = "Cancel"
        )
        {
            Initialize(Title, Description, Confirmation, Cancel);
        }
        private void Initialize(string t , string d, string c, string cn)
        {
            Title = Utilities.RegexUtilities.SanitizeString(t);
            Description = Utilities.RegexUtilities.SanitizeString(d);
            Confirmation = Utilities.RegexUtilities.SanitizeString(c);
            Cancel = Utilities.RegexUtilities.SanitizeString(cn);
        }
    }
}
