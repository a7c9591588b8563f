/*
 * Builds the loan overview page entirely in code: InitializeComponent merges the StyleSheet
 * resources, then stacks a header above a scroll view holding a white loan summary card and three
 * gradient banners for refinancing, buying and payment history. Text, colours and commands come
 * from bindings on the page's binding context, and each banner turns taps into a bound command.
 * The private factory methods share FindResource, which reads the page dictionary first and then
 * the application one, so that merge must happen before any of them run.
 */
using System;
using GalneRio.Core.Controls;
using GalneRio.Core.Resources;
using GalneRio.Core.ViewModels;
using GalneRio.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    public partial class LoanOverViewPage : ContentPage
    {
        private StackLayout stkLoanDetails;
        private GradientColorStack stkAd;
        private FontAwesomeLabel FAChevron;

        /// <summary>
        /// Being async void, a failed push is not returned to any caller.
        /// </summary>
        async public void GetLoanDetails()
        {
            await Navigation.PushAsync(new LoanDetail());
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.MergedWith = typeof(StyleSheet);
            SetDynamicResource(BackgroundColorProperty, "TALDARENMainHeaderBackGroundColor");
            SetDynamicResource(OpacityProperty, "TALDARENMainHeaderOpacity");

            var header = new TALDARENNavHeader
            {
                NavHeaderText = "Loan Overview",
                Margin = new Thickness(0),
                ShowLoanHdr = false
            };

            // Loan summary card
            var loanAddress = new Label
            {
                Style = FindResource<Style>("BoldFont"),
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(5, 0, 5, 0),
                FontSize = FindResource<double>("FontSizeMedium"),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            loanAddress.SetBinding(Label.TextProperty, "LoanAddress");

            var loanNumber = CreateInfoLabel();
            loanNumber.SetBinding(Label.TextProperty, "LoanNumberMask");
            var loanNumberRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loanNumberRow.Children.Add(loanNumber);

            var nextPaymentCaption = CreateInfoLabel();
            nextPaymentCaption.Text = "Next Payment Due:";
            nextPaymentCaption.HorizontalTextAlignment = TextAlignment.Center;
            var nextPaymentDue = CreateInfoLabel();
            nextPaymentDue.SetBinding(Label.TextProperty, "NextPaymentDue");
            var nextPaymentRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            nextPaymentRow.Children.Add(nextPaymentCaption);
            nextPaymentRow.Children.Add(nextPaymentDue);

            var makePaymentButton = CreateActionButton(new Thickness(0, 15, 0, 5));
            makePaymentButton.Text = "MAKE A PAYMENT";
            makePaymentButton.TextColor = FindResource<Color>("TALDARENLightBlue");
            makePaymentButton.SetBinding(Button.CommandProperty, "MakeAPaymentTapCommand");

            var quickPayButton = CreateActionButton(new Thickness(0, 0, 0, 5));
            quickPayButton.SetBinding(Button.TextProperty, "QuickPayText");
            quickPayButton.SetBinding(Button.TextColorProperty, "QuickPayColor");
            quickPayButton.SetBinding(Button.CommandProperty, "QuickPayTapCommand");

            stkLoanDetails = new StackLayout
            {
                HeightRequest = 220,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkLoanDetails.Children.Add(loanAddress);
            stkLoanDetails.Children.Add(loanNumberRow);
            stkLoanDetails.Children.Add(nextPaymentRow);
            stkLoanDetails.Children.Add(makePaymentButton);
            stkLoanDetails.Children.Add(quickPayButton);

            var loanFrame = new Frame
            {
                CornerRadius = 4,
                Margin = new Thickness(2, 10, 2, 10),
                HasShadow = true,
                Content = stkLoanDetails
            };

            // Refinance banner
            var refinanceText = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(25, 15, 0, 0)
            };
            refinanceText.Children.Add(CreateBannerTitle("Ready to Refinance?"));
            refinanceText.Children.Add(CreateBannerSubtitle("We offer a variety of refinance programs\nthat may reduce your monthly payments"));

            var refinanceGradient = new GradientColorStack
            {
                StartColor = Color.FromRgb(112, 80, 146),
                EndColor = Color.FromRgb(87, 63, 113),
                Margin = new Thickness(-20),
                CornerRadius = new CornerRadius(4),
                GradientOrientation = "Horizontal"
            };
            refinanceGradient.Children.Add(CreateBannerLayout(refinanceText, "GalneRio.Core.Images.LoanOverView.refi-ico.png"));

            var refinanceFrame = new Frame
            {
                CornerRadius = 6,
                Margin = new Thickness(0, 0, 0, 10)
            };
            AddTapCommand(refinanceFrame, "TapReadyToRefinance");
            refinanceFrame.Content = refinanceGradient;

            // Home buying banner
            FAChevron = new FontAwesomeLabel
            {
                Text = GalneRio.Core.Controls.Icon.FAChevronRight,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                TextColor = Color.White
            };
            var getStarted = new Label
            {
                Text = "GET STARTED",
                Margin = new Thickness(5, 0, 0, 0),
                Style = FindResource<Style>("BoldFont"),
                FontSize = FindResource<double>("FontSizeSmall"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            var getStartedRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            getStartedRow.Children.Add(FAChevron);
            getStartedRow.Children.Add(getStarted);

            var buyText = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(25, 15, 0, 0)
            };
            buyText.Children.Add(CreateBannerTitle("Looking to Buy?"));
            buyText.Children.Add(CreateBannerSubtitle("Find the right home for you and your family"));
            buyText.Children.Add(getStartedRow);

            stkAd = new GradientColorStack
            {
                StartColor = Color.FromRgb(50, 150, 213),
                EndColor = Color.FromRgb(20, 99, 198),
                Margin = new Thickness(-20),
                GradientOrientation = "Horizontal"
            };
            stkAd.Children.Add(CreateBannerLayout(buyText, "GalneRio.Core.Images.LoanOverView.loan-profile-ico.png"));

            var buyFrame = new Frame
            {
                CornerRadius = 6
            };
            AddTapCommand(buyFrame, "TapReadyToBuy");
            buyFrame.Content = stkAd;

            // Payment history banner
            var historyText = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(25, 15, 0, 0)
            };
            historyText.Children.Add(CreateBannerTitle("Payment History"));
            historyText.Children.Add(CreateBannerSubtitle("View past payments"));

            var historyGradient = new GradientColorStack
            {
                StartColor = Color.FromRgb(34, 185, 242),
                EndColor = Color.FromRgb(2, 129, 170),
                Margin = new Thickness(-20),
                GradientOrientation = "Horizontal"
            };
            historyGradient.Children.Add(CreateBannerLayout(historyText, "GalneRio.Core.Images.LoanOverView.payment-history-ico.png"));

            var historyFrame = new Frame
            {
                CornerRadius = 6
            };
            AddTapCommand(historyFrame, "PaymentHistoryTapCommand");
            if (Device.RuntimePlatform == Device.iOS)
                historyFrame.Margin = new Thickness(0, 10, 0, 30);
            else if (Device.RuntimePlatform == Device.Android)
                historyFrame.Margin = new Thickness(0, 0, 0, 20);
            historyFrame.Content = historyGradient;

            var scrollStack = new StackLayout
            {
                Margin = new Thickness(15, 0, 15, 30)
            };
            scrollStack.Children.Add(loanFrame);
            scrollStack.Children.Add(refinanceFrame);
            scrollStack.Children.Add(buyFrame);
            scrollStack.Children.Add(historyFrame);

            var scrollView = new ScrollView
            {
                Content = scrollStack
            };

            var pageStack = new StackLayout();
            pageStack.Children.Add(header);
            pageStack.Children.Add(scrollView);

            Content = pageStack;
        }

        private T FindResource<T>(string key)
        {
            object value;
            // A key missing from both dictionaries makes the application indexer throw
            // KeyNotFoundException.
            if (!Resources.TryGetValue(key, out value))
                value = Application.Current.Resources[key];
            // An OnIdiom value converts implicitly to the entry for the current device idiom; any
            // other value is cast directly and throws if it is not a T.
            return value is OnIdiom<T> idiomValue ? idiomValue : (T)value;
        }

        private Label CreateInfoLabel()
        {
            return new Label
            {
                TextColor = FindResource<Color>("TALDARENLightBlack"),
                Style = FindResource<Style>("RegularFont"),
                FontSize = FindResource<double>("FontSizeMedium")
            };
        }

        private Button CreateActionButton(Thickness margin)
        {
            var button = new Button
            {
                Margin = margin,
                BorderColor = FindResource<Color>("TALDARENDarkishGray"),
                Style = FindResource<Style>("BoldFont"),
                FontSize = FindResource<double>("FontSizeMedium"),
                BorderWidth = 2,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                HeightRequest = 55,
                WidthRequest = 360
            };
            // Only iOS and Android get a corner radius here; other platforms keep the button
            // default.
            if (Device.RuntimePlatform == Device.iOS)
                button.BorderRadius = 25;
            else if (Device.RuntimePlatform == Device.Android)
                button.BorderRadius = 60;
            return button;
        }

        private Label CreateBannerTitle(string text)
        {
            return new Label
            {
                Text = text,
                Style = FindResource<Style>("BoldFont"),
                FontSize = FindResource<double>("FontSizeLarge"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
        }

        private Label CreateBannerSubtitle(string text)
        {
            return new Label
            {
                Text = text,
                Style = FindResource<Style>("RegularFont"),
                FontSize = FindResource<double>("FontSizeSmall"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
        }

        private RelativeLayout CreateBannerLayout(View text, string imageResource)
        {
            var layout = new RelativeLayout
            {
                HeightRequest = 120
            };
            layout.Children.Add(text);

            var icon = new Image
            {
                Source = (ImageSource)new ImageResourceExtension { Source = imageResource }.ProvideValue(null)
            };
            double imageX = FindResource<double>("LoanOverViewImgX");
            double imageHeight = FindResource<double>("LoanOverViewHeight");
            // The icon spans the parent's width, starts 9 units below its top and is shifted by
            // the resource offset; its height is the parent's height plus the height resource, so
            // with a parent of 120 and a resource of 10 it is 130.
            layout.Children.Add(icon,
                Constraint.RelativeToParent(parent => parent.X + imageX),
                Constraint.RelativeToParent(parent => parent.Y + 9),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height + imageHeight));
            return layout;
        }

        private static void AddTapCommand(View view, string commandPath)
        {
            var tap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // The path is resolved against the view's binding context, so a missing command name
            // leaves the tap doing nothing.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            view.GestureRecognizers.Add(tap);
        }
    }
}
