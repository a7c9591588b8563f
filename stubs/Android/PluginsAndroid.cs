// Stands in for the Android side of the plug-ins (not served): Rg.Plugins.Popup's Popup.Init, Xamarin.Essentials'
// Platform, Plugin.InputKit's Config.Init, Plugin.CurrentActivity, Plugin.Fingerprint's SetCurrentActivityResolver,
// ImageCircle's and HtmlLabel's renderer initialisers. They keep what they are given; nothing draws.
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static Context Context { get; private set; }

        public static void Init(Context context, Bundle bundle)
        {
            Context = context;
        }
    }
}

namespace Rg.Plugins.Popup.Droid.Renderers
{
    // Only imported by the app; this keeps the namespace in the assembly.
    static class NamespaceMarker
    {
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        // Answers to permission requests go to the requests Essentials made; it makes none here.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

namespace Plugin.InputKit.Platforms.Droid
{
    public static class Config
    {
        public static void Init(Context context, Bundle bundle)
        {
        }
    }
}

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation
    {
        public Activity Activity { get; set; }

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
        }
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprintAndroid
    {
        public static Func<Activity> CurrentActivityResolver { get; private set; }

        extension(CrossFingerprint)
        {
            public static void SetCurrentActivityResolver(Func<Activity> resolver)
            {
                CurrentActivityResolver = resolver;
            }
        }
    }
}

namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace LabelHtml.Forms.Plugin.Droid
{
    public static class HtmlLabelRenderer
    {
        public static void Initialize()
        {
        }
    }
}
