using GalneRio.Core.Interfaces;
using Xamarin.Essentials;

namespace GalneRio.Droid.Services
{
    /// <summary>
    /// Opens a web page in the device's browser, shown over the app (Chrome Custom Tabs when available)
    /// </summary>
    public class AndroidNativeBrowserService : INativeBrowserService
    {
        public void LaunchNativeEmbeddedBrowser(string url)
        {
            // Not awaited: returns before the browser opens, and the caller sees no launch
            // failure.
            Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }
    }
}
