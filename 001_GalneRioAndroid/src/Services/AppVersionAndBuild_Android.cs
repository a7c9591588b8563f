using GalneRio.Core.Interfaces;
using GalneRio.Droid.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppVersionAndBuild_Android))]
namespace GalneRio.Droid.Services
{
    /// <summary>
    /// The version, build and name of the installed app (from its package: versionName, versionCode and label)
    /// </summary>
    public class AppVersionAndBuild_Android : IAppVersionAndBuild
    {
        /// <summary>
        /// All three values come from the installed package, so they change only with a new build
        /// or install.
        /// </summary>
        public string GetVersionNumber()
        {
            return AppInfo.VersionString;
        }

        public string GetBuildNumber()
        {
            return AppInfo.BuildString;
        }

        public string GetAppName()
        {
            return AppInfo.Name;
        }
    }
}
