/*
 * Declares one method that opens a given URL in an embedded native browser.
 */
namespace GalneRio.Core.Interfaces
{
    public interface INativeBrowserService
    {
        void LaunchNativeEmbeddedBrowser(string url);
    }
}
