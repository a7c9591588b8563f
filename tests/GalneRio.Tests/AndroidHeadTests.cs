/*
 * Runs the Android head inside the test process. Each test builds MainActivity, drives OnCreate
 * through Instrumentation, pumps the Xamarin.Forms dispatcher with Device.RunUntilIdle, and then
 * checks the page tree, static platform settings, session-expiry alerts and custom renderers. The
 * tests share process-wide state: DependencyService registrations, the popup stack, Page.Alerts,
 * SessionManager.Instance and DeviceDisplay. For that reason the constructor resets this state
 * before every test and the collection runs the tests one at a time. StartApp comes first in each
 * test because the assertions read Application.Current and the activity it creates. WaitFor polls
 * for results that arrive later from timers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.InputMethods;
using GalneRio.Core.Configuration;
using GalneRio.Core.Controls;
using GalneRio.Core.Helper;
using GalneRio.Core.Interfaces;
using GalneRio.Core.Views;
using GalneRio.Droid;
using GalneRio.Droid.CustomRenderer;
using GalneRio.Droid.Renderer;
using GalneRio.Droid.Services;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ReturnType = GalneRio.Core.Controls.ReturnType;

namespace GalneRio.Tests
{
    /// <summary>
    /// Groups every class in the AndroidHead collection into one serial run, since they all change
    /// the same static Forms and session objects; in parallel, one test's alerts or session timer
    /// could show up in another.
    /// </summary>
    [CollectionDefinition("AndroidHead", DisableParallelization = true)]
    public class AndroidHeadCollection
    {
    }

    // The Android head: Android creates MainActivity and calls OnCreate, which starts the app.
    [Collection("AndroidHead")]
    public class AndroidHeadTests
    {
        /// <summary>
        /// The tests detect expiry by comparing alert messages to this text with ==, so it must
        /// match the shown message exactly.
        /// </summary>
        const string InactivityMessage = "You have been logged out due to inactivity";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It drops
        /// earlier dependency registrations, closes popups without animation, and empties the
        /// recorded alerts so that Page.Alerts holds only this test's alerts. Wait() blocks until
        /// the popups are gone.
        /// </summary>
        public AndroidHeadTests()
        {
            DependencyService.Reset();
            PopupNavigation.Instance.PopAllAsync(false).Wait();
            Page.Alerts.Clear();
        }

        /// <summary>
        /// Creates the activity and runs OnCreate with no saved state, as on a cold start, then
        /// drains queued work. The assertion fails the test if the dispatcher does not become idle,
        /// so no test continues on a half-started app.
        /// </summary>
        static MainActivity StartApp()
        {
            var activity = new MainActivity();
            new Instrumentation().CallActivityOnCreate(activity, null);
            Assert.True(Device.RunUntilIdle());
            return activity;
        }

        /// <summary>
        /// Polls condition until it holds or timeoutMs passes. Between checks it pumps the
        /// dispatcher for up to 50 ms and sleeps 20 ms so timer callbacks can post their work. The
        /// return re-evaluates condition, so a condition that turns true right at the deadline
        /// still counts. Example: with the default 5000 ms, a condition still false 5 s after the
        /// call makes WaitFor return false and the caller's Assert.True fail.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int timeoutMs = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Device.RunUntilIdle(50);
                Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void OnCreate_ShowsTheLoginPage_InsideTheMenuPage()
        {
            var activity = StartApp();

            // The main page must be a BasePage whose master is the sliding menu and whose detail
            // is a navigation stack with the login page on top. HasAppeared shows that the page's
            // appearing step actually ran while StartApp drained the queue.
            var basePage = Assert.IsType<BasePage>(Xamarin.Forms.Application.Current.MainPage);
            Assert.IsType<SlidingMenuPage>(basePage.Master);
            var detail = Assert.IsType<NavigationPage>(basePage.Detail);
            var login = Assert.IsType<LoginPage>(detail.CurrentPage);
            Assert.True(login.HasAppeared);

            // what OnCreate set up on the way
            Assert.Same(activity, CrossCurrentActivity.Current.Activity);
            Assert.Same(activity, Forms.Context);
            Assert.Equal(Resource.Layout.Tabbar, FormsAppCompatActivity.TabLayoutResource);
            Assert.Equal(Resource.Layout.Toolbar, FormsAppCompatActivity.ToolbarResource);
            Assert.Equal(Resource.Style.MainTheme, activity.ThemeResId);
            // The session length comes from SessionTimeMins in minutes; for example, a configured
            // 15 must give a SessionDuration of 15 minutes.
            Assert.Equal(TimeSpan.FromMinutes(new GalneRio.Configuration.ConfigurationState().SessionTimeMins), SessionManager.Instance.SessionDuration);
            Assert.IsType<AndroidNativeBrowserService>(DependencyService.Get<INativeBrowserService>());

            // the app's database is a file in the app's data folder, named by the configuration
            string database = ConfigurationManager.GetEnvConfig().Infrastructure.SQLiteDatabase;
            // Checks that starting the app created the SQLite file, found by joining the app data
            // folder with the configured file name.
            Assert.True(File.Exists(Path.Combine(FileSystem.AppDataDirectory, database)));

            // back on the login page closes the app
            login.SendBackButtonPressed();
            // IsFinishing becomes true once the activity is asked to finish. So a back press on
            // the root login page must end the activity rather than pop a page.
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public void SessionExpiry_ShowsItsAlert_AndGoesBackToTheLoginPage()
        {
            StartApp();
            var basePage = (BasePage)Xamarin.Forms.Application.Current.MainPage;
            // Kept so the test can later show that expiry puts a new login page on the stack
            // instead of returning to this one.
            var firstLogin = ((NavigationPage)basePage.Detail).CurrentPage;

            // the user opens Help (it shows the installed app's version and build) and stays there
            App.Navigation.PushAsync(new HelpPage());
            // PushAsync is not awaited; draining the dispatcher completes the push before the Help
            // page is inspected.
            Device.RunUntilIdle();
            var help = Assert.IsType<HelpPage>(((NavigationPage)basePage.Detail).CurrentPage);
            Assert.Equal("1.0", help.FindByName<Label>("lblVersionNumber").Text);
            Assert.Equal("1", help.FindByName<Label>("lblBuildNumber").Text);

            // Shortens the shared singleton's session to 300 ms so expiry comes well within
            // WaitFor's 5 s limit.
            SessionManager.Instance.SessionDuration = TimeSpan.FromMilliseconds(300);
            SessionManager.Instance.StartTrackSessionAsync();

            // Expiry is raised from a timer, so the test polls for the alert. The RunUntilIdle
            // that follows lets the navigation queued after the alert finish before the page stack
            // is checked.
            Assert.True(WaitFor(() => Page.Alerts.Any(a => a.Message == InactivityMessage)));
            Assert.True(Device.RunUntilIdle());

            var alert = Page.Alerts.Single(a => a.Message == InactivityMessage);
            Assert.Equal("Login", alert.Title);
            Assert.Equal("OK", alert.Cancel);
            var login = Assert.IsType<LoginPage>(((NavigationPage)basePage.Detail).CurrentPage);
            // NotSame shows that a fresh LoginPage instance is on top, not the page from start-up.
            Assert.NotSame(firstLogin, login);
            // The side menu must be closed after the forced logout.
            Assert.False(basePage.IsPresented);
        }

        [Fact]
        public void OnUserInteraction_ExtendsTheSession()
        {
            var activity = StartApp();
            // An 800 ms session is touched for 1600 ms, twice its length, with pauses of at most
            // about 70 ms (50 ms pump plus 20 ms sleep). If OnUserInteraction did not extend the
            // session, the alert would appear inside this loop.
            SessionManager.Instance.SessionDuration = TimeSpan.FromMilliseconds(800);
            SessionManager.Instance.StartTrackSessionAsync();

            var until = DateTime.UtcNow.AddMilliseconds(1600);
            while (DateTime.UtcNow < until)
            {
                activity.OnUserInteraction();
                Device.RunUntilIdle(50);
                Thread.Sleep(20);
            }
            Assert.DoesNotContain(Page.Alerts, a => a.Message == InactivityMessage);

            // the user stops touching the screen
            Assert.True(WaitFor(() => Page.Alerts.Any(a => a.Message == InactivityMessage)));
        }

        [Fact]
        public void Renderers_GradientEntryReturnKeyAndTextWidth()
        {
            var activity = StartApp();

            // gradient: vertical runs top to bottom, otherwise left to right, from the start to the end colour
            var vertical = new GradientColorStack { StartColor = Color.FromHex("#E21836"), EndColor = Color.FromHex("#80006699"), GradientOrientation = "Vertical" };
            // CreateRenderer with the activity as context builds the renderer and attaches the
            // element, so the background is made from the element's properties at creation.
            var renderer = Assert.IsType<GradientColorStackRenderer>(RendererRegistry.CreateRenderer(vertical, activity));
            var gradient = Assert.IsType<GradientDrawable>(renderer.Background);
            Assert.Same(GradientDrawable.Orientation.TopBottom, gradient.GetOrientation());
            // GetColors returns signed ARGB ints, hence the unchecked casts. The six-digit #E21836
            // has no alpha and becomes opaque 0xFFE21836, while the eight-digit #80006699 keeps
            // its 0x80 alpha.
            Assert.Equal(new[] { unchecked((int)0xFFE21836), unchecked((int)0x80006699) }, gradient.GetColors());

            // Uses the parameterless constructor and SetElement instead of the registry, to check
            // that the background is also set when the element arrives after construction.
            var horizontal = new GradientColorStackRenderer();
            horizontal.SetElement(new GradientColorStack { StartColor = Color.White, EndColor = Color.Black, GradientOrientation = "Horizontal" });
            gradient = Assert.IsType<GradientDrawable>(horizontal.Background);
            Assert.Same(GradientDrawable.Orientation.LeftRight, gradient.GetOrientation());
            Assert.Equal(new[] { unchecked((int)0xFFFFFFFF), unchecked((int)0xFF000000) }, gradient.GetColors());

            // gradient header: the activity's toolbar runs from the right to the left colour
            var header = new NavigationPageGradientHeader(new ContentPage()) { LeftColor = Color.White, RightColor = Color.Black };
            // This renderer paints the activity's support action bar rather than a view of its
            // own, so the drawable is read from SupportActionBar. RightLeft with colours [Right,
            // Left] puts black first here.
            Assert.IsType<NavigationPageGradientHeaderRenderer>(RendererRegistry.CreateRenderer(header, activity));
            gradient = Assert.IsType<GradientDrawable>(activity.SupportActionBar.BackgroundDrawable);
            Assert.Same(GradientDrawable.Orientation.RightLeft, gradient.GetOrientation());
            Assert.Equal(new[] { unchecked((int)0xFF000000), unchecked((int)0xFFFFFFFF) }, gradient.GetColors());

            // entry: the keyboard's action key is the entry's return type; pressing it completes the entry and,
            // unless the return type is Next, leaves it
            var send = new CustomEntry { ReturnType = ReturnType.Send };
            int sendCompleted = 0;
            send.Completed += (s, e) => sendCompleted++;
            var sendRenderer = Assert.IsType<CustomEntryRenderer>(RendererRegistry.CreateRenderer(send, activity));
            Assert.Equal(ImeAction.Send, sendRenderer.Control.ImeOptions);
            Assert.Equal("Send", sendRenderer.Control.ImeActionLabel);
            // PaddingLeft on the native control is in pixels.
            Assert.Equal(25, sendRenderer.Control.PaddingLeft);
            send.Focus();
            // Simulates the keyboard's action key. The entry is focused first so that losing focus
            // after Send can be observed.
            sendRenderer.Control.OnEditorAction(ImeAction.Send);
            Assert.Equal(1, sendCompleted);
            Assert.False(send.IsFocused);

            var next = new CustomEntryV2 { ReturnType = ReturnType.Next };
            int nextCompleted = 0;
            next.Completed += (s, e) => nextCompleted++;
            var nextRenderer = Assert.IsType<CustomEntryRendererV2>(RendererRegistry.CreateRenderer(next, activity));
            Assert.Equal(ImeAction.Next, nextRenderer.Control.ImeOptions);
            next.Focus();
            nextRenderer.Control.OnEditorAction(ImeAction.Next);
            Assert.Equal(1, nextCompleted);
            // With Next, Completed still fires once but focus stays on the entry.
            Assert.True(next.IsFocused);

            var done = new CustomEntry();
            // An entry with no ReturnType set gets the Done action.
            Assert.Equal(ImeAction.Done, Assert.IsType<CustomEntryRenderer>(RendererRegistry.CreateRenderer(done, activity)).Control.ImeOptions);

            // text width, in density-independent units: longer text is wider, and a denser screen gives the same width
            var textWidth = Assert.IsType<CalculateTextWidth_Android>(DependencyService.Get<CalculateTextWidth>());
            // Width is measured for currency text, so the digits, comma and dollar sign all count.
            double amount = textWidth.calculateWidth("$1,250.00");
            Assert.True(amount > 0);
            Assert.True(textWidth.calculateWidth("$12,500.00") > amount);
            // Empty text measures exactly zero.
            Assert.Equal(0, textWidth.calculateWidth(""));
            var display = DeviceDisplay.MainDisplayInfo;
            // Doubles the pixel size and the density to mimic a denser screen. Because the width
            // is in density-independent units, the result must stay within half a unit of the
            // first measurement.
            DeviceDisplay.MainDisplayInfo = new DisplayInfo(display.Width * 2, display.Height * 2, display.Density * 2, display.Orientation, display.Rotation);
            try
            {
                Assert.InRange(textWidth.calculateWidth("$1,250.00"), amount - 0.5, amount + 0.5);
            }
            finally
            {
                // MainDisplayInfo is static, so it is restored even when the assertion fails;
                // otherwise later tests would measure on the doubled display.
                DeviceDisplay.MainDisplayInfo = display;
            }
        }
    }
}
