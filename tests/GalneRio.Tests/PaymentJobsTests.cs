/*
 * Walks the payment flows against the seeded server: the one-time payment page, its verify and
 * confirmation pages, the Quick Pay popups and the refusals from the app and the server.
 * OpenPayment, NewAccount, Continue and Agree follow the pages in the order a user does: pay page,
 * then CONTINUE to verify, then the agree switch and CONTINUE to confirmation. Continue and Agree
 * return whatever page shows, so a refusal shows up as the same page or the overview still being
 * shown. Results are then checked on screen, in alerts and by reading the server through
 * PaymentServices.
 */
using System;
using System.Linq;
using GalneRio.Core.Controls;
using GalneRio.Core.Services;
using GalneRio.Core.Views;
using GalneRio.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GalneRio.Tests
{
    // Issue 9's jobs: one-time payment, Quick Pay set up from a payment, Quick Pay swipe, and what the app and the server refuse;
    // issue 14's: a new account's type and nickname.
    // Each test starts on the server's seed data (UserJobs): a loan takes one payment a day.
    public class PaymentJobsTests : UserJobs
    {
        public PaymentJobsTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void OneTimePayment_FromTheSavedAccount_VerifiesTheChosenDate_AndConfirms()
        {
            SignIn("jsmith", "Password1!");
            PayOneTimePage pay = OpenPayment();
            // Index 0 chooses the first saved wallet, and the date three days ahead falls inside
            // the allowed window.
            pay.FindByName<Picker>("PkrWallets").SelectedIndex = 0;
            DateTime date = DateTime.Today.AddDays(3);
            pay.FindByName<DatePicker>("dtPicker").Date = date;

            var verify = Continue(pay);

            Assert.IsType<PayVerificationPage>(verify);
            string[] shown = TextsShown(verify);
            // These expected strings use the current culture's formats, the same ones the verify
            // page shows.
            Assert.Contains(date.ToString("MM/dd/yy"), shown);
            Assert.Contains(1579.85m.ToString("C"), shown);
            Assert.Contains("000123456789", shown);
            Assert.Contains("Checking", shown);
            var confirmation = Assert.IsType<PayConfirmationPage>(Agree(verify));
            // Exactly one confirmation text starts with GR; it must equal the number stored on the
            // loan's single pending payment.
            string number = Assert.Single(TextsShown(confirmation), t => t.StartsWith("GR"));
            var pending = Await(() => new PaymentServices().GetInitialPaymentInfo("1000000001")).PendingPayments.Single();
            Assert.Equal(number, pending.CustomPaymentInformation.Single().Item2);
        }

        [Fact]
        public void QuickPay_IsSetUpFromAPaymentFromANewSavingsAccount_SavedUnderATypedNickName()
        {
            SignIn("jsmith", "Password1!");
            Assert.Contains(Shown.Descendants().OfType<Button>(), b => b.Text == "SET UP QUICK PAY");
            App.basePage.IsPresented = true;
            Assert.True(Device.RunUntilIdle());
            Tap(App.basePage.Master, "Quick Pay");
            // Until Quick Pay is set up, its menu entry gives only this alert.
            Assert.Contains("Quick Pay is not set up for this loan. Set it up by checking the option on your One Time Payment page.", AlertMessages);
            PayOneTimePage pay = OpenPayment();

            NewAccount(pay);
            Tap(pay, "Savings");
            Assert.False(pay.FindByName<Switch>("swtChecking").IsToggled);
            // Choosing Yes enables the nickname and turns on the save switch; the default nickname
            // ends in 1234, the last four digits of the typed account number.
            Tap(pay, "Yes");
            var nickName = pay.FindByName<Entry>("txtAccountNickName");
            Assert.True(nickName.IsEnabled && pay.FindByName<Switch>("swtSaveAccount").IsToggled);
            Assert.Equal("Savings *1234", nickName.Text);
            nickName.Text = "Rainy Day";
            var saveQuickPay = pay.FindByName<Switch>("swtSaveQuickPay");
            Assert.True(saveQuickPay.IsVisible && saveQuickPay.IsEnabled);
            saveQuickPay.IsToggled = true;
            var verify = Continue(pay);

            // After the routing number is entered, the pay page shows the bank's name.
            Assert.Contains("Sample Federal Savings", TextsShown(pay));
            Assert.Contains("55501234", TextsShown(verify));
            Assert.Contains("Savings", TextsShown(verify));
            Assert.IsType<PayConfirmationPage>(Agree(verify));
            Tap(Shown, "EXIT");
            var overview = Assert.IsType<MyLoanPage>(Shown);
            Assert.Contains(overview.Descendants().OfType<Button>(), b => b.Text == "QUICK PAY" && b.IsVisible);
            var saved = Await(() => new PaymentServices().GetUserWallets("1000000001")).Wallets.Last();
            Assert.Equal(("Rainy Day", "SAVINGS"), (saved.AccountNickname, saved.TransferType));
            // The saved wallet appears in a newly opened payment page's picker as its nickname
            // followed by " - ending " and its debit account.
            Assert.Contains("Rainy Day - ending " + saved.DebitAccount, OpenPayment().FindByName<Picker>("PkrWallets").ItemsSource.Cast<string>());
        }

        [Fact]
        public void OneTimePayment_WithoutANickName_OrAChosenAccount_AboveTheMaximum_OutsideTheDates_OrASecondToday_IsRefused()
        {
            SignIn("jsmith", "Password1!");
            PayOneTimePage pay = OpenPayment();
            NewAccount(pay);
            Tap(pay, "Yes");
            var nickName = pay.FindByName<Entry>("txtAccountNickName");
            nickName.Text = "";
            // Each refused Continue leaves the pay page shown and adds one alert; the four alerts
            // are checked together further on, in the order they were raised.
            Assert.Same(pay, Continue(pay));
            Tap(pay, "No");
            Assert.True(nickName.Text == "" && !nickName.IsEnabled && !pay.FindByName<Switch>("swtSaveAccount").IsToggled);
            Tap(pay, "Saved Account");
            Assert.Same(pay, Continue(pay));
            pay.FindByName<Picker>("PkrWallets").SelectedIndex = 0;
            var amount = pay.FindByName<Entry>("txtPaymentAmount");
            var date = pay.FindByName<DatePicker>("dtPicker");

            // 3000000 breaks the $25,000.00 maximum, while 157985 passes that check, so the next
            // try fails only on its date.
            amount.Text = "3000000";
            Assert.Same(pay, Continue(pay));
            amount.Text = "157985";
            // The allowed window runs from today to today plus 30, so a date 31 days ahead is one
            // day too late.
            date.Date = DateTime.Today.AddDays(31);
            Assert.Same(pay, Continue(pay));
            Assert.Equal(new[] { "Please enter an Account NickName", "There are no wallets. Please add one to proceed with quick pay.", "The payment cannot be more than $25,000.00.",
                                 "Please choose a payment date from " + DateTime.Today.ToString("MM/dd/yyyy") + " to " + DateTime.Today.AddDays(30).ToString("MM/dd/yyyy") + "." },
                         AlertMessages);

            date.Date = DateTime.Today;
            Assert.IsType<PayConfirmationPage>(Agree(Continue(pay)));
            Page.Alerts.Clear();
            Tap(Shown, "EXIT");
            pay = OpenPayment();
            pay.FindByName<Picker>("PkrWallets").SelectedIndex = 0;
            // A second payment on the same day is refused by the server after the agree step, and
            // the overview shows instead of a confirmation.
            Assert.IsType<MyLoanPage>(Agree(Continue(pay)));
            Assert.Equal(new[] { "Only one transaction is allowed per day for this loan. Please try again tomorrow." }, AlertMessages);
        }

        [Fact]
        public void QuickPay_ListsTheItems_AnOptionalItemOffLowersTheTotal_SwipingPays()
        {
            SignIn("mgarcia", "Password2!");
            Tap(Shown, "QUICK PAY");

            var popup = Assert.IsType<PopUpQuickPay2>(PopupNavigation.Instance.PopupStack.Single());
            var cells = popup.FindByName<ListView>("lvwQuickPay").Cells.Select(c => ((ViewCell)c).View).ToList();
            // Each cell's first text is its caption, and the cells come in this order.
            Assert.Equal(new[] { "Payment Date", "Bank Account", "Payment Amount", "Additional Principal", "Total Payment Amount", "CCF Donation" },
                         cells.Select(c => TextsShown(c)[0]));
            Assert.Contains(1187.43m.ToString("C"), TextsShown(popup));
            cells.Single(c => TextsShown(c)[0] == "Additional Principal").Descendants().OfType<Switch>().Single().IsToggled = false;
            Assert.True(Device.RunUntilIdle());
            // Turning the additional principal off lowers the shown total from 1187.43 to 1137.43,
            // a drop of 50.00.
            Assert.Contains(1137.43m.ToString("C"), TextsShown(popup));

            popup.FindByName<CustomSwiper>("positionSlider").Swipe();
            Assert.True(Device.RunUntilIdle());

            var thanks = Assert.IsType<PopUpQPThankyou>(PopupNavigation.Instance.PopupStack.Single());
            Assert.Contains("Thank you for your payment!", TextsShown(thanks));
            var paid = Await(() => new PaymentServices().GetPaymentHist("1000000002")).First();
            // The newest history entry records 1136.43, which is 1.00 below the total shown, and
            // the thank-you popup shows the last word of its description.
            Assert.Equal(1136.43m, paid.TransactionAmount);
            Assert.Contains(paid.Description.Split(' ').Last(), TextsShown(thanks));
        }

        [Fact]
        public void QuickPay_WithTheServerOutOfReach_LeavesNoSpinnerUp()
        {
            SignIn("mgarcia", "Password2!");
            // With the server stopped, the tap must leave only the Quick Pay popup on the stack
            // and no other popup.
            server.Stop();
            Tap(Shown, "QUICK PAY");

            Assert.Equal(new[] { typeof(PopUpQuickPay2) }, PopupNavigation.Instance.PopupStack.Select(p => p.GetType()));
        }

        static PayOneTimePage OpenPayment()
        {
            Tap(Shown, "MAKE A PAYMENT");
            return Assert.IsType<PayOneTimePage>(Shown);
        }

        // chooses New Account and fills it in: John Smith's account 55501234 at routing 011000015
        static void NewAccount(PayOneTimePage pay)
        {
            Tap(pay, "New Account");
            pay.FindByName<Entry>("txtPayerName").Text = "John Smith";
            pay.FindByName<Entry>("txtBankRoutingNumber").Text = "011000015";
            pay.FindByName<Entry>("txtBankAccountNumber").Text = "55501234";
            pay.FindByName<Entry>("txtBankAccountNumberConfirm").Text = "55501234";
        }

        /// <summary>
        /// The page returned is the pay page when the app refuses, or the verify page when it
        /// accepts.
        /// </summary>
        static Page Continue(PayOneTimePage pay)
        {
            Tap(pay, "CONTINUE");
            return Shown;
        }

        // agrees to the terms on the verify page and continues; the page that shows
        static Page Agree(Page verify)
        {
            // The agree switch must be on before CONTINUE; otherwise the verify page would not
            // move on.
            verify.FindByName<Switch>("swtAgree").IsToggled = true;
            Tap(verify, "CONTINUE");
            return Shown;
        }
    }
}
