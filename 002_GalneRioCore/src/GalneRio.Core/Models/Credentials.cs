/*
 * A user name and password pair with no validation; both are null until set.
 */
namespace GalneRio.Core.Models
{
    public class Credentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
