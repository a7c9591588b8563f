/*
 * Builds the sliding menu's whole view tree in code and binds it by property and command names to
 * the page's binding context. InitializeComponent stacks a loan header, navigation rows and a
 * footer of log-out and account buttons inside a scroll view. The loan header is either a
 * multi-loan frame with a picker or a single-loan block, and bindings decide which one shows.
 * Small factory methods build the repeated pieces and place them in grid cells. Resource<T> finds
 * styles, colours and sizes, while ForPlatform and ForIdiom pick values for each device.
 */
using GalneRio.Core.Controls;
using GalneRio.Core.Resources;
using ImageCircle.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    public partial class SlidingMenuPage : ContentPage
    {
        private StackLayout stkPkrLoan;
        private Label lblAddress;
        private Label lblLoan;
        private FontAwesomeLabel LoanChevron;
        private Xamarin.Forms.Picker PkrLoan;
        /// <summary>
        /// A transparent box in the same single-grid cell as the single-loan text, so it covers
        /// that block and takes touches there.
        /// </summary>
        private BoxView MyLoanTapArea1;
        private BoxView MyLoansTapArea1;
        /// <summary>
        /// Each of the log-out and account groups fills one footer column with five views: tap
        /// areas in the 30-unit top and bottom rows, and the circle, icon and caption in the rows
        /// between.
        /// </summary>
        private BoxView LogOutTapArea1;
        private CircleImage LogOutTapArea2;
        private FontAwesomeLabel LogOutTapArea3;
        private Label LogOutTapArea4;
        private BoxView LogOutTapArea5;
        private BoxView MyAccountTapArea1;
        private CircleImage MyAccountTapArea2;
        private FontAwesomeLabel MyAccountTapArea3;
        private Label MyAccountTapArea4;
        private BoxView MyAccountTapArea5;

        /// <summary>
        /// Resources must be assigned first, because every Resource&lt;T&gt; call below reads it
        /// before falling back to the application. Both loan headers are always added, and only the
        /// MultipleLoans and SingleLoan bindings decide which one is visible. On iOS the picker
        /// uses UpdateMode.WhenFinished, so a selection is committed when the picker closes, not on
        /// each scroll step.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary { MergedWith = typeof(StyleSheet) };
            BackgroundColor = Color.White;
            Title = "Menu";

            var menuStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Margin = ForIdiom(
                    ForPlatform(new Thickness(0, 30, 0, 0), new Thickness(0, 0, 0, 0)),
                    ForPlatform(new Thickness(0, 30, 0, 0), new Thickness(0, 0, 0, 0)))
            };

            // Header shown when the borrower has several loans
            stkPkrLoan = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 15, 10, 15)
            };
            stkPkrLoan.SetBinding(IsVisibleProperty, "MultipleLoans");

            var loanFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Resource<Color>("TALDARENLightGray"),
                BackgroundColor = Resource<Color>("TALDARENDarkBlue2"),
                Padding = new Thickness(0, 10, 0, 10),
                Margin = new Thickness(0, 0, 0, 0),
                CornerRadius = ForPlatform(15f, 15f)
            };

            var loanHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Resource<Color>("TALDARENDarkBlue2"),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 5, 10, 5)
            };

            var loanGrid = new Grid { RowSpacing = 0 };
            loanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.85, GridUnitType.Star) });
            loanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.15, GridUnitType.Star) });

            lblAddress = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Resource<double>("FontSizeSmall"),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                Style = Resource<Style>("TALDARENLabel")
            };
            Grid.SetRow(lblAddress, 0);
            Grid.SetColumn(lblAddress, 0);
            lblAddress.SetBinding(Label.TextProperty, "LoanAddress", BindingMode.TwoWay);
            loanGrid.Children.Add(lblAddress);

            lblLoan = new Label
            {
                FontSize = Resource<double>("FontSizeSmall"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.White,
                Style = Resource<Style>("TALDARENLabel"),
                Margin = ForIdiom(
                    ForPlatform(new Thickness(5, 4, 0, 0), new Thickness(5, 0, 0, 0)),
                    ForPlatform(new Thickness(5, 4, 0, 0), new Thickness(5, 0, 0, 0)))
            };
            Grid.SetRow(lblLoan, 1);
            Grid.SetColumn(lblLoan, 0);
            lblLoan.SetBinding(Label.TextProperty, "LoanNumberMask");
            loanGrid.Children.Add(lblLoan);

            LoanChevron = new FontAwesomeLabel
            {
                TextColor = Color.White,
                Text = Icon.FAChevronDown,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 5, 0),
                FontSize = Resource<double>("FontSizeSmall")
            };
            Grid.SetRow(LoanChevron, 0);
            Grid.SetColumn(LoanChevron, 1);
            Grid.SetRowSpan(LoanChevron, 2);
            loanGrid.Children.Add(LoanChevron);

            loanHeader.Children.Add(loanGrid);
            loanFrame.Content = loanHeader;
            stkPkrLoan.Children.Add(loanFrame);
            menuStack.Children.Add(stkPkrLoan);

            PkrLoan = new Xamarin.Forms.Picker
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Title = "Loans",
                Margin = new Thickness(0, 0, 0, 40)
            };
            PkrLoan.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, UpdateMode.WhenFinished);
            PkrLoan.SetBinding(Xamarin.Forms.Picker.ItemsSourceProperty, "LoansListData");
            PkrLoan.SetBinding(Xamarin.Forms.Picker.SelectedIndexProperty, "SelectedIdx");
            PkrLoan.SetBinding(Xamarin.Forms.Picker.SelectedItemProperty, "SelectedLoan");
            menuStack.Children.Add(PkrLoan);

            // Header shown when the borrower has a single loan
            var singleLoanStack = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                BackgroundColor = Resource<Color>("TALDARENDarkBlue2"),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            singleLoanStack.SetBinding(IsVisibleProperty, "SingleLoan");

            var singleLoanGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 0,
                HeightRequest = 75
            };
            singleLoanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            singleLoanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var singleLoanText = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(0)
            };
            Grid.SetRow(singleLoanText, 0);
            Grid.SetColumn(singleLoanText, 0);

            var singleLoanAddress = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Resource<double>("FontSizeSmall"),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                Style = Resource<Style>("TALDARENLabel")
            };
            singleLoanAddress.SetBinding(Label.TextProperty, "LoanAddress", BindingMode.TwoWay);
            singleLoanText.Children.Add(singleLoanAddress);

            var singleLoanNumber = new Label
            {
                FontSize = Resource<double>("FontSizeSmall"),
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                Style = Resource<Style>("TALDARENLabel")
            };
            singleLoanNumber.SetBinding(Label.TextProperty, "LoanNumberMask");
            singleLoanText.Children.Add(singleLoanNumber);

            singleLoanGrid.Children.Add(singleLoanText);

            MyLoanTapArea1 = new BoxView
            {
                Color = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(MyLoanTapArea1, 0);
            Grid.SetColumn(MyLoanTapArea1, 0);
            singleLoanGrid.Children.Add(MyLoanTapArea1);

            singleLoanStack.Children.Add(singleLoanGrid);
            menuStack.Children.Add(singleLoanStack);

            // Navigation
            menuStack.Children.Add(CreateNavHeader("LOAN", new Thickness(30, 15, 0, 0)));
            menuStack.Children.Add(CreateSubNavItem("Overview", "LoanOverViewTapCommand"));
            menuStack.Children.Add(CreateSubNavItem("Loan Summary", "LoanSummaryTapCommand"));
            menuStack.Children.Add(CreateDivider(new Thickness(0, 15, 0, 10)));
            menuStack.Children.Add(CreateNavHeader("PAYMENT", new Thickness(30, 25, 0, 0)));
            menuStack.Children.Add(CreateSubNavItem("Make a Payment", "OneTimePaymentTapCommand"));
            menuStack.Children.Add(CreateSubNavItem("Quick Pay", "QuickPayTapCommand"));
            menuStack.Children.Add(CreateSubNavItem("Payment History", "PaymentHistoryTapCommand"));
            menuStack.Children.Add(CreateDivider(new Thickness(0, 20, 0, 0)));

            // Log out and account buttons
            var footerStack = new StackLayout { Margin = new Thickness(10, 0, 0, 0) };

            var footerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 0
            };
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(85) });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            LogOutTapArea1 = CreateTapArea(0, 0, LayoutOptions.End);
            footerGrid.Children.Add(LogOutTapArea1);
            MyAccountTapArea1 = CreateTapArea(0, 1, LayoutOptions.End);
            footerGrid.Children.Add(MyAccountTapArea1);
            MyLoansTapArea1 = CreateTapArea(0, 2, LayoutOptions.End);
            footerGrid.Children.Add(MyLoansTapArea1);

            LogOutTapArea2 = CreateCircle(0);
            footerGrid.Children.Add(LogOutTapArea2);
            LogOutTapArea3 = CreateIconLabel(Icon.FASignOut, 0);
            footerGrid.Children.Add(LogOutTapArea3);
            LogOutTapArea4 = CreateCaption("LOG OUT", 0, Resource<Color>("TALDARENMedOrange"));
            footerGrid.Children.Add(LogOutTapArea4);

            MyAccountTapArea2 = CreateCircle(1);
            footerGrid.Children.Add(MyAccountTapArea2);
            MyAccountTapArea3 = CreateIconLabel(Icon.FAUser, 1);
            footerGrid.Children.Add(MyAccountTapArea3);
            MyAccountTapArea4 = CreateCaption("MY ACCOUNT", 1, Resource<Color>("TALDARENDarkishGray"));
            footerGrid.Children.Add(MyAccountTapArea4);

            LogOutTapArea5 = CreateTapArea(3, 0, LayoutOptions.Start);
            footerGrid.Children.Add(LogOutTapArea5);
            MyAccountTapArea5 = CreateTapArea(3, 1, LayoutOptions.Start);
            footerGrid.Children.Add(MyAccountTapArea5);

            footerStack.Children.Add(footerGrid);
            menuStack.Children.Add(footerStack);

            Content = new Xamarin.Forms.ScrollView { Content = menuStack };
        }

        private View CreateNavHeader(string text, Thickness margin)
        {
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                Margin = margin
            };
            header.Children.Add(new Label
            {
                Text = text,
                Style = Resource<Style>("TALDARENSideMenuNav")
            });
            return header;
        }

        private View CreateSubNavItem(string text, string commandPath)
        {
            var item = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The path names a command on the binding context, for example "QuickPayTapCommand".
            // The recognizer sits on the row's StackLayout, so taps anywhere on the row fire it,
            // not only taps on the text.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            item.GestureRecognizers.Add(tap);

            // Phone and tablet get the same value, so only the platform changes it: a top margin
            // of 15 on iOS and 10 on Android.
            item.Children.Add(new Label
            {
                Text = text,
                Style = Resource<Style>("TALDARENSideMenuSubNav"),
                Margin = ForIdiom(
                    ForPlatform(new Thickness(50, 15, 0, 10), new Thickness(50, 10, 0, 10)),
                    ForPlatform(new Thickness(50, 15, 0, 10), new Thickness(50, 10, 0, 10)))
            });
            return item;
        }

        private View CreateDivider(Thickness margin)
        {
            return new BoxView
            {
                Color = Resource<Color>("TALDARENLightGray"),
                HeightRequest = 1,
                Opacity = 0.2,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Rows 0 and 3 of the footer are fixed at 30 units. The top area is aligned End and the
        /// bottom one Start, so each hugs the circle row and makes the touch target larger.
        /// </summary>
        private static BoxView CreateTapArea(int row, int column, LayoutOptions verticalOptions)
        {
            var area = new BoxView
            {
                Color = Color.Transparent,
                VerticalOptions = verticalOptions
            };
            Grid.SetRow(area, row);
            Grid.SetColumn(area, column);
            return area;
        }

        private CircleImage CreateCircle(int column)
        {
            var circle = new CircleImage
            {
                FillColor = Resource<Color>("TALDARENDarkishGray"),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = ForPlatform(45d, 40d),
                HeightRequest = ForPlatform(45d, 40d)
            };
            // Row 1 is an Auto row shared with the icon label, so the icon is drawn centred on top
            // of the circle.
            Grid.SetRow(circle, 1);
            Grid.SetColumn(circle, column);
            return circle;
        }

        /// <summary>
        /// The icon is 25 on iOS and 20 on Android, matching the circle's 45 and 40 size.
        /// </summary>
        private static FontAwesomeLabel CreateIconLabel(string icon, int column)
        {
            var label = new FontAwesomeLabel
            {
                Text = icon,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = ForPlatform(25d, 20d)
            };
            Grid.SetRow(label, 1);
            Grid.SetColumn(label, column);
            return label;
        }

        private Label CreateCaption(string text, int column, Color textColor)
        {
            var label = new Label
            {
                Text = text,
                Margin = new Thickness(0, 8, 0, 0),
                FontFamily = Resource<string>("BoldFont"),
                FontSize = 12,
                TextColor = textColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(label, 2);
            Grid.SetColumn(label, column);
            return label;
        }

        private T Resource<T>(string key)
        {
            object value;
            // A key that exists but holds another type is treated as missing here and falls
            // through to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out value) && value is T)
                return (T)value;
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources != null
                && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value) && value is T)
                return (T)value;
            // A key missing from both dictionaries gives the type's default, so
            // Resource<double>("FontSizeSmall") would return 0.
            return default(T);
        }

        /// <summary>
        /// Any platform other than iOS or Android gets default(T), for example a zero Thickness or
        /// a 0f corner radius.
        /// </summary>
        private static T ForPlatform<T>(T iOSValue, T androidValue)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOSValue;
                case Device.Android:
                    return androidValue;
                default:
                    return default(T);
            }
        }

        /// <summary>
        /// Desktop, TV, watch and unsupported idioms get default(T). ForIdiom(ForPlatform(...),
        /// ...) therefore still returns default on any platform other than iOS or Android.
        /// </summary>
        private static T ForIdiom<T>(T phone, T tablet)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    return phone;
                case TargetIdiom.Tablet:
                    return tablet;
                default:
                    return default(T);
            }
        }
    }
}
