/*
 * Checks the offer card and the Android renderers in the running app. The offer tests sign in, tap
 * the card's button or finish a Quick Pay swipe, and check alerts, the server's stored offer and
 * that nothing was thrown on the main thread. The renderer test walks the login page, the side
 * menu and the payment page, fetches each element's platform renderer and checks the native
 * control's settings.
 */
using System.Linq;
using Android.Views.InputMethods;
using GalneRio.Core.Controls;
using GalneRio.Core.DAL.API;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Views;
using GalneRio.Droid.CustomRenderer;
using GalneRio.Droid.Renderer;
using GalneRio.LocalData;
using GalneRio.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GalneRio.Tests
{
    // Issue 10's jobs, started from the host (MainActivity) against the stand-in server, as a user does them.
    public class OfferAndRendererJobsTests : UserJobs
    {
        public OfferAndRendererJobsTests(ServerFixture server) : base(server)
        {
            // The list of main-thread exceptions is cleared for each test so that the Assert.Empty
            // checks see only that test's errors.
            Device.MainThreadExceptions.Clear();
        }

        [Fact]
        public void OfferCard_ShowsOnTheOverview_AndIAmInterestedReachesTheServer()
        {
            var overview = Assert.IsType<MyLoanPage>(SignIn("jsmith", "Password1!"));

            // The overview must hold exactly one offer card.
            var card = overview.Descendants().OfType<Offer1Details>().Single();
            Tap(card, "I AM INTERESTED");

            Assert.Empty(Device.MainThreadExceptions);
            // The tap raises an alert with this title and message, which may come alongside other
            // alerts.
            Assert.Contains(Page.Alerts, a => (a.Title, a.Message) == ("My Loans", "I Am Interested"));
            // Reading the offers back from the server shows the interest was recorded on the offer
            // of template type 1.
            var offer = Await(() => APIManager.GetQualifyOfferByLoanNumber("1000000001")).Single(o => o.MarketingLoanTemplateTypeId == 1);
            Assert.True(offer.IsUserInterested);
        }

        [Fact]
        public void OfferCard_WithoutOfferOrItsItems_ShowsWithoutTheSavingsHeader()
        {
            SignIn("jsmith", "Password1!");
            // A card built with no offer gets a default header, while an offer whose items field
            // holds the text "null" gets an empty header.
            var noOffer = new Offer1Details(null);
            var noItems = new Offer1Details(new LoanOfferDetailLD { MarketingLoanTemplateTypeId = 1, LnOfferDetailItemsBlobbed = "null" });

            Assert.Equal("See Our Offer Below", ((CampaignViewModel)noOffer.BindingContext).AdvertisementHeader);
            Assert.Equal("", ((CampaignViewModel)noItems.BindingContext).AdvertisementHeader);
        }

        [Fact]
        public void DemoQuickPayThankYou_ShowsTheOffer()
        {
            var overview = Assert.IsType<MyLoanPage>(SignIn("***QUICKPAY100", "Demo1234!"));
            Assert.Single(overview.Descendants().OfType<Offer1Details>());

            Tap(overview, "QUICK PAY");
            // The swipe acts on the topmost popup, the Quick Pay one, and then runs to idle so the
            // thank-you popup can show.
            PopupNavigation.Instance.PopupStack.Last().Descendants().OfType<CustomSwiper>().Single().Swipe();
            Assert.True(Device.RunUntilIdle());

            var thankYou = Assert.IsType<PopUpQPThankyou>(PopupNavigation.Instance.PopupStack.Last());
            Assert.Single(thankYou.Descendants().OfType<Offer1Details>());
            Assert.Empty(Device.MainThreadExceptions);
        }

        [Fact]
        public void ShownElements_GetTheirRenderers_WhichDoTheirWork()
        {
            LoginPage login = StartApp();
            foreach (var name in new[] { "username", "password" })
            {
                // Each named entry wraps exactly one CustomEntry, whose renderer must be the
                // custom one bound to that element.
                var entry = login.FindByName<TALDARENEntry>(name).Descendants().OfType<CustomEntry>().Single();
                var renderer = Assert.IsType<CustomEntryRenderer>(Platform.GetRenderer(entry));
                Assert.Same(entry, renderer.Element);
                // The native control shows a Done key, with 25 as its left and right padding and 0
                // at top and bottom.
                Assert.Equal((ImeAction.Done, "Done"), (renderer.Control.ImeOptions, renderer.Control.ImeActionLabel));
                Assert.Equal((25, 0, 25, 0), (renderer.Control.PaddingLeft, renderer.Control.PaddingTop, renderer.Control.PaddingRight, renderer.Control.PaddingBottom));
            }

            var icons = App.basePage.Master.Descendants().OfType<FontAwesomeLabel>().ToList();
            Assert.NotEmpty(icons);
            foreach (var icon in icons)
            {
                var renderer = Assert.IsType<FontAwesomeLabelRenderer>(Platform.GetRenderer(icon));
                Assert.Same(icon, renderer.Element);
                // Every menu icon loads its typeface from the Fonts asset folder, under the name
                // FontAwesomeLabel.Typeface with an .otf extension.
                Assert.Equal("Fonts/" + FontAwesomeLabel.Typeface + ".otf", renderer.Control.Typeface.AssetPath);
            }

            SignIn(login, "jsmith", "Password1!");
            Tap(App.basePage.Master, "Make a Payment");
            var datePicker = Assert.IsType<PayOneTimePage>(Shown).Descendants().OfType<DatePicker>().Single();
            var dateRenderer = Assert.IsType<TALDARENDatePickerRenderer>(Platform.GetRenderer(datePicker));
            Assert.Same(datePicker, dateRenderer.Element);
            // The date picker's native control has no background and zero padding on all four
            // sides.
            Assert.Null(dateRenderer.Control.Background);
            Assert.Equal((0, 0, 0, 0), (dateRenderer.Control.PaddingLeft, dateRenderer.Control.PaddingTop, dateRenderer.Control.PaddingRight, dateRenderer.Control.PaddingBottom));
        }
    }
}
