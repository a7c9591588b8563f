/*
 * Checks the app's input behaviours, converters, email and HTML helpers and XAML views on plain
 * Xamarin.Forms objects, without a device. Behaviours are attached to bare Entry controls and
 * driven by setting Text, which raises the text changes they react to. TypeKeys adds one character
 * at a time to mimic typing, while a single assignment mimics a paste. The last test loads each
 * embedded XAML resource, constructs its class and checks that InitializeComponent filled every
 * x:Name field. It joins the CoreServices collection because it registers services on the shared
 * DependencyService and creates the App.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GalneRio.Core.Behaviors;
using GalneRio.Core.Controls;
using GalneRio.Core.DAL.LocalData.Interfaces;
using GalneRio.Core.Interfaces;
using GalneRio.Droid.Services;
using GalneRio.LocalData;
using GalneRio.Utilities;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace GalneRio.Tests
{
    [Collection("CoreServices")]
    public class BehaviorsAndXamlTests
    {
        // Types into the entry one key at a time, as a user does.
        static void TypeKeys(Entry entry, string keys)
        {
            // Each assignment is a separate text change, so a behaviour sees every intermediate
            // value and may rewrite it before the next key is added. Null text is treated as empty
            // so the first key works.
            foreach (var key in keys)
                entry.Text = (entry.Text ?? "") + key;
        }

        [Fact]
        public void CurrencyMask_InsertsTheMaskCharactersAsTheUserTypes_AndCutsWhatIsLongerThanTheMask()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new CurrencyMask { Mask = "$XX.XX" });

            // Traced with mask $XX.XX: "1" becomes "$1"; after "23" the '.' from the mask appears
            // before the third digit, giving "$12.3"; "45" fills the last slot up to "$12.34".
            TypeKeys(entry, "1");
            Assert.Equal("$1", entry.Text);
            TypeKeys(entry, "23");
            Assert.Equal("$12.3", entry.Text);
            TypeKeys(entry, "45");
            Assert.Equal("$12.34", entry.Text);

            // Pasted at once: trimmed to the mask's length, then masked
            entry.Text = "1234567";
            // Seven digits meet a mask with four X slots; only "1234" survives, masked as
            // "$12.34".
            Assert.Equal("$12.34", entry.Text);

            // Clearing the entry is left alone
            entry.Text = "";
            Assert.Equal("", entry.Text);

            // Without a mask the text is not touched
            var plain = new Entry();
            // No Mask is set on this behaviour.
            plain.Behaviors.Add(new CurrencyMask());
            plain.Text = "1234";
            Assert.Equal("1234", plain.Text);
        }

        [Fact]
        public void EntryLengthValidator_KeepsTheTextWithinMaxLength()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new EntryLengthValidator { MaxLength = 5 });

            // Six keys with MaxLength 5: the sixth is dropped.
            TypeKeys(entry, "123456");
            Assert.Equal("12345", entry.Text);

            // A paste longer by several characters is cut back to MaxLength
            entry.Text = "abcdefghij";
            Assert.Equal("abcde", entry.Text);

            // A binding that clears the text
            entry.Text = null;
            // Null must stay null; it is neither turned into an empty string nor allowed to throw.
            Assert.Null(entry.Text);
        }

        [Fact]
        public void NumberValidationBehavior_ColoursTheTextRed_UnlessItIsAWholeNumber()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new NumberValidationBehavior());

            entry.Text = "1250";
            // Color.Default means a whole number leaves the entry's normal colour in place.
            Assert.Equal(Color.Default, entry.TextColor);
            entry.Text = "12.50";
            // A decimal point makes the text invalid, and so does an empty string.
            Assert.Equal(Color.Red, entry.TextColor);
            entry.Text = "";
            Assert.Equal(Color.Red, entry.TextColor);
        }

        [Fact]
        public void PhoneFormEntry_MasksWhileTyping_AndLeavesAClearedNumberEmptyWhenLeft()
        {
            // As LoanEditPage declares its phone fields: the Phone type attaches the PhoneMaskBehavior
            var phone = new TALDARENFormEntry { Type = TALDARENFormEntryType.Phone, MaxLength = 10 };
            // The form entry wraps an inner Entry. Typing goes to that Entry, and phone.Text must
            // mirror it.
            var entry = phone.Entry;

            entry.Focus();
            TypeKeys(entry, "5550120199");
            // Ten digits are grouped as area code in brackets, then three digits, a dash and four
            // digits, while typing.
            Assert.Equal("(555) 012-0199", entry.Text);
            entry.Unfocus();
            Assert.Equal("(555) 012-0199", entry.Text);
            Assert.Equal("(555) 012-0199", phone.Text);

            entry.Focus();
            entry.Text = "";
            entry.Unfocus();
            // Clearing the field and leaving it must not put the mask characters back.
            Assert.Equal("", entry.Text);
        }

        [Fact]
        public void PhoneMaskBehavior_KeepsEveryDigitOfAnElevenDigitNumber()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new PhoneMaskBehavior());
            entry.Focus();
            // An eleven-digit number pasted with dashes; the leading digit must be kept as its own
            // group ahead of the bracketed area code.
            entry.Text = "1-555-012-0199";
            entry.Unfocus();
            Assert.Equal("1 (555) 012-0199", entry.Text);
        }

        [Fact]
        public void RegexUtilities_AcceptsOnlyWellFormedEmails_AndStripsHtmlFromMessages()
        {
            // Accepted forms include a quoted local part containing a space and a bracketed IP
            // literal as the domain. Null, consecutive dots in the local part, and a domain
            // without a dot are rejected.
            Assert.True(RegexUtilities.IsValidEmail("jane.doe@example.com"));
            Assert.True(RegexUtilities.IsValidEmail("\"jane doe\"@example.com"));
            Assert.True(RegexUtilities.IsValidEmail("jane@[10.0.0.1]"));

            Assert.False(RegexUtilities.IsValidEmail(null));
            Assert.False(RegexUtilities.IsValidEmail("jane..doe@example.com"));
            Assert.False(RegexUtilities.IsValidEmail("jane@example"));

            // SanitizeString removes the tags and trims both ends. The <br/> leaves nothing
            // behind, so the space after it is what separates the two sentences.
            Assert.Equal("Payment failed. Try again.", RegexUtilities.SanitizeString("  <b>Payment failed.</b><br/> Try again. "));
        }

        [Fact]
        public void CurrencyConverter_ShowsAmountsAsCurrency_AndReadsTypedDigitsAsCents()
        {
            var converter = new CurrencyConverter();
            // The expected "$1,234.50" depends on the current culture, not on the InvariantCulture
            // argument. So the test pins en-US and restores the old culture in finally, since
            // CurrentCulture would otherwise leak into later tests on this thread.
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal("$1,234.50", converter.Convert(1234.5m, typeof(string), null, CultureInfo.InvariantCulture));
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }

            object Back(string text) => converter.ConvertBack(text, typeof(decimal), null, CultureInfo.InvariantCulture);
            Assert.Equal(123.45m, Back("$1,234.5")); // the user deleted the last digit: the digits shift into the cents
            // Text with no digits reads as 0, and so does a zero amount.
            Assert.Equal(0m, Back("abc"));
            Assert.Equal(0m, Back("$0.00"));
            Assert.Equal(0m, Back("12345678901234567890123")); // too many digits for a long

            // before the data loads there is no amount to show
            Assert.Equal("", converter.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
            // An empty string is treated like null.
            Assert.Equal("", converter.Convert("", typeof(string), null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Supplies a plain argument for a view constructor parameter. Strings get a sample loan
        /// number, and the offer type gets an object whose blob is valid serialized JSON so a view
        /// can deserialize it. A string list gets one item, and any other type gets a new default
        /// instance, using the underlying type for a Nullable. Activator.CreateInstance needs a
        /// public parameterless constructor for reference types, so other parameter types make it
        /// throw.
        /// </summary>
        static object Sample(Type type)
        {
            if (type == typeof(string))
                return "5000014223";
            if (type == typeof(LoanOfferDetailLD))
                return new LoanOfferDetailLD { LoanNumber = "5000014223", LnOfferDetailItemsBlobbed = JsonConvert.SerializeObject(new LnOfferDetailLD()) };
            if (type == typeof(List<string>))
                return new List<string> { "5000014223" };
            return Activator.CreateInstance(Nullable.GetUnderlyingType(type) ?? type);
        }

        [Fact]
        public void XamlViews_AreBuiltByInitializeComponent_WithEveryNamedElementFilled()
        {
            // Views may open the database or ask for the app version while they are constructed,
            // so both services are registered before App is built. App is created once, reused for
            // its own XAML entry, and its queued start-up work is drained with a 5 s limit.
            DependencyService.Register<ISQLite, TempFileSQLite>();
            // HelpPage shows the version the Android head reports
            DependencyService.Register<IAppVersionAndBuild, AppVersionAndBuild_Android>();
            var app = new App();
            Device.RunUntilIdle(5000);

            // XAML may use either the 2009 or the 2006 x: namespace, so both are checked for Class
            // and Name.
            XNamespace x2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
            XNamespace x2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
            var assembly = typeof(App).Assembly;
            var built = new List<string>();
            var failures = new List<string>();
            foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
            {
                XElement root;
                using (var stream = assembly.GetManifestResourceStream(resource))
                    root = XDocument.Load(stream).Root;
                var className = (string)root.Attribute(x2009 + "Class") ?? (string)root.Attribute(x2006 + "Class");
                // A XAML resource without x:Class, such as a standalone resource dictionary, has
                // no generated class and is skipped.
                if (className == null)
                    continue;
                var type = assembly.GetType(className);
                Assert.True(type != null, className + " not compiled");
                // A non-public, parameterless InitializeComponent shows that the XAML was compiled
                // into the class.
                Assert.NotNull(type.GetMethod("InitializeComponent", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null));

                object view;
                if (type == typeof(App))
                    view = app;
                else
                {
                    // the constructor with the fewest arguments, given plain values of their types
                    var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                    // A constructor that throws is recorded and the loop moves on, so one run
                    // reports every failing view instead of stopping at the first.
                    try { view = ctor.Invoke(ctor.GetParameters().Select(p => Sample(p.ParameterType)).ToArray()); }
                    catch (TargetInvocationException e) { failures.Add(className + ": " + e.InnerException); continue; }
                }
                // Drains work queued by the constructor before the fields are read.
                Device.RunUntilIdle(5000);

                // x:Name outside templates (names inside a DataTemplate belong to each instance of it)
                var names = root.Descendants()
                    .Where(e => !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate" || a.Name.LocalName == "ControlTemplate"))
                    .Select(e => (string)e.Attribute(x2009 + "Name") ?? (string)e.Attribute(x2006 + "Name"))
                    .Where(n => n != null);
                // Each named element must match a field of the same name that InitializeComponent
                // set. GetField includes non-public fields because generated fields need not be
                // public.
                foreach (var name in names)
                {
                    var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    Assert.True(field != null, className + "." + name + " has no field");
                    Assert.True(field.GetValue(view) != null, className + "." + name + " is null");
                }
                built.Add(className);
            }

            // Checked after the loop so the message lists every failure, one per line.
            Assert.True(failures.Count == 0, string.Join("\n", failures));
            // Requiring more than 50 views guards against the loop quietly finding only a few
            // resources.
            Assert.True(built.Count > 50, "only " + built.Count + " views");
        }
    }
}
