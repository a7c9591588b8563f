/*
 * Drives the signed-in loan screens through the helpers of UserJobs: each test signs in as a
 * seeded user, taps menu entries, links and buttons, then reads the texts, alerts, dialled numbers
 * and opened URIs the app produced. Expected amounts pass through Money and expected dates through
 * Day, so the checks follow the machine's locale and today's date rather than fixed strings. Some
 * tests also read data back from local storage or after a fresh sign-in to prove a change reached
 * the server. The opened-URI and dialled-number lists keep growing across actions, so a test
 * records their count first and checks only the new entries.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GalneRio.Core.Controls;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Views;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using GalneRio.Utilities;
using Plugin.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace GalneRio.Tests
{
    // Issue 11's loan jobs, started from the host (MainActivity) against the stand-in server, as a user does them.
    // Amounts are compared as the app's own CurrencyConverter shows them, so the tests do not depend on the locale.
    public class LoanJobsTests : UserJobs
    {
        public LoanJobsTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void LoanOverview_ShowsTheLoan_TheWebsiteLink_AndTheProblemLoansCall()
        {
            // The first page after this user's sign-in must be the loan overview; Superset lets
            // the page show more texts than the ones listed.
            var overview = Assert.IsType<MyLoanPage>(SignIn("jsmith", "Password1!"));
            Assert.Superset(new[] { "12 Harbor View Dr", "Loan: XXXXXX0001", "Total Due: " + Money(1579.85m),
                "Due Date: " + Day(12), "MAKE A PAYMENT", "SET UP QUICK PAY" }.ToHashSet(), TextsShown(overview).ToHashSet());

            // The count is taken before the tap so that Skip(opened) below sees only the URI this
            // tap opened.
            int opened = Launcher.OpenedUris.Count;
            TapLink(Links(overview).Single(s => s.Text == "here"));
            Assert.Equal("https://www.lender.example/", Launcher.OpenedUris.Skip(opened).Single().ToString());

            // Signing in as a second user whose loan is flagged shows the problem text in place of
            // the payment button.
            overview = Assert.IsType<MyLoanPage>(SignIn("tlee", "Password3!"));
            string[] shown = TextsShown(overview);
            Assert.Contains("There is a problem with this loan", shown);
            Assert.DoesNotContain("MAKE A PAYMENT", shown);
            var dialled = CrossMessaging.Current.PhoneDialer.DialledNumbers.Count;
            // The tapped text carries two lines, and the dialler receives only its digits, as the
            // next check shows.
            Tap(overview, "Please contact us\nat 1-555-010-0199");
            Assert.Equal("5550100199", CrossMessaging.Current.PhoneDialer.DialledNumbers.Skip(dialled).Single());

            // the menu's Make a Payment shows the problem loan's overview instead, each time it is tapped
            Tap(App.basePage.Master, "Make a Payment");
            // Each tap of the menu entry builds a new overview instance, so NotSame holds on the
            // first tap and again on the second.
            var again = Assert.IsType<MyLoanPage>(Shown);
            Assert.NotSame(overview, again);
            Tap(App.basePage.Master, "Make a Payment");
            Assert.NotSame(again, Assert.IsType<MyLoanPage>(Shown));
        }

        [Fact]
        public void SwitchLoan_FromTheMenusLoanPicker_ShowsTheOverviewOfTheOtherLoan()
        {
            var first = Assert.IsType<MyLoanPage>(SignIn("mgarcia", "Password2!"));
            // Tapping the bars icon opens the side menu, and the check below confirms it is
            // presented before its header is used.
            Tap(first, Icon.FABars);
            Assert.True(App.basePage.IsPresented);
            Tap(App.basePage.Master, Icon.FAChevronDown); // the current loan's header opens the loan picker

            // Only the picker that the chevron tap focused is taken; Single fails if none or more
            // than one picker has focus.
            var picker = App.basePage.Master.Descendants().OfType<Picker>().Single(p => p.IsFocused);
            Assert.Equal(new[] { "48 Oak Street Loan: XXXXXX0002", "7 Pine Court Loan: XXXXXX0003" }, picker.ItemsSource.Cast<string>());
            // Index 1 selects the second loan; the test waits until the device reports idle before
            // it checks the result.
            picker.SelectedIndex = 1;
            Assert.True(Device.RunUntilIdle());

            // Choosing a loan closes the menu and shows a fresh overview for that loan.
            Assert.False(App.basePage.IsPresented);
            var second = Assert.IsType<MyLoanPage>(Shown);
            Assert.NotSame(first, second);
            Assert.Superset(new[] { "7 Pine Court", "Loan: XXXXXX0003", "Due Date: " + Day(-20) }.ToHashSet(), TextsShown(second).ToHashSet());
            // The masked tail 0003 on screen matches the loan number 1000000003 now held as the
            // user's current loan.
            Assert.Equal("1000000003", Await(UserUtil.GetLoanNumber));
        }

        [Fact]
        public void LoanSummary_FromTheMenu_ShowsThePaymentAndLoanInformationOfTheCurrentLoan()
        {
            SignIn("jsmith", "Password1!");
            Tap(App.basePage.Master, "Loan Summary");

            // Each label's text is joined with " | " so that a single Contains checks the order of
            // label and value pairs.
            var summary = Assert.IsType<LoanSummaryPage>(Shown);
            string shown = string.Join(" | ", TextsShown(summary));
            Assert.Contains("Next Payment Due | " + Day(12) + " | Total Due | " + Money(1579.85m) + " | Prev. Payment Date | " + Day(-18), shown);
            Assert.Contains("Property Address | 12 Harbor View Dr, Springfield, IL, 62704 | Mailing Address | 12 Harbor View Dr, Springfield, IL, 62704"
                + " | Original Loan Amt | " + Money(250000m) + " | Unpaid Principal Bal | " + Money(231450.12m) + " | Escrow Balance | " + Money(2450m)
                + " | Loan Orig.Date | 03/15/2019 | First Payment | 05/01/2019 | Loan Maturity | 04/01/2049 | Current Int. Rate | " + 0.0425.ToString("P"), shown);
            // the bold and regular label styles give the bold and regular font
            var labels = summary.Descendants().OfType<Label>().ToList();
            // The first label showing "Total Due" is its caption, while the first showing the
            // amount is its value.
            Assert.Equal("RobotoBold", labels.First(l => l.Text == "Total Due").FontFamily);
            Assert.Equal("RobotoRegular", labels.First(l => l.Text == Money(1579.85m)).FontFamily);
        }

        [Fact]
        public void LoanEdit_SavesTheNewAddress_KeepsTheLoansAmounts_AndEndsTheEdit()
        {
            SignIn("jsmith", "Password1!");
            // The page is built directly, and its view model loads the signed-in user's loan
            // before the edit starts.
            var edit = new LoanEditPage();
            var loan = Assert.IsType<LoanViewModel>(edit.BindingContext);
            Task.Run(loan.LoadData).Wait();
            Tap(edit, "EDIT");
            // Focus and Unfocus frame the typing so that any handlers tied to focus changes run,
            // as they would for a user.
            var street = edit.FindByName<TALDARENFormEntry>("txtAddress").Entry;
            street.Focus();
            street.Text = "14 Harbor View Dr";
            street.Unfocus();
            Tap(edit, "SAVE");

            // After the save the button reads EDIT again and the fields are disabled, which ends
            // edit mode.
            Assert.Equal(("EDIT", false), (loan.EditText, loan.Enabled));
            LoanDataLD saved = Await(() => new LocalDataManager().GetLoanDataLOCAL("1000000001"));
            // The saved local record carries the new street while its due and principal amounts
            // stay as they were.
            Assert.Equal(("14 Harbor View Dr", 1579.85m, 231450.12m), (saved.PropertyStreet, saved.TotalDue, saved.UnpaidPrincipalBal));
            SignIn("jsmith", "Password1!"); // the server has it too
            // After a fresh sign-in reloads the loan, the new street shows as the mailing street
            // too.
            Assert.Equal("14 Harbor View Dr", Await(() => new LocalDataManager().GetLoanDataLOCAL("1000000001")).MailingStreet);
        }

        [Fact]
        public void PaymentHistory_FromTheMenu_ShowsTheLoansPayments_NewestFirst()
        {
            SignIn("jsmith", "Password1!");
            Tap(App.basePage.Master, "Payment History");

            var history = Assert.IsType<PayHistoryPage>(Shown);
            // Each row's texts are joined with spaces, giving a date and an amount per payment.
            var rows = history.FindByName<ListView>("PaymentHistoryList").Cells
                .Select(c => string.Join(" ", TextsShown(((ViewCell)c).View))).ToArray();
            string amount = string.Format("${0:N}", 1579.85m); // as the page formats it, in the machine's locale
            // The three payments are 18, 49 and 79 days back, listed newest first, each at the
            // same amount.
            Assert.Equal(new[] { Day(-18, "MM/dd/yy") + " " + amount, Day(-49, "MM/dd/yy") + " " + amount, Day(-79, "MM/dd/yy") + " " + amount }, rows);
            Assert.Empty(Page.Alerts);
        }

        [Fact]
        public void MyAccount_ShowsTheUserAndEmail_RefusesAShortOrUnmatchedNewPassword_AndSavesAValidOne()
        {
            SignIn("tlee", "Password3!");
            Tap(App.basePage.Master, "MY ACCOUNT");
            var account = Assert.IsType<MyAccountPage>(Shown);
            Assert.Contains("tlee", TextsShown(account));
            Tap(account, "VIEW EMAIL");
            Assert.Contains("thomas.lee@example.com", TextsShown(account));

            Tap(account, "EDIT PASSWORD");
            // Each case is refused: the first because its new password is under 8 characters, the
            // second because the confirmation differs from the new password.
            foreach (var (newPassword, confirm, message) in new[]
            {
                ("Short3!", "Short3!", "Passwod must be at least 8 characters"),
                ("Password33!", "Password34!", "The new password entered does not match the confirmation password ")
            })
            {
                // The alerts are cleared before each try so that AlertMessages holds only the
                // alerts from that try.
                Page.Alerts.Clear();
                ChangePassword(account, "Password3!", newPassword, confirm);
                Assert.Contains(message, TextsShown(account));
                // A refused change also raises exactly one generic alert beside the inline
                // message.
                Assert.Equal(new[] { "There has been an unexpected error saving data. Please try again later" }, AlertMessages);
            }

            Page.Alerts.Clear();
            ChangePassword(account, "Password3!", "Password33!", "Password33!");
            Assert.Equal("Save Account", Page.Alerts.Single().Title);
            // A valid change raises one alert titled Save Account, whose message is not the
            // generic error.
            Assert.NotEqual("There has been an unexpected error saving data. Please try again later", Page.Alerts.Single().Message);

            // the next sign-in needs the new password
            LoginPage login = StartApp();
            Page.Alerts.Clear();
            // The old password is now rejected, and the login page stays shown.
            SignIn(login, "tlee", "Password3!");
            Assert.Equal(new[] { "Invalid login. Please try again." }, AlertMessages);
            Assert.Same(login, Shown);
            SignIn(login, "tlee", "Password33!");
            Assert.IsType<MyLoanPage>(Shown);
        }

        [Fact]
        public void HelpPage_FromTheHeadersHelpIcon_CallsOpensTheWebsiteAndFeeSchedule_AndShowsTheAppsVersion()
        {
            SignIn("jsmith", "Password1!");
            Tap(Shown, Icon.FAHelp);

            var help = Assert.IsType<HelpPage>(Shown);
            var dialled = CrossMessaging.Current.PhoneDialer.DialledNumbers.Count;
            Span[] links = Links(help);
            // The labels yield three tappable spans, and each one is tapped in turn.
            Assert.Equal(new[] { "1-800-555-0100", "website", "website" }, links.Select(s => s.Text));
            foreach (var link in links)
                TapLink(link);

            Assert.Equal("8005550100", CrossMessaging.Current.PhoneDialer.DialledNumbers.Skip(dialled).Single());
            // The help page's website links open through Browser, while the overview's link uses
            // Launcher.
            Assert.Equal(new[] { "https://www.lender.example/", "https://www.lender.example/schedule-of-fees/" }, Browser.OpenedUris.Select(u => u.ToString()));
            string shown = string.Join(" | ", TextsShown(help));
            // The version and build come from AppInfo, so the expected text follows whatever app
            // build runs.
            Assert.Contains("Version Number: | " + AppInfo.VersionString + " | Build Number: | " + AppInfo.BuildString + " | Environment: | DEMOLOCAL", shown);
        }

        // types the passwords into the open EDIT PASSWORD fields as the user does, then taps Save
        static void ChangePassword(MyAccountPage account, string password, string newPassword, string confirm)
        {
            // The current, new and confirmation fields are filled in that order, each wrapped in
            // Focus and Unfocus.
            foreach (var (field, text) in new[] { ("txtPassword", password), ("txtNewPassword", newPassword), ("txtConfirmPassword", confirm) })
            {
                var entry = account.FindByName<TALDARENFormEntry>(field).Entry;
                entry.Focus();
                entry.Text = text;
                entry.Unfocus();
            }
            Tap(account, "Save");
        }

        // the spans of the labels under the root that the user can tap
        static Span[] Links(Element root) => root.Descendants().OfType<Label>()
            .SelectMany(l => l.FormattedText?.Spans ?? Enumerable.Empty<Span>()).Where(s => s.GestureRecognizers.Count > 0).ToArray();

        /// <summary>
        /// Single requires exactly one recognizer on the span; the tap is sent with no parameter
        /// and then run to idle.
        /// </summary>
        static void TapLink(Span link)
        {
            ((TapGestureRecognizer)link.GestureRecognizers.Single()).SendTapped(null);
            Assert.True(Device.RunUntilIdle());
        }

        // an amount as the app shows it (its CurrencyConverter, in the machine's locale)
        static string Money(decimal amount) => (string)new CurrencyConverter().Convert(amount, typeof(string), null, CultureInfo.CurrentCulture);

        // a day counted from today, as the server dates it
        static string Day(int days, string format = "MM/dd/yyyy") => DateTime.Today.AddDays(days).ToString(format, CultureInfo.InvariantCulture);
    }
}
