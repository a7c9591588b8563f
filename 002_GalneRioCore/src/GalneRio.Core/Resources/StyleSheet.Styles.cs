/*
 * Builds a resource dictionary in code: named colors first, then page background styles,
 * per-device sizes and margins, and Label styles. Keys must be added in order, because several
 * Label styles read earlier entries through this[...] when built, while others look colors up
 * later through DynamicResource. Small helpers build the setters, the styles and the per-platform
 * or per-idiom values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Resources
{
    public partial class StyleSheet : ResourceDictionary
    {
        private void InitializeComponent()
        {
            Add("TALDARENWhite", Color.FromHex("#FFFFFF"));
            Add("TALDARENBlue", Color.FromHex("#005885"));
            Add("TALDARENDarkBlue2", Color.FromHex("#00008B"));
            Add("TALDARENLightBlue", Color.FromHex("#0088CE"));
            Add("TALDARENMedBlue", Color.FromHex("#02A9FF"));
            Add("TALDARENGray", Color.FromHex("#D3D3D3"));
            Add("TALDARENDarkGray", Color.FromHex("#40474E"));
            Add("TALDARENDarkishGray", Color.FromHex("#909295"));
            Add("TALDARENMedGray", Color.FromHex("#DDDDDD"));
            Add("TALDARENLightGray", Color.FromHex("#606060"));
            Add("TALDARENLighterOrange", Color.FromHex("#FFC04C"));
            Add("TALDARENMedLightGray", Color.FromHex("#A8A8A8"));
            Add("TALDARENLighterGray", Color.FromHex("#D3D3D3"));
            Add("TALDARENReallyLightGray", Color.FromHex("#F5F5F5"));
            Add("TALDARENBorderGray", Color.FromHex("#D6D7D6"));
            Add("TALDARENRed", Color.FromHex("#FF0000"));
            Add("TALDARENDarkBlue", Color.FromHex("#1E3464"));
            Add("TALDARENGreen", Color.FromHex("#3B8433"));
            Add("TALDARENLabelGray", Color.FromHex("#595959"));
            Add("TALDARENOrange", Color.FromHex("#F7901D"));
            Add("TALDARENLightBlack", Color.FromHex("#15201E"));
            Add("TALDARENLightOrange", Color.FromHex("#FFB347"));
            Add("TALDARENGrayIcon", Color.FromHex("#707070"));
            Add("TALDARENWhiteGray", Color.FromHex("#FAFAFA"));
            Add("TALDARENMedOrange", Color.FromHex("#F36021"));
            Add("TALDARENHeaderMedBlue", Color.FromHex("#275085"));
            Add("TALDARENHeaderLightBlue", Color.FromHex("#0088CE"));
            Add("TALDARENFontBlack", Color.FromHex("#40474E"));

            Add("TALDARENBackGround", PageStyle("TALDARENWhiteGray"));
            Add("TALDARENBackGroundWhite", PageStyle("TALDARENWhite"));

            Add("MenuHeight", IdiomValue(new GridLength(50), new GridLength(50), new GridLength(50), new GridLength(50)));
            Add("MenuTitle", IdiomValue(16d, 18d, 20d, 20d));
            Add("TopPadding", IdiomValue(new Thickness(15, 20, 15, 0), new Thickness(15, 0), new Thickness(15, 20, 15, 0), new Thickness(15, 0)));
            Add("HyphenMargin", IdiomValue(new Thickness(0, 10, 0, 0), new Thickness(0, 25, 0, 0), new Thickness(0, 10, 0, 0), new Thickness(0, 25, 0, 0)));
            Add("HamburgerMargin", IdiomValue(new Thickness(15, 22, 0, 0), new Thickness(10, 10, 0, 0), new Thickness(15, 22, 0, 0), new Thickness(10, 10, 0, 0)));
            Add("TALDARENHeaderMargin", IdiomValue(new Thickness(0, 40, 0, 0), new Thickness(0, 0, 0, 0), new Thickness(0, 30, 0, 0), new Thickness(0, 0, 0, 0)));
            Add("TALDARENSubHeaderMargin", IdiomValue(new Thickness(60, 40, 0, 10), new Thickness(60, 30, 0, 0), new Thickness(60, 40, 0, 10), new Thickness(60, 30, 0, 0)));
            Add("TALDARENDividerMargin", IdiomValue(new Thickness(0, 20, 0, 5), new Thickness(0, 20, 0, 5), new Thickness(0, 20, 0, 5), new Thickness(0, 20, 0, 5)));
            Add("MenuPadding", IdiomValue(new Thickness(20, 5, 0, 5), new Thickness(20, 5, 0, 5), new Thickness(20, 5, 0, 5), new Thickness(20, 5, 0, 5)));
            Add("LogoMargin", IdiomValue(new Thickness(25, 90, 25, 0), new Thickness(25, 60, 25, 0), new Thickness(25, 90, 25, 0), new Thickness(25, 60, 25, 0)));
            Add("EntryIconPadding", IdiomValue(new Thickness(1, 0, 0, 0), new Thickness(1, 0, 0, 0), new Thickness(1, 0, 0, 0), new Thickness(1, 0, 0, 0)));
            Add("SideMenuHeight", IdiomValue(220d, 200d, 220d, 200d));
            Add("LoanSummaryDivWidth", IdiomValue(new GridLength(190), new GridLength(190), new GridLength(280), new GridLength(270)));
            Add("PayDivWidth", IdiomValue(new GridLength(230), new GridLength(220), new GridLength(340), new GridLength(330)));
            Add("PayDivWidthRequest", IdiomValue(220d, 222d, 335d, 340d));
            Add("PayDivWidthHeader", IdiomValue(new GridLength(120), new GridLength(120), new GridLength(240), new GridLength(240)));
            Add("PayVerifyDivWidth", IdiomValue(new GridLength(235), new GridLength(230), new GridLength(350), new GridLength(350)));
            Add("MyLoansMargin", IdiomValue(new Thickness(-7, 0, -7, 0), new Thickness(-35, 0, -35, 0), new Thickness(-7, 0, -7, 0), new Thickness(-35, 0, -35, 0)));

            Add("RegularFont", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.None),
                Set(Label.TextColorProperty, new DynamicResource("TALDARENDarkGray"))));
            Add("BoldFont", LabelStyle(
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.TextColorProperty, new DynamicResource("TALDARENDarkGray"))));

            Add("FontSizeLarge", IdiomValue(20d, 18d, 22d, 20d));
            Add("FontSizeMedium", IdiomValue(18d, 16d, 20d, 20d));
            Add("FontSizeCampaignHdr", IdiomValue(16d, 16d, 20d, 20d));
            Add("FontSizeSmall", IdiomValue(16d, 14d, 16d, 14d));
            Add("FontSizeVerySmall", IdiomValue(14d, 12d, 14d, 12d));
            Add("FontDisclaimer", IdiomValue(14d, 13d, 14d, 13d));
            Add("FontSizeMicro", IdiomValue(13d, 11d, 13d, 11d));

            Add("TALDARENLabel", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.None),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, this["TALDARENDarkGray"]),
                Set(Label.FontSizeProperty, this["FontSizeMedium"])));
            Add("TALDARENLabelBold", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, this["TALDARENLightBlack"]),
                Set(Label.FontSizeProperty, this["FontSizeMedium"])));
            Add("TALDARENLabelBoldHeader", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, Color.FromHex("#15201E")),
                Set(Label.FontSizeProperty, this["FontSizeSmall"])));
            Add("TALDARENLabelRegular", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, Color.FromHex("#666666")),
                Set(Label.FontSizeProperty, PlatformValue(18d, 14d))));
            Add("TALDARENQuickPayRegular", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.None),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, this["TALDARENLightBlack"]),
                Set(Label.FontSizeProperty, PlatformValue(18d, 16d))));
            Add("TALDARENQuickPayBold", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, this["TALDARENLightBlue"]),
                Set(Label.FontSizeProperty, PlatformValue(18d, 16d))));
            Add("TALDARENHeaderLabel", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.TextColorProperty, this["TALDARENDarkBlue"]),
                Set(Label.FontSizeProperty, PlatformValue(18d, 16d))));
            Add("TALDARENBlueHeader", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.TextColorProperty, this["TALDARENDarkBlue2"]),
                Set(Label.FontSizeProperty, PlatformValue(20d, 18d))));
            Add("CMSNCHeaderLabel", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.TextColorProperty, this["TALDARENDarkBlue"]),
                Set(Label.FontSizeProperty, PlatformValue(22d, 18d))));
            Add("TALDARENMainHeader", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.TextColorProperty, this["TALDARENDarkGray"]),
                Set(Label.FontSizeProperty, PlatformValue(17d, 17d))));
            Add("TALDARENSideMenuNav", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoBold"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.TextColorProperty, this["TALDARENDarkGray"]),
                Set(Label.FontSizeProperty, PlatformValue(20d, 16d))));
            Add("TALDARENSideMenuSubNav", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.None),
                Set(Label.TextColorProperty, this["TALDARENDarkGray"]),
                Set(Label.FontSizeProperty, PlatformValue(20d, 16d))));
            Add("TALDARENPayConfirmation", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.Bold),
                Set(Label.TextColorProperty, this["TALDARENGreen"]),
                Set(Label.FontSizeProperty, PlatformValue(24d, 22d))));
            Add("TALDARENLabelMedium", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.None),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, this["TALDARENLabelGray"]),
                Set(Label.FontSizeProperty, PlatformValue(14d, 14d))));
            Add("TALDARENEntry", LabelStyle(
                Set(Label.FontFamilyProperty, "RobotoRegular"),
                Set(Label.FontAttributesProperty, FontAttributes.None),
                Set(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                Set(Label.TextColorProperty, this["TALDARENDarkGray"]),
                Set(Label.FontSizeProperty, PlatformValue(18d, 16d))));

            Add("MainWidthFactor", IdiomValue(1d, 1d, 0.6, 0.6));
            Add("MainXFactor", IdiomValue(0d, 0d, 0.2, 0.2));
            Add("LoanOverViewImgX", IdiomValue(110d, 90d, 110d, 90d));
            Add("LoanOverViewHeight", IdiomValue(-20d, -10d, -20d, -20d));
        }

        private static Style PageStyle(string backgroundKey)
        {
            // ApplyToDerivedTypes lets this style reach pages that subclass ContentPage, not only
            // ContentPage itself.
            var style = new Style(typeof(ContentPage)) { ApplyToDerivedTypes = true };
            style.Setters.Add(Set(VisualElement.BackgroundColorProperty, new DynamicResource(backgroundKey)));
            return style;
        }

        private static Style LabelStyle(params Setter[] setters)
        {
            var style = new Style(typeof(Label));
            foreach (var setter in setters)
                style.Setters.Add(setter);
            return style;
        }

        private static Setter Set(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        private static OnPlatform<T> PlatformValue<T>(T ios, T android)
        {
            return new OnPlatform<T> { iOS = ios, Android = android };
        }

        /// <summary>
        /// Arguments go phone iOS, phone Android, tablet iOS, tablet Android; for example,
        /// IdiomValue(16d, 14d, 16d, 14d) gives 14 on an Android phone.
        /// </summary>
        private static OnIdiom<T> IdiomValue<T>(T phoneIos, T phoneAndroid, T tabletIos, T tabletAndroid)
        {
            return new OnIdiom<T>
            {
                Phone = PlatformValue(phoneIos, phoneAndroid),
                Tablet = PlatformValue(tabletIos, tabletAndroid)
            };
        }
    }
}
