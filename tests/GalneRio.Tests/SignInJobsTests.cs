/*
 * Drives the app's sign-in flows the way a user would: each test starts the Android host activity,
 * fills in and taps the login page, then reads the shown page, recorded alerts, popups, opened
 * URIs and locally stored data. The UserJobs base constructor restarts the ServerFixture on its
 * seed data and clears the popup stack, alerts and URI lists before every test, so an empty-list
 * assertion only sees what that test caused. Tests that need other server behaviour restart it
 * with arguments before calling StartApp. The app's async calls go through Await, which runs them
 * off the test thread.
 */
using System;
using System.Linq;
using System.Threading;
using GalneRio.Core.DAL.API;
using GalneRio.Core.Helper;
using GalneRio.Core.Models;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Views;
using GalneRio.DAL.LOCAL;
using GalneRio.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace GalneRio.Tests
{
    // Issue 6's jobs, started from the host (MainActivity) against the stand-in server, as a user does them.
    public class SignInJobsTests : UserJobs
    {
        public SignInJobsTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void Start_ShowsTheLoginPage_WithTheAppsVersion()
        {
            LoginPage login = StartApp();

            // The version is checked twice, on the LoginViewModel property and as the text of a
            // label in the page tree, so a broken binding fails even when the view model is right.
            var vm = (LoginViewModel)login.BindingContext;
            Assert.Equal(AppInfo.VersionString, vm.VersionNumber);
            Assert.Contains(login.Descendants().OfType<Label>(), l => l.Text == AppInfo.VersionString);
            Assert.True(vm.BtnLoginEnabled);
            // With the default server start, no upgrade popup or alert appears and sign-in is
            // enabled.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Empty(Page.Alerts);
        }

        [Fact]
        public void Start_WhenTheServerNeedsANewerVersion_AgreeOpensTheStore_DeclineKeepsSignInDisabled()
        {
            // A minimum version of 99.0 is above the app's version, so starting shows
            // PopUpNewVersion, disables sign-in and puts the required version into one of the
            // popup's labels.
            server.Start("--min-version", "99.0");
            LoginPage login = StartApp();
            var popup = Assert.IsType<PopUpNewVersion>(PopupNavigation.Instance.PopupStack.Single());
            Assert.False(((LoginViewModel)login.BindingContext).BtnLoginEnabled);
            Assert.Contains(popup.Descendants().OfType<Label>(), l => (l.Text ?? "").Contains("99.0"));

            // AGREE is expected to open the store address through Device.OpenedUris and close the
            // popup; RunUntilIdle runs the queued main-thread work before those checks.
            popup.Descendants().OfType<Button>().Single(b => b.Text == "AGREE").SendClicked();
            Assert.True(Device.RunUntilIdle());
            Assert.Equal("https://play.google.com/store/apps/details?id=PLAY_STORE_PACKAGE_ID", Device.OpenedUris.Single().ToString());
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            // A second start against the same server shows the popup again; Last takes the most
            // recently pushed popup.
            login = StartApp();
            popup = Assert.IsType<PopUpNewVersion>(PopupNavigation.Instance.PopupStack.Last());
            popup.Descendants().OfType<Button>().Single(b => b.Text == "DECLINE").SendClicked();
            Assert.True(Device.RunUntilIdle());
            // Declining leaves an explanatory alert and sign-in stays disabled, so the user cannot
            // go on.
            Assert.Contains("You have declined to upgrade and therefore will be unable to use the app", AlertMessages);
            Assert.False(((LoginViewModel)login.BindingContext).BtnLoginEnabled);
        }

        [Fact]
        public void Start_WhenTheServersMinimumVersionDoesNotParse_SignInStillWorks()
        {
            // A minimum version that does not parse, here one with a "-beta" suffix, is expected
            // to be ignored: no popup appears and sign-in reaches MyLoanPage.
            server.Start("--min-version", "2.0-beta");
            Assert.IsType<MyLoanPage>(SignIn("jsmith", "Password1!"));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void SignIn_LoadsTheLoans_AndShowsTheOverviewOfTheFirstLoan()
        {
            SignIn(StartApp(), "mgarcia", "Password2!");

            var myLoan = Assert.IsType<MyLoanPage>(Shown);
            Assert.Empty(Page.Alerts);
            // both loans are kept in SQLite, the first one is the current loan, its offer is stored
            var loans = Await(() => new LocalDataManager().GetAllLoanData());
            // Loans are stored in server order, and the first one becomes the current loan number.
            Assert.Equal(new[] { "1000000002", "1000000003" }, loans.Select(l => l.LoanNumber));
            Assert.Equal("1000000002", Await(UserUtil.GetLoanNumber));
            Assert.NotNull(Await(() => new LocalDataManager().GetAllLoanOfferDetails("1000000002")));
            // the overview shows it, with the quick pay set up on the server
            Assert.Contains(myLoan.Descendants().OfType<Label>(), l => l.Text == "Loan: XXXXXX0002");
            Assert.Contains(myLoan.Descendants().OfType<Label>(), l => l.Text == loans[0].PropertyStreet);
            Assert.Contains(myLoan.Descendants().OfType<Button>(), b => b.Text == "QUICK PAY");
            Assert.True(((MyLoanViewModel)myLoan.BindingContext).ShowCampaign);
        }

        [Fact]
        public void SignIn_WithoutUserNameOrPassword_OrWithAWrongPassword_StaysOnTheLoginPage()
        {
            LoginPage login = StartApp();
            foreach (var (user, password, message) in new[]
            {
                ("", "Password1!", "User name is required."),
                ("jsmith", "", "Password is required."),
                ("jsmith", "wrong", "Invalid login. Please try again.")
            })
            {
                // Alerts are cleared for each case, so each comparison sees exactly one message,
                // titled Login.
                Page.Alerts.Clear();
                SignIn(login, user, password);
                Assert.Equal(new[] { message }, AlertMessages);
                Assert.Equal("Login", Page.Alerts.Single().Title);
                // Assert.Same proves no navigation happened, because the same LoginPage instance
                // is still shown.
                Assert.Same(login, Shown);
            }
        }

        [Fact]
        public void DemoSignIn_WithThreeStars_UsesTheEmbeddedDemoLoanSummary()
        {
            // A user name starting with "***" selects demo mode: the environment setting becomes
            // DEMO and the stored loans match the summary from APIManager.GetLoanSummaryTest, not
            // the server's. UserJobs.Dispose removes the remembered user name and password, so
            // this login does not carry into the next test.
            SignIn(StartApp(), "***QUICKPAY100", "Demo1234!");

            Assert.IsType<MyLoanPage>(Shown);
            Assert.Empty(Page.Alerts);
            Assert.Equal("DEMO", Core.Configuration.ConfigurationManager.GetConfigurationSettings("environment"));
            Assert.Equal(APIManager.GetLoanSummaryTest().LoanSummaries.Select(l => l.Loannumber),
                         Await(() => new LocalDataManager().GetAllLoanData()).Select(l => l.LoanNumber));
        }

        [Fact]
        public void LoginLinks_OpenTheirConfiguredPages_InTheBrowser()
        {
            LoginPage login = StartApp();
            // The expected addresses come from the same static configuration the view model reads,
            // so the test holds for whatever the endpoints are set to.
            var endPoints = LoginViewModel.apiconfig.EndPoints;

            // Both forgot links are spans whose single TapGestureRecognizer is fired directly,
            // with no view as the sender.
            var userNameLink = login.FindByName<Span>("spnForgotUserName");
            ((TapGestureRecognizer)userNameLink.GestureRecognizers.Single()).SendTapped(null);
            var passwordLink = login.FindByName<Span>("spnForgotPassword");
            ((TapGestureRecognizer)passwordLink.GestureRecognizers.Single()).SendTapped(null);
            login.FindByName<Button>("btnNewAccess").SendClicked();
            Assert.True(Device.RunUntilIdle());

            // The URIs are compared in order, so the three taps must open exactly these pages in
            // this sequence.
            Assert.Equal(new[] { endPoints.ForgotUserName, endPoints.ForgotPassword, endPoints.NewCustomerAccess },
                         Browser.OpenedUris.Select(u => u.ToString()));
        }

        [Fact]
        public void ForgotUserName_ResettingTheSecondQuestion_OffersEveryQuestionForTheFirstAgain()
        {
            // StartApp runs first so that App.Navigation exists for the push.
            StartApp();
            var options = new ForgotUserNameOptsPage();
            App.Navigation.PushAsync(options, false);
            Assert.True(Device.RunUntilIdle());
            var first = options.FindByName<Picker>("PkrSecurityQuestion1");
            var second = options.FindByName<Picker>("PkrSecurityQuestion2");

            // The two question pickers exclude each other's choice: picking Full SSN in the second
            // removes it from the first's items, and setting the second back to Select restores it
            // at the end.
            second.SelectedItem = "Full SSN";
            Assert.True(Device.RunUntilIdle());
            Assert.Equal(new[] { "Select", "Loan Number" }, first.ItemsSource.Cast<string>());
            second.SelectedItem = "Select";
            Assert.True(Device.RunUntilIdle());
            Assert.Equal(new[] { "Select", "Loan Number", "Full SSN" }, first.ItemsSource.Cast<string>());
        }

        [Fact]
        public void LogOut_FromTheMenu_AfterConfirming_ShowsTheLoginPage()
        {
            SignIn(StartApp(), "jsmith", "Password1!");
            Assert.IsType<MyLoanPage>(Shown);

            // Tap searches the master menu for a visible LOG OUT button or label, fires it and
            // runs the queue.
            Tap(App.basePage.Master, "LOG OUT");

            // The confirmation is recorded as the only alert; after it the test expects the login
            // page and no stored token.
            var confirm = Page.Alerts.Single();
            Assert.Equal(("Log Out", "Are you sure you want to logout?"), (confirm.Title, confirm.Message));
            Assert.IsType<LoginPage>(Shown);
            Assert.Null(Await(UserUtil.GetToken));
        }

        [Fact]
        public void SessionTimeout_AfterInactivity_ShowsTheLoginPage()
        {
            SignIn(StartApp(), "jsmith", "Password1!");
            Assert.IsType<MyLoanPage>(Shown);

            // The session is shortened to 300 ms and tracking is restarted, so the timeout fires
            // within the test.
            SessionManager.Instance.SessionDuration = TimeSpan.FromMilliseconds(300);
            SessionManager.Instance.StartTrackSessionAsync();
            var deadline = DateTime.UtcNow.AddSeconds(5);
            // The timeout comes from the clock, not from queued work, so the loop keeps pumping
            // the main queue with short sleeps until LoginPage shows or five seconds pass. The
            // final RunUntilIdle drains whatever the logout queued, such as the alert.
            while (!(Shown is LoginPage) && DateTime.UtcNow < deadline)
            {
                Device.RunUntilIdle(50);
                Thread.Sleep(20);
            }
            Assert.True(Device.RunUntilIdle());

            Assert.IsType<LoginPage>(Shown);
            Assert.Contains("You have been logged out due to inactivity", AlertMessages);
        }

        [Fact]
        public void Server_RefusesAWrongPassword_AndACallWithoutAToken()
        {
            // The services are called directly, without any page: a wrong password yields a null
            // token.
            var accounts = new UserAccountServices();
            Assert.Null(Await(() => accounts.AuthenticateUser(new UserAccount { User = "jsmith", Password = "wrong" })));
            string token = Await(() => accounts.AuthenticateUser(new UserAccount { User = "jsmith", Password = "Password1!" }));
            Assert.False(string.IsNullOrEmpty(token));

            // With an empty stored token, GetLoanSummary returns null. The real token, stored with
            // its double quotes removed, returns this account's single loan.
            UserUtil.StoreToken("");
            Assert.Null(Await(APIManager.GetLoanSummary));
            UserUtil.StoreToken(token.Replace("\"", ""));
            Assert.Equal("1000000001", Await(APIManager.GetLoanSummary).LoanSummaries.Single().Loannumber);
        }
    }
}
