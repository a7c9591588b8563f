using Xamarin.Essentials;

namespace GalneRio.Core.Helper
{
    public static class Connectivity
    {
        /// <summary>
        /// Check that the device can reach the internet
        /// </summary>
        /// <returns>true = internet access; false = no or limited access</returns>
        public static bool CheckRemoteReachability()
        {
            return Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
