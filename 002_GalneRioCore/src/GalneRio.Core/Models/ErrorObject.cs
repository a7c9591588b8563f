/*
 * Builds an error message with a title, a description and confirm and cancel labels, each with a
 * default supplied through optional constructor parameters.
 */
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
        /// <summary>
        /// Every value, defaults included, passes through SanitizeString before it is stored, but
        /// values assigned later through the public setters skip that step.
        /// </summary>
        private void Initialize(string title, string description, string confirmation, string cancel)
        {
            Title = Utilities.RegexUtilities.SanitizeString(title);
            Description = Utilities.RegexUtilities.SanitizeString(description);
            Confirmation = Utilities.RegexUtilities.SanitizeString(confirmation);
            Cancel = Utilities.RegexUtilities.SanitizeString(cancel);
        }
    }
}
