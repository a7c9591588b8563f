using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using GalneRio.Core.Controls;
using GalneRio.Core.Utilities;
using GalneRio.Droid;
using GalneRio.Core.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace GalneRio.Tests
{
    // What the job tests do as a user: start the app from the host (MainActivity) against the stand-in server,
    // sign in, tap what shows, and read the page that shows.
    [Collection("SignIn")]
    public abstract class UserJobs : IDisposable
    {
        protected readonly ServerFixture server;

        // each job starts on the server's seed data
        protected UserJobs(ServerFixture server)
        {
            this.server = server;
            // Restarting drops what an earlier job changed on the server, along with options such
            // as --min-version.
            server.Start();
            // Registrations, popups, alerts and opened links are reset so each job sees only its
            // own.
            DependencyService.Reset();
            PopupNavigation.Instance.PopAllAsync(false).Wait();
            Page.Alerts.Clear();
            lock (Browser.OpenedUris) Browser.OpenedUris.Clear();
            Device.OpenedUris.Clear();
        }

        // the next start is a fresh install's (no remembered "***" demo user)
        public void Dispose()
        {
            UserUtil.RemoveUserName();
            UserUtil.RemovePassword();
        }

        protected static LoginPage StartApp()
        {
            // Runs MainActivity's OnCreate as Android would, which loads the app.
            new Instrumentation().CallActivityOnCreate(new MainActivity(), null);
            Assert.True(Device.RunUntilIdle());
            return Assert.IsType<LoginPage>(Shown);
        }

        /// <summary>
        /// The current page of the detail's navigation stack; the cast throws if Detail is not a
        /// NavigationPage.
        /// </summary>
        protected static Page Shown => ((NavigationPage)App.basePage.Detail).CurrentPage;

        protected static void SignIn(LoginPage login, string userName, string password)
        {
            login.FindByName<TALDARENEntry>("username").Text = userName;
            login.FindByName<TALDARENEntry>("password").Text = password;
            login.Descendants().OfType<Button>().Single(b => b.Text == "SIGN IN").SendClicked();
            Assert.True(Device.RunUntilIdle());
        }

        // starts the app and signs in; the page that shows
        protected static Page SignIn(string userName, string password)
        {
            SignIn(StartApp(), userName, password);
            return Shown;
        }

        // taps the button, or the label with its tap gesture, that shows this text under the root, then runs the queue
        protected static void Tap(Element root, string text)
        {
            // First throws when nothing shown carries the text, which fails the test.
            var view = root.Descendants().OfType<View>().First(v => Shows(v) &&
                (v is Button b ? b.Text == text : v is Label l && l.Text == text));
            if (view is Button button)
                button.SendClicked();
            else
                for (Element tapped = view; tapped != null; tapped = tapped.Parent)
                {
                    var gesture = (tapped as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (gesture != null)
                    {
                        gesture.SendTapped((View)tapped);
                        break;
                    }
                }
            Assert.True(Device.RunUntilIdle());
        }

        // the texts of the labels (with their spans) and buttons under the root that show (they and their parents are visible)
        protected static string[] TextsShown(Element root) => root.Descendants().OfType<View>().Where(Shows)
            .Select(v => v is Button b ? b.Text : v is Label l ? (l.FormattedText == null ? l.Text : string.Concat(l.FormattedText.Spans.Select(s => s.Text))) : null)
            .Where(t => t != null).ToArray();

        /// <summary>
        /// An element shows when it and every ancestor that is a VisualElement is visible; null
        /// ends the walk at the root. Other elements never hide their children.
        /// </summary>
        static bool Shows(Element element) => element == null || (!(element is VisualElement v) || v.IsVisible) && Shows(element.Parent);

        // the app's async calls, awaited off the main thread (the test thread is the main thread once it ran the queue)
        protected static T Await<T>(Func<Task<T>> call) => Task.Run(call).Result;

        protected static string[] AlertMessages => Page.Alerts.Select(a => a.Message).ToArray();
    }
}
