/*
 * Keeps one user name and password in platform secure storage and returns them after a fingerprint
 * scan through the fingerprint plugin. Both values sit under fixed keys, so saving again
 * overwrites the pair and deleting clears both.
 */
using System.Threading.Tasks;
using GalneRio.Core.Interfaces;
using GalneRio.Core.Models;
using GalneRio.Droid.Services;
using Plugin.Fingerprint;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(Security_Android))]
namespace GalneRio.Droid.Services
{
    /// <summary>
    /// Fingerprint sign-in: the device's fingerprint reader, and the credentials it unlocks kept in secure storage
    /// </summary>
    public class Security_Android : ISecurity
    {
        public async Task<bool> AuthenticateFingerprint()
        {
            var result = await CrossFingerprint.Current.AuthenticateAsync("Sign in with your fingerprint");
            // Only a successful scan counts; any other outcome gives false.
            return result.Authenticated;
        }

        public bool SaveCredentials(string userName, string password)
        {
            // Wait rethrows a failed write as an AggregateException, so the true below means both
            // writes finished.
            SecureStorage.SetAsync("FingerprintUserName", userName).Wait();
            SecureStorage.SetAsync("FingerprintPassword", password).Wait();
            return true;
        }

        public void DeleteCredentials()
        {
            SecureStorage.Remove("FingerprintUserName");
            SecureStorage.Remove("FingerprintPassword");
        }

        public async Task<Credentials> GetCredentials()
        {
            var userName = await SecureStorage.GetAsync("FingerprintUserName");
            // Null when no user name is saved; the password is read only when a user name exists.
            return userName == null ? null : new Credentials { Username = userName, Password = await SecureStorage.GetAsync("FingerprintPassword") };
        }
    }
}
