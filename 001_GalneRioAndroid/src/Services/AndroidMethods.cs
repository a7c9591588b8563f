using GalneRio.Core.DS;
using GalneRio.Droid.Services;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidMethods))]
namespace GalneRio.Droid.Services
{
    /// <summary>
    /// Closes the app: finishes the activity that shows it
    /// </summary>
    public class AndroidMethods : IAndroidMethods
    {
        public void CloseApp()
        {
            // Does nothing when no activity is tracked; finishing ends this screen, not the
            // process.
            CrossCurrentActivity.Current.Activity?.Finish();
        }
    }
}
