// Stands in for Mono.Android's Android.App, Android.Content(.PM/.Res), Android.OS, Android.Runtime and Android.Util
// (Xamarin.Android, not served): a Context with resources, an Activity whose lifecycle a host drives through
// Instrumentation, and the attributes, enums and events MainActivity uses.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Content
{
    public class Context
    {
        static readonly Resources resources = new Resources();
        static readonly AssetManager assets = new AssetManager();

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual Resources Resources => resources;

        public virtual AssetManager Assets => assets;

        public int ThemeResId { get; private set; }

        /// <summary>
        /// This stub only records the id, unlike Android, which applies the theme to the context.
        /// </summary>
        public virtual void SetTheme(int resid)
        {
            ThemeResId = resid;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        FontScale = 1073741824
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        // Font scale of the device settings (1 = normal text size).
        public static float FontScale { get; set; } = 1f;

        // The screen's metrics, as Xamarin.Essentials reports the main display.
        public DisplayMetrics DisplayMetrics
        {
            get
            {
                var display = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
                return new DisplayMetrics
                {
                    Density = (float)display.Density,
                    ScaledDensity = (float)display.Density * FontScale,
                    DensityDpi = (int)Math.Round(display.Density * 160),
                    WidthPixels = (int)display.Width,
                    HeightPixels = (int)display.Height
                };
            }
        }
    }

    // The app package's assets: the Assets folder beside the app.
    public class AssetManager
    {
        /// <summary>
        /// In this stub, the file comes from an Assets folder under the app's base directory,
        /// unlike Android, which opens it from the installed package's assets.
        /// </summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density { get; set; }

        public int DensityDpi { get; set; }

        public float ScaledDensity { get; set; }

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }
    }
}

namespace Android.OS
{
    // Saved instance state; a first start has none (null).
    public class Bundle
    {
        /// <summary>
        /// This stub holds only strings, unlike Android's Bundle, which holds many value types.
        /// </summary>
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value : null;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        // An exception nobody caught on the main thread: the handlers see it first.
        public static bool RaiseThrowable(Exception exception)
        {
            var args = new RaiseThrowableEventArgs(exception);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public string Icon { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public bool MainLauncher { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public string Theme { get; set; }
    }

    public class Application : Context
    {
        static readonly Application application = new Application();

        // The process's application context.
        public static Context Context => application;

        public override Context ApplicationContext => application;
    }

    public class ActionBar
    {
        public Drawable BackgroundDrawable { get; private set; }

        public void SetBackgroundDrawable(Drawable d)
        {
            BackgroundDrawable = d;
        }
    }

    public class Activity : Context
    {
        public virtual ActionBar ActionBar { get; } = new ActionBar();

        public bool IsFinishing { get; private set; }

        // Activities this one asked Android to start, in order.
        public List<Type> StartedActivities { get; } = new List<Type>();

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnUserInteraction()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// This stub only appends the type to StartedActivities, unlike Android, which creates and
        /// starts the activity.
        /// </summary>
        public void StartActivity(Type type)
        {
            StartedActivities.Add(type);
        }

        /// <summary>
        /// This stub only sets IsFinishing, unlike Android, which goes on to pause, stop and
        /// destroy the activity.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
        }
    }

    // What Android uses to drive an activity's lifecycle; a host calls it as Android would.
    public class Instrumentation
    {
        public virtual void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            activity.OnCreate(icicle);
        }
    }
}
