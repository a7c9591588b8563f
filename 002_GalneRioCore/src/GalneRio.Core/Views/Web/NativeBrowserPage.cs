/*
 * Hosts no content of its own; building the page fetches the platform browser service and has it
 * open the given URL in a native embedded browser.
 */
using GalneRio.Core.Interfaces;
using GalneRio.Core.Resources;

using Xamarin.Forms;

namespace GalneRio.Core.Views.Web
{
    public class NativeBrowserPage : ContentPage
    {
        INativeBrowserService service;
        public string PageTitle { get; set; }

        public string Url { get; set; }

        public string PageSource { get; set; }

        public NativeBrowserPage(string UrlPage)
        {
            service = DependencyService.Get<INativeBrowserService>();
            // Without a registered platform implementation, nothing is launched and the page stays
            // empty.
            if (service == null) return;

            service.LaunchNativeEmbeddedBrowser(UrlPage);
        }



    }
}
