/*
 * Declares string accessors for the app's version number, build number and name.
 */
namespace GalneRio.Core.Interfaces
{
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
        string GetBuildNumber();
        string GetAppName();
    }
}
