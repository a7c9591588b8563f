/*
 * Builds the app's pages, composite controls, converters and behaviours directly and checks their
 * named elements, bindings, commands and navigation without going through sign-in. StartApp
 * registers a temp-file SQLite for ISQLite before creating App and pumping the main queue, so
 * pages that read shared view models or the database find them ready. Named and Tree locate
 * elements by x:Name or by walking logical children. RecordingPaymentServices is handed to
 * QuickPayViewModel2 so the swipe test can check the quick-pay request that would be sent, without
 * a server. Work that touches the UI or the popup stack is posted to the main thread and then run
 * with Device.RunUntilIdle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GalneRio.Core.Behaviors;
using GalneRio.Core.Controls;
using GalneRio.Core.Converters;
using GalneRio.Core.DAL.LocalData.Interfaces;
using GalneRio.Core.Helper;
using GalneRio.Core.Models;
using GalneRio.Core.Models.Payment;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Views;
using GalneRio.LocalData;
using GalneRio.Utilities;
using GalneRio.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GalneRio.Tests
{
    // The payment service of the quick pay view model: records what the swipe hands on.
    public class RecordingPaymentServices : IPaymentServices
    {
        /// <summary>
        /// Every request passed to MakeQuickPay2 is kept here in call order; the swipe test expects
        /// exactly one.
        /// </summary>
        public readonly List<MakeQuickPayRequest> QuickPays = new List<MakeQuickPayRequest>();

        public Task<QuickPayResponse> MakeQuickPay2(MakeQuickPayRequest makeQuickPayRequest)
        {
            QuickPays.Add(makeQuickPayRequest);
            // A completed task with a null response is enough, because the test checks only the
            // recorded request.
            return Task.FromResult<QuickPayResponse>(null);
        }

        /// <summary>
        /// The other members throw NotSupportedException, so an unexpected call into them fails the
        /// test instead of returning empty data.
        /// </summary>
        public Task<IList<LoanActivities>> GetPaymentHist(string LoanNumber) => throw new NotSupportedException();
        public Task<InitialPaymentDTO> GetInitialPaymentInfo(string LoanNumber) => throw new NotSupportedException();
        public Task<ValidatePaymentResponse> ValidatePaymentInfo(ValidatePaymentInfo validatePaymentInfo) => throw new NotSupportedException();
        public Task<InsertUserPaymentResult> InsertUserPayment(InsertUserPaymentDTO insertUserPaymentDTO) => throw new NotSupportedException();
        public Task<RoutingNumberResult> ValidateRoutingNumber(string RoutingNumber) => throw new NotSupportedException();
        public Task<WalletResult> GetUserWallets(string LoanNumber) => throw new NotSupportedException();
        public Task<QuickPayDTO> GetQuickPay(string LoanNumber) => throw new NotSupportedException();
        public Task<QuickPayResponse> MakeQuickPay(string LoanNumber) => throw new NotSupportedException();
        public Task<WalletDTO> GetUserWallet(int? WalletId) => throw new NotSupportedException();
    }

    /// <summary>
    /// xUnit runs tests in one collection one after another. That matters here because
    /// DependencyService registrations, the popup stack and the shared view models are static.
    /// </summary>
    [Collection("CoreServices")]
    public class ViewsTests
    {
        // What MainActivity does: LoadApplication(new App()); the app opens its database through ISQLite.
        static App StartApp()
        {
            // The registration must come before new App(), since the app opens its database during
            // construction.
            DependencyService.Register<ISQLite, TempFileSQLite>();
            var app = new App();
            Device.RunUntilIdle(5000);
            return app;
        }

        /// <summary>
        /// A missing x:Name fails here with the name in the message, instead of as a
        /// NullReferenceException further on.
        /// </summary>
        static T Named<T>(Element element, string name) where T : Element
        {
            var found = NameScopeExtensions.FindByName<T>(element, name);
            Assert.True(found != null, name + " not found");
            return found;
        }

        /// <summary>
        /// Pre-order, depth-first walk over LogicalChildren, starting with the element itself and
        /// yielding lazily; it reaches labels by text where no name is available.
        /// </summary>
        static IEnumerable<Element> Tree(Element element)
        {
            yield return element;
            foreach (var child in element.LogicalChildren)
                foreach (var descendant in Tree(child))
                    yield return descendant;
        }

        /// <summary>
        /// The offer detail amounts are serialized into LnOfferDetailItemsBlobbed as JSON, the form
        /// the offer views are given. The monthly savings of 300 is the old payment of 1500 minus
        /// the new payment of 1200.
        /// </summary>
        static LoanOfferDetailLD Offer(int templateType)
        {
            return new LoanOfferDetailLD
            {
                LoanNumber = "5000014223",
                MarketingLoanTemplateTypeId = templateType,
                BorrowerFirstName = "Jane",
                LoanTypeDisclaimer = "Terms apply.",
                LnOfferDetailItemsBlobbed = JsonConvert.SerializeObject(new LnOfferDetailLD
                {
                    PandI = 1500m,
                    NewPandI = 1200m,
                    MonthlySavings = 300m,
                    NewRate = 3.5m,
                    PotentialInitialNewPayment = 1100m
                })
            };
        }

        [Fact]
        public void PagesAndControls_AreCreatedAsTheAppCreatesThem_WithNamedElementsAndLiveBindings()
        {
            var app = StartApp();
            // MainPage is expected to be a BasePage whose master is the sliding menu with its own
            // view model.
            var basePage = (BasePage)app.MainPage;

            // The menu is one page from three pieces
            var menu = Assert.IsType<SlidingMenuPage>(basePage.Master);
            Assert.IsType<SlidingMenuViewModel>(menu.BindingContext);

            // Make a payment: bound to VMLocator.OneTimePaymentVM
            var payOneTime = new PayOneTimePage();
            // The Named calls below only assert that each element exists. The later lines check
            // binding direction: picker and entry to the view model, view model to label, and the
            // button's Command instance.
            var payVm = Assert.IsType<PayOneTimeViewModel>(payOneTime.BindingContext);
            Named<Entry>(payOneTime, "txtPaymentAmount");
            Named<Entry>(payOneTime, "txtAdditionalPrincipal");
            Named<Entry>(payOneTime, "txtAdditionalEscrow");
            Named<DatePicker>(payOneTime, "dtPicker");
            Named<StackLayout>(payOneTime, "stkWallet");
            Named<SteppedSlider>(payOneTime, "slider");
            // Wallets are set after the page is built; selecting index 1 must flow back to
            // payVm.Wallet as the second item.
            payVm.Wallets = new List<string> { "Checking 1234", "Savings 9876" };
            var wallets = Named<Picker>(payOneTime, "PkrWallets");
            wallets.SelectedIndex = 1;
            Assert.Equal("Savings 9876", payVm.Wallet);
            Named<Entry>(payOneTime, "txtPayerName").Text = "Jane Doe";
            Assert.Equal("Jane Doe", payVm.PayerName);
            payVm.TotalAmountToBeWithdrawn = "$1,250.00";
            Assert.Equal("$1,250.00", Named<Label>(payOneTime, "lblTotalAmountToBeWithdrawn").Text);
            Assert.Same(payVm.TapContinue, Named<Button>(payOneTime, "btnContinue").Command);

            // Verify payment: the view model is filled from the payment, the I-agree switch flips SwtAgree
            var payment = new InsertUserPaymentDTO
            {
                DebitName = "Jane Doe",
                EmailAddress = "jane@example.com",
                PaymentAmount = 1000m,
                PaymentSubTotal = 1000m,
                TotalAmountToBeWithdrawn = 1010m,
                BankAccountType = "CHECKING",
                ScheduledPaymentDate = new DateTime(2024, 3, 5)
            };
            // The constructor takes the payment and the payment info and fills the bound labels
            // from them.
            var verify = new PayVerificationPage(payment, new PaymentInfoDTO { FirstName = "Jane", ConvenienceFee = 10m, TotalAppliedToLoan = 1000m });
            var verifyVm = Assert.IsType<PayVerificationViewModel>(verify.BindingContext);
            Assert.Equal("jane@example.com", Named<Label>(verify, "lblEmailAddress").Text);
            Assert.Equal("Jane Doe", Named<Label>(verify, "lblBorrowersName").Text);
            Assert.False(verifyVm.SwtAgree);
            // Toggling the switch must write back to SwtAgree, which shows the binding is two-way.
            Named<Switch>(verify, "swtAgree").IsToggled = true;
            Assert.True(verifyVm.SwtAgree);
            Assert.Same(verifyVm.TapcontinuePayment, Named<Button>(verify, "btnContinue").Command);

            // Payment confirmation: the constructor fills VMLocator.PaymentConfirmationVM; the CCF rows bind its CCF fields
            var confirmation = new PayConfirmationPage(
                new InsertUserPayResults { ConfirmationNumber = "C-778", PaymentDonation = 5m, PaymentTotal = 1015m, BankAccountType = "SAVINGS" },
                "Jane Doe",
                new PaymentInfoDTO { FirstName = "Jane", TotalAppliedToLoan = 1000m });
            // Constructing the page fills the shared confirmation view model. A donation of 5
            // makes IsCCFVisible true, the upper-case SAVINGS shows as Savings, and the donation
            // amount appears among the labels.
            var confirmationVm = Assert.IsType<PayConfirmationViewModel>(confirmation.BindingContext);
            Assert.Equal("C-778", confirmationVm.ConfirmationNumber);
            Assert.True(confirmationVm.IsCCFVisible);
            Assert.Equal("Savings", confirmationVm.BankAccountType);
            // Tree collects every label's text, because these rows are checked by value rather
            // than by name.
            var labels = Tree(confirmation).OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("C-778", labels);
            Assert.Contains("Jane Doe", labels);
            Assert.Contains(confirmationVm.CCFDonationAmount, labels);

            // Headers and results
            var modalHeader = new ModalHeader { Title = "Search Results" };
            Assert.Equal("Search Results", Named<Label>(modalHeader, "lblGenericPageTitle").Text);
            // The address label joins street, city, and state with zip code as "street, city,
            // state zip".
            var results = new LexisNexisResultsView(2, "Jane Doe", "123456789", new DateTime(1980, 1, 2), "1 Main St", "Austin", "TX", "73301", "S-55");
            Assert.IsType<LexisNexisResultsViewModel>(results.BindingContext);
            Assert.Equal("Jane Doe", Named<Label>(results, "lblName").Text);
            Assert.Equal("1 Main St, Austin, TX 73301", Named<Label>(results, "lblFullAddress").Text);
            // The results view's header is looked up by name first, and its title label inside the
            // header's own name scope.
            Assert.Equal("Search Results", Named<Label>(Named<ModalHeader>(results, "hdrResults"), "lblGenericPageTitle").Text);

            // New customer wizard: each step binds its own view model and the continue button pushes the next page
            var ensureSecurity = new NCEnsureSecurityPage();
            // Each wizard page binds its own view model; the secret-question picker must already
            // have items.
            var secretVm = Assert.IsType<NCEnsureSecretViewModel>(ensureSecurity.BindingContext);
            Assert.NotEmpty(Named<Picker>(ensureSecurity, "PkrSecretQuestion1").ItemsSource.Cast<object>());
            Assert.Same(secretVm.TapContinue, Named<Button>(ensureSecurity, "btnContinue").Command);
            Assert.IsType<NCEmailLinkViewModel>(new NCEmailLinkPage().BindingContext);

            var findMyLoan = new NCFindMyLoanPage();
            var findVm = Assert.IsType<NCFindMyLoanViewModel>(findMyLoan.BindingContext);
            var servicers = Named<Picker>(findMyLoan, "PkrPriorServicer");
            // Selecting index 0 sets PriorServicer to the first entry of PriorServicers.
            servicers.SelectedIndex = 0;
            Assert.Equal(findVm.PriorServicers[0], findVm.PriorServicer);
            // The page is pushed first so its continue command has a navigation stack. Each
            // continue is expected to push the next wizard page, which is read back with
            // NavigationStack.Last.
            App.Navigation.PushAsync(findMyLoan, false);
            Device.RunUntilIdle(5000);
            Named<Button>(findMyLoan, "btnContinue").SendClicked();
            Device.RunUntilIdle(5000);
            var ssnVerify = Assert.IsType<NCSSNVerifyPage>(App.Navigation.NavigationStack.Last());
            Assert.IsType<NCSSNVerifyViewModel>(ssnVerify.BindingContext);
            Named<Button>(ssnVerify, "btnContinue").SendClicked();
            Device.RunUntilIdle(5000);
            var loanNumberPage = Assert.IsType<NCLoanNumberPage>(App.Navigation.NavigationStack.Last());
            var loanNumberVm = Assert.IsType<NCLoanNumberViewModel>(loanNumberPage.BindingContext);
            Assert.Same(loanNumberVm.TapReturnHome, Named<Button>(loanNumberPage, "btnReturnHome").Command);

            // Forgot password, second step
            var forgotPassword = new ForgotPasswordOptsPage("jdoe");
            // The user name passed to the constructor reaches the view model. The option labels
            // follow SecretQuestion1 and SecretQuestion2, and setting the second one from
            // SecretQuestionsOpt2 updates its label.
            var forgotVm = Assert.IsType<ForgotPasswordViewModel>(forgotPassword.BindingContext);
            Assert.Equal("jdoe", forgotVm.UserName);
            Assert.Equal(forgotVm.SecretQuestion1, Named<Label>(forgotPassword, "option1").Text);
            forgotVm.SecretQuestion2 = forgotVm.SecretQuestionsOpt2[1];
            Assert.Equal(forgotVm.SecretQuestionsOpt2[1], Named<Label>(forgotPassword, "option2").Text);

            // Loan details (legacy overview page) and the legacy pages that hold the new fields
            var loanDetail = new LoanDetail();
            var loanVm = Assert.IsType<LoanViewModel>(loanDetail.BindingContext);
            loanVm.LoanNumber = "5000014223";
            // Setting LoanNumber on the view model must update the label, so this binding is live
            // rather than set once.
            Assert.Equal("5000014223", Named<Label>(loanDetail, "lblLoanNumber").Text);
            // MyLoanPage is constructed with a null argument and is still expected to bind
            // MyLoanViewModel.
            Assert.IsType<MyLoanViewModel>(new MyLoanPage(null).BindingContext);
            Assert.NotNull(new LoanOverViewPage("5000014223"));
            var quickPay1 = new PopUpQuickPay();
            // The test pins the swiper in this popup at 28 positions.
            Assert.Equal(28, Named<CustomSwiper>(quickPay1, "positionSlider").NumberOfItems);

            // Offers 2, 3, 8, 10 and 11 bind VMLocator.CampaignVM filled from the offer
            foreach (var templateType in new[] { 2, 3, 8, 10, 11 })
            {
                // The conditional picks the view for each template type; casting one branch to
                // ContentView gives the whole expression a common type.
                ContentView details =
                    templateType == 2 ? new Offer2Details(Offer(templateType)) :
                    templateType == 3 ? new Offer3Details(Offer(templateType)) :
                    templateType == 8 ? new Offer8Details(Offer(templateType)) :
                    templateType == 10 ? (ContentView)new Offer10Details(Offer(templateType)) :
                    new Offer11Details(Offer(templateType));
                var campaign = Assert.IsType<CampaignViewModel>(details.BindingContext);
                Assert.Equal(templateType, campaign.MarketingLoanTemplateTypeId);
                // The interest tap gesture sits on Grd1's parent StackLayout, not on the grid, and
                // must use the campaign's command.
                var interest = (StackLayout)Named<Grid>(details, "Grd1").Parent;
                Assert.Same(campaign.CommandbtnInterestTapCommand, interest.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command);
                // The current payment must appear in the detail grid, and the greeting is built
                // from BorrowerFirstName.
                var detailTexts = Tree(Named<Grid>(details, "grdOfferDetails")).OfType<Label>().Select(l => l.Text).ToList();
                Assert.Contains(campaign.CurrentMonthlyPayment, detailTexts);
                Assert.Contains("Dear Jane,", Tree(details).OfType<Label>().Select(l => l.Text));
            }

            // Controls inside the app's own composite controls
            var entry = new TALDARENEntry();
            // The inner Entry's Completed fires once when invoked. After a second handler is added
            // to the control's own Completed, the default command raises the count to 2, so
            // exactly one handler runs per completion.
            Assert.Equal(ReturnType.Done, entry.Entry.ReturnType);
            int completed = 0;
            entry.Entry.Completed += (s, e) => completed++;
            entry.Entry.InvokeCompleted();
            Assert.Equal(1, completed);
            entry.Completed += (s, e) => completed++;
            entry.Command.Execute(null); // the default command completes the control
            Assert.Equal(2, completed);

            var picker = new TALDARENPicker();
            Assert.IsType<CustomPicker>(picker.Picker);
            Assert.True(picker.Picker.IsBold);
            Assert.Equal(Color.White, picker.Picker.LabelColor);
            Assert.Equal(Icon.FACaretDown, Named<FontAwesomeLabel>(picker, "_PickerIcon").Text);
            // SelectedValue is set before the items exist. When ItemsSource arrives, the item
            // whose Value is 2 is selected, giving index 1, and SelectedValue stays 2.
            picker.SelectedValue = 2; // bound before the items arrive
            picker.ItemsSource = new List<TALDARENPickerListItem> { new TALDARENPickerListItem { Text = "One", Value = 1 }, new TALDARENPickerListItem { Text = "Two", Value = 2 } };
            Assert.Equal(1, picker.Picker.SelectedIndex);
            Assert.Equal(2, picker.SelectedValue);

            var stepped = new SteppedSlider();
            var slider = Named<TALDARENSlider>(stepped, "slider");
            // The inner slider's minimum track color is fixed at #DDDDDD.
            Assert.Equal(Color.FromHex("#DDDDDD"), slider.MinColor);

            var history = new PayHistoryPage("5000014223");
            Assert.IsType<CustomListViewWithScroll>(Named<ListView>(history, "PaymentHistoryList"));

            // Queued main-thread work is drained so it cannot run during the next test in the
            // collection.
            Device.RunUntilIdle(5000);
        }

        [Fact]
        public void CustomSwiper_HandsTheQuickPayItemsOn_WhenSwipedToTheEnd_AndNotBefore()
        {
            // StoreLoanNumber is posted to the main thread and run there, so the quick pay later
            // reads this loan number.
            StartApp();
            Device.BeginInvokeOnMainThread(async () => await UserUtil.StoreLoanNumber("5000014223"));
            Device.RunUntilIdle(5000);

            // The total of 1,305 is the 1,200 payment plus the optional 5 donation and 100
            // additional principal, both of which start switched on.
            var quickPayDto = new QuickPayDTO
            {
                QuickPayItems = new List<QuickPayItem>
                {
                    new QuickPayItem { FieldName = "TOTALPAYMENTAMOUNT", LabelText = "Total Payment", ValueText = "$1,200.00" },
                    new QuickPayItem { FieldName = "CCFDONATION", LabelText = "CCF Donation", ValueText = "$5.00", IsOptional = true, DefaultToggle = true },
                    new QuickPayItem { FieldName = "ADDITIONALPRINCIPAL", LabelText = "Additional Principal", ValueText = "$100.00", IsOptional = true, DefaultToggle = true }
                },
                TotalAmountToBeWithdrawn = new TotalAmountToBeWithdrawn { TotalAmountToBeWithdrawnLabel = "Total", TotalAmountToBeWithdrawnValue = "$1,305.00" }
            };

            // The popup as the app shows it, with its view model on a payment service that records the quick pay
            var popup = new PopUpQuickPay2(quickPayDto);
            // The view model is built with the recording service and set as the binding context in
            // place of the popup's own.
            var payments = new RecordingPaymentServices();
            var vm = new QuickPayViewModel2(payments);
            popup.BindingContext = vm;
            // Pushing the popup and loading the items both run on the main thread; RunUntilIdle
            // then completes them.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupNavigation.Instance.PushAsync(popup);
                await vm.LoadData(quickPayDto);
            });
            Device.RunUntilIdle(10000);

            var swiper = Named<CustomSwiper>(popup, "positionSlider");
            // The swiper must target PayConfirmationPage and share the same list instance as
            // vm.ListOfItems, so toggles in the list reach what is handed on.
            Assert.Equal("PayConfirmationPage", swiper.TriggerPage);
            Assert.Same(vm.ListOfItems, swiper.QuickpayData);
            Assert.Equal(3, swiper.QuickpayData.Count);

            // The user turns the CCF donation off in the list
            var list = Named<CustomListView>(popup, "lvwQuickPay");
            // The donation's cell is found by FieldName, and its switch is turned off. The item's
            // IsOn becomes false and the total drops from 1,305 to 1,300, which is parsed as
            // currency in the current culture.
            var ccfCell = list.Cells.Single(c => ((QuickPayViewModel2.QuickPayItem)c.BindingContext).FieldName == "CCFDONATION");
            Assert.IsType<CustomViewCell>(ccfCell);
            NameScopeExtensions.FindByName<Switch>(((ViewCell)ccfCell).View, "SwtchQuickPay").IsToggled = false;
            Device.RunUntilIdle(5000);
            Assert.False(vm.ListOfItems.Single(i => i.FieldName == "CCFDONATION").IsOn);
            Assert.Equal(1300m, decimal.Parse(vm.TotalAmountToBeWithdrawnValue, NumberStyles.Currency, CultureInfo.CurrentCulture));

            // Half way: nothing is paid
            swiper.SelectedPosition = 14;
            Device.RunUntilIdle(5000);
            Assert.Empty(payments.QuickPays);

            // To the end: the items are handed on and the quick pay is made once, as the switches say
            swiper.Swipe();
            Device.RunUntilIdle(5000);
            var request = Assert.Single(payments.QuickPays);
            Assert.Equal("5000014223", request.LoanNumber);
            Assert.True(request.DoNotApplyCCF);
            Assert.False(request.DoNotApplyAdditionalPrincipal);
            Assert.False(request.DoNotApplyAdditionalEscrow);

            // Every popup is popped on the main thread, so the popup stack is empty for the next
            // test.
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (PopupNavigation.Instance.PopupStack.Any())
                    await PopupNavigation.Instance.PopAsync();
            });
            Device.RunUntilIdle(5000);
        }

        [Fact]
        public void Converters_FollowTheirRules()
        {
            var negate = new NegateBooleanConverter();
            // NegateBooleanConverter inverts in both directions.
            Assert.Equal(false, negate.Convert(true, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, negate.ConvertBack(false, typeof(bool), null, CultureInfo.InvariantCulture));

            var inverse = new InverseBoolConverter();
            // ProvideValue returns the same converter instance, and Convert inverts false to true.
            Assert.Same(inverse, ((Xamarin.Forms.Xaml.IMarkupExtension)inverse).ProvideValue(null));
            Assert.Equal(true, inverse.Convert(false, typeof(bool), null, CultureInfo.InvariantCulture));

            var toggleColor = new ToggleToLabelColorConverter();
            // True maps to #666666 and false to LightGray.
            Assert.Equal(Color.FromHex("#666666"), toggleColor.Convert(true, typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal(Color.LightGray, toggleColor.Convert(false, typeof(Color), null, CultureInfo.InvariantCulture));

            // BoolToColorConverter maps true to Black and false to LightGray.
            Assert.Equal(Color.Black, new BoolToColorConverter().Convert(true, typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal(Color.LightGray, new BoolToColorConverter().Convert(false, typeof(Color), null, CultureInfo.InvariantCulture));

            // Both a DateTime and a parseable date string become month/day/year with zero padding;
            // null becomes an empty string.
            var date = DataStringConverter.ToDateFormatString;
            Assert.Equal("03/05/2024", date.Convert(new DateTime(2024, 3, 5), typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("03/05/2024", date.Convert("2024-03-05", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal(string.Empty, date.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));

            var amount = DataStringConverter.ToTALDARENLoanAmountString;
            // A decimal of 1234.5 and the string "$1,234.5" both become "$1,234.50"; null becomes
            // an empty string.
            Assert.Equal("$1,234.50", amount.Convert(1234.5m, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("$1,234.50", amount.Convert("$1,234.5", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal(string.Empty, amount.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));

            // Null and empty text give false, and any other status text, such as Past Due, gives
            // true.
            var status = LoanStatusConverter.TALDARENLoanOverNullConv;
            Assert.Equal(false, status.Convert(null, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, status.Convert(string.Empty, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, status.Convert("Past Due", typeof(bool), null, CultureInfo.InvariantCulture));

            // The phone mask formats a 10 or 11 digit number when the entry loses focus, and clears anything else
            var phone = new Entry();
            // The behaviour acts on losing focus. Ten digits with dashes become the parenthesised
            // form, and formatting an already formatted number leaves it unchanged.
            phone.Behaviors.Add(new PhoneMaskBehavior());
            phone.Text = "555-012-0199";
            phone.Focus();
            phone.Unfocus();
            Assert.Equal("(555) 012-0199", phone.Text);
            phone.Focus();
            phone.Unfocus();
            Assert.Equal("(555) 012-0199", phone.Text);
            // A letter O in place of a zero, or only five digits, makes the behaviour clear the
            // text instead of formatting it.
            phone.Text = "555-O12-0199";
            phone.Focus();
            phone.Unfocus();
            Assert.Equal(string.Empty, phone.Text);
            phone.Text = "12345";
            phone.Focus();
            phone.Unfocus();
            Assert.Equal(string.Empty, phone.Text);
        }
    }
}
