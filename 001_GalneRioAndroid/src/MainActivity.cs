/*
 * Sets up the launcher activity that starts the Xamarin.Forms app. It hooks logging for unhandled
 * exceptions, initialises the platform plugins, and gives the shared SessionManager its timeout
 * and expiry callback before loading App. After startup, every user interaction extends the
 * session. When the session expires, an alert is shown and a log-off message is sent through
 * MessagingCenter. Permission results are passed on to Xamarin.Essentials so its pending requests
 * can finish.
 */
using Android.App;
using Android.Content.PM;

namespace GalneRio.Droid
{
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V7.App;
    using GalneRio.Configuration;
    using GalneRio.Core.Enumerator;
    using GalneRio.Core.Helper;
    using GalneRio.Core.Models;
    using GalneRio.Droid.Services;
    using GalneRio.Utilities;
    using LabelHtml.Forms.Plugin.Droid;
    using ImageCircle.Forms.Plugin.Droid;
    using Plugin.CurrentActivity;
    using Plugin.Fingerprint;
    using Plugin.InputKit.Platforms.Droid;
    using Rg.Plugins.Popup;
    using System;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    [Activity(
       Label = "Fenlador",
       ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
       Icon = "@drawable/icon",
       LaunchMode = LaunchMode.SingleInstance,
       MainLauncher = true,
       ScreenOrientation = ScreenOrientation.Portrait,
       Theme = "@style/SplashTheme")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Removing the handler before adding it keeps it attached only once if OnCreate runs
            // again on the same instance.
            AndroidEnvironment.UnhandledExceptionRaiser -= OnUnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser += OnUnhandledException;

            // This must come before anything that reads CrossCurrentActivity.Current.Activity,
            // such as the width calculation or the fingerprint resolver.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            // The tab and toolbar layouts are assigned before base.OnCreate, which reads them when
            // it builds the activity.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            // This replaces the splash theme from the Activity attribute before any views are
            // inflated.
            SetTheme(Resource.Style.MainTheme);

            DependencyService.Register<AndroidNativeBrowserService>();

            CrossFingerprint.SetCurrentActivityResolver(() => this);

            var configuration = new ConfigurationState();

            // SessionTimeMins is read as minutes, so a value of 15 gives a 15-minute inactivity
            // window.
            SessionManager.Instance.SessionDuration = TimeSpan.FromMinutes(configuration.SessionTimeMins);
            SessionManager.Instance.OnSessionExpired = HandleSessionExpired;

            Config.Init(this, savedInstanceState);
            ImageCircleRenderer.Init();

            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Popup.Init(this, savedInstanceState);

            // The earlier resolver always returned this instance; this one asks for whichever
            // activity is current at the time of the call.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            StartActivity(typeof(MainActivity));
            HtmlLabelRenderer.Initialize();
            Forms.Init(this, savedInstanceState);

            LoadApplication(new App());
        }

        /// <summary>
        /// Only the exception message is logged. If logging itself fails, that failure is swallowed
        /// so this handler never throws.
        /// </summary>
        private void OnUnhandledException(object sender, RaiseThrowableEventArgs e)
        {
            try
            {                
                GalneRio.Core.Utilities.UserUtil.WriteLog("MainActivityException", LogLevel.Error, $"(1)AndroidMain: Error in Main. Token is not null or empty. Err={e.Exception.Message}");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each touch or key event restarts the inactivity countdown, so expiry is measured from
        /// the last interaction.
        /// </summary>
        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
            SessionManager.Instance.ExtendSession();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The alert is shown first, then "LogOffClicked" is sent with the string sender
        /// "SlidingMenuPage". Any subscribers filtering on a string sender carry out the log-off.
        /// </summary>
        private void HandleSessionExpired(object sender, EventArgs e)
        {
            ErrorHandler.DisplayAlert(new ErrorObject("Login", "You have been logged out due to inactivity", "OK", "Cancel"));
            MessagingCenter.Send<string>("SlidingMenuPage", "LogOffClicked");
        }
    }
}
