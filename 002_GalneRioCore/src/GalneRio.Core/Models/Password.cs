/*
 * Old and new password strings, with no rule tying them together here.
 */
namespace GalneRio.Core.Models
{
    public class Password
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
