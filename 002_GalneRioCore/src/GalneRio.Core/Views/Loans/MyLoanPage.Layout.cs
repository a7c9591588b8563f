/*
 * Builds the loan overview screen in code: a header, then a scrolling column holding a quick-pay
 * banner, a rounded loan card with amounts due and payment buttons, a white strip under the card,
 * and a campaign frame. Content and visibility come from bindings to the view model taken from the
 * "VMLocator" resource. Colours, fonts and sizes come from resource keys through
 * GetStaticResource.
 */
using GalneRio.Core.Controls;
using MyLoanVM = GalneRio.Core.ViewModels.MyLoanViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    public partial class MyLoanPage : ContentPage
    {
        private ActivityIndicator ActLoading;
        private Label lblVisitWebsite;
        private Frame RoundedFrameBottom;
        private StackLayout CampaignHeader;
        private StackLayout CampaignDetails;

        public MyLoanPage()
        {
            InitializeComponent();
        }

        void TALDARENUrl_Clicked(object sender, System.EventArgs e)
        {
            MyLoanVM vm = (MyLoanVM)this.BindingContext;
            Launcher.OpenAsync(new System.Uri(vm.CMSURL));
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary { MergedWith = typeof(global::GalneRio.Core.Resources.StyleSheet) };
            SetBinding(BindingContextProperty, new Binding("MyLoanVM", source: GetStaticResource<object>("VMLocator")));
            SetDynamicResource(BackgroundColorProperty, "TALDARENMainHeaderBackGroundColor");
            SetDynamicResource(OpacityProperty, "TALDARENMainHeaderOpacity");

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 30),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };

            var navHeader = new TALDARENNavHeader
            {
                NavHeaderText = "Loan Overview",
                ShowLoanHdr = false,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 0)
            };
            rootLayout.Children.Add(navHeader);

            var scrollView = new ScrollView
            {
                Margin = new Thickness(0, -8, 0, 0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var scrollContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                Padding = new Thickness(0)
            };

            // Quick pay banner
            var quickPayGrid = new Grid
            {
                BackgroundColor = Color.FromRgb(235, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0)
            };
            quickPayGrid.SetBinding(IsVisibleProperty, "HasQuickPaySetup");
            quickPayGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            quickPayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.58, GridUnitType.Star) });
            quickPayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.42, GridUnitType.Star) });

            var quickPaySetSpan = new Span
            {
                Text = "You are now set up for ",
                FontSize = GetStaticResource<double>("FontSizeMedium")
            };
            quickPaySetSpan.SetDynamicResource(Span.TextColorProperty, "TALDARENWhiteColor");
            var quickPayLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString { Spans = { quickPaySetSpan } }
            };
            Grid.SetRow(quickPayLabel, 0);
            Grid.SetColumn(quickPayLabel, 0);
            quickPayGrid.Children.Add(quickPayLabel);

            var quickPayButton = new Button
            {
                Margin = new Thickness(0, 12, 0, 12),
                Padding = new Thickness(0),
                BorderColor = GetStaticResource<Color>("TALDARENDarkishGray"),
                VerticalOptions = LayoutOptions.Center,
                Text = "Quick Pay",
                BorderWidth = 2,
                Style = GetStaticResource<Style>("BoldFont"),
                FontSize = GetStaticResource<double>("FontSizeSmall"),
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = GetStaticResource<Color>("TALDARENDarkBlue2"),
                HeightRequest = 35,
                WidthRequest = 105,
                BorderRadius = PlatformValue(15, 35)
            };
            quickPayButton.SetDynamicResource(Button.TextColorProperty, "TALDARENWhiteColor");
            quickPayButton.SetBinding(Button.CommandProperty, "QuickPayTapCommand");
            Grid.SetRow(quickPayButton, 0);
            Grid.SetColumn(quickPayButton, 1);
            quickPayGrid.Children.Add(quickPayButton);

            var quickPayTapArea = new BoxView
            {
                WidthRequest = 200,
                HeightRequest = 35,
                Color = Color.Transparent
            };
            var quickPayTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            quickPayTap.SetBinding(TapGestureRecognizer.CommandProperty, "QuickPayTapCommand");
            quickPayTapArea.GestureRecognizers.Add(quickPayTap);
            Grid.SetRow(quickPayTapArea, 0);
            Grid.SetColumn(quickPayTapArea, 1);
            quickPayGrid.Children.Add(quickPayTapArea);

            scrollContent.Children.Add(quickPayGrid);

            // Loan details
            var loanFrame = new Frame
            {
                CornerRadius = 15,
                HasShadow = false,
                BackgroundColor = GetStaticResource<Color>("TALDARENDarkBlue2"),
                Padding = new Thickness(15, 15, 15, 0),
                Margin = new Thickness(10, 10, 10, 0)
            };

            var sideMargin = PlatformValue(new Thickness(0, 0, 0, 0), new Thickness(-15, 0, -15, 0));
            var loanLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = Device.Idiom == TargetIdiom.Phone || Device.Idiom == TargetIdiom.Tablet ? sideMargin : default(Thickness)
            };

            var loanNumberLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetStaticResource<Color>("TALDARENDarkBlue2"),
                HeightRequest = 30
            };
            var loanNumberLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = GetStaticResource<Style>("BoldFont"),
                FontSize = GetStaticResource<double>("FontSizeMedium")
            };
            loanNumberLabel.SetBinding(Label.TextProperty, "LoanNumberMask");
            loanNumberLabel.SetDynamicResource(Label.TextColorProperty, "TALDARENWhiteColor");
            loanNumberLayout.Children.Add(loanNumberLabel);
            loanLayout.Children.Add(loanNumberLayout);

            var loanBody = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(-15, 0, -15, 0),
                Padding = new Thickness(0)
            };
            loanBody.SetDynamicResource(BackgroundColorProperty, "TALDARENWhiteColor");

            var paymentArea = new StackLayout
            {
                Margin = new Thickness(20, 10, 20, 0)
            };
            paymentArea.SetBinding(IsVisibleProperty, "ShowPaymentArea");

            var loanAddressLabel = new Label
            {
                Style = GetStaticResource<Style>("BoldFont"),
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(5, 0, 5, 5),
                FontSize = GetStaticResource<double>("FontSizeMedium"),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            loanAddressLabel.SetBinding(Label.TextProperty, "LoanAddress");
            paymentArea.Children.Add(loanAddressLabel);

            var dueLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            var dueGrid = new Grid();
            dueGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.48, GridUnitType.Star) });
            dueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            dueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.48, GridUnitType.Star) });

            var totalDueValueSpan = new Span();
            totalDueValueSpan.SetBinding(Span.TextProperty, "TotalDue");
            var totalDueLabel = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Total Due: ", FontAttributes = FontAttributes.Bold },
                        totalDueValueSpan
                    }
                }
            };
            Grid.SetRow(totalDueLabel, 0);
            Grid.SetColumn(totalDueLabel, 0);
            dueGrid.Children.Add(totalDueLabel);

            var dueDateValueSpan = new Span();
            dueDateValueSpan.SetBinding(Span.TextProperty, "NextPaymentDue");
            var dueDateLabel = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Due Date: ", FontAttributes = FontAttributes.Bold },
                        dueDateValueSpan
                    }
                }
            };
            Grid.SetRow(dueDateLabel, 0);
            Grid.SetColumn(dueDateLabel, 2);
            dueGrid.Children.Add(dueDateLabel);

            var dueSeparator = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black
            };
            Grid.SetRow(dueSeparator, 0);
            Grid.SetColumn(dueSeparator, 1);
            dueGrid.Children.Add(dueSeparator);

            dueLayout.Children.Add(dueGrid);
            paymentArea.Children.Add(dueLayout);

            var makePaymentButton = new Button
            {
                Margin = new Thickness(0, 15, 0, 5),
                BorderColor = GetStaticResource<Color>("TALDARENDarkishGray"),
                Style = GetStaticResource<Style>("BoldFont"),
                FontSize = GetStaticResource<double>("FontSizeMedium"),
                Text = "MAKE A PAYMENT",
                BorderWidth = 2,
                TextColor = GetStaticResource<Color>("TALDARENDarkBlue2"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 55,
                WidthRequest = 360,
                BorderRadius = PlatformValue(25, 60)
            };
            makePaymentButton.SetBinding(Button.CommandProperty, "MakeAPaymentTapCommand");
            makePaymentButton.SetDynamicResource(BackgroundColorProperty, "TALDARENWhiteColor");
            paymentArea.Children.Add(makePaymentButton);

            var quickPayTextButton = new Button
            {
                Margin = new Thickness(0, 0, 0, 5),
                BorderColor = GetStaticResource<Color>("TALDARENDarkishGray"),
                BorderWidth = 2,
                Style = GetStaticResource<Style>("BoldFont"),
                FontSize = GetStaticResource<double>("FontSizeMedium"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 55,
                WidthRequest = 360,
                BorderRadius = PlatformValue(25, 60)
            };
            quickPayTextButton.SetBinding(Button.TextProperty, "QuickPayText");
            quickPayTextButton.SetBinding(Button.TextColorProperty, "QuickPayColor");
            quickPayTextButton.SetBinding(Button.CommandProperty, "QuickPayTapCommand");
            quickPayTextButton.SetDynamicResource(BackgroundColorProperty, "TALDARENWhiteColor");
            paymentArea.Children.Add(quickPayTextButton);

            ActLoading = new ActivityIndicator
            {
                IsRunning = true,
                Color = GetStaticResource<Color>("TALDARENMedBlue"),
                HorizontalOptions = LayoutOptions.Center
            };
            AutomationProperties.SetIsInAccessibleTree(ActLoading, true);
            AutomationProperties.SetName(ActLoading, "Progress indicator");
            ActLoading.SetBinding(IsVisibleProperty, "ActLoadingVisible");
            AbsoluteLayout.SetLayoutBounds(ActLoading, new Rectangle(0.5, 0.3, 40, 40));
            AbsoluteLayout.SetLayoutFlags(ActLoading, AbsoluteLayoutFlags.PositionProportional);
            RelativeLayout.SetHeightConstraint(ActLoading, Constraint.RelativeToParent(parent => parent.Height * 1));
            paymentArea.Children.Add(ActLoading);

            loanBody.Children.Add(paymentArea);

            // Website link
            var websiteLayout = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var websiteGrid = new Grid();
            websiteGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            websiteGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var websiteLinkSpan = new Span
            {
                Text = "here",
                FontFamily = GetStaticResource<string>("RegularFont"),
                TextColor = GetStaticResource<Color>("TALDARENBlue"),
                TextDecorations = TextDecorations.Underline
            };
            var websiteLinkTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            websiteLinkTap.Tapped += TALDARENUrl_Clicked;
            websiteLinkSpan.GestureRecognizers.Add(websiteLinkTap);

            lblVisitWebsite = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "Visit our website ",
                            FontFamily = GetStaticResource<string>("RegularFont"),
                            TextColor = GetStaticResource<Color>("TALDARENDarkGray")
                        },
                        websiteLinkSpan,
                        new Span
                        {
                            Text = ".",
                            FontFamily = GetStaticResource<string>("RegularFont"),
                            TextColor = GetStaticResource<Color>("TALDARENDarkGray")
                        }
                    }
                }
            };
            Grid.SetRow(lblVisitWebsite, 0);
            Grid.SetColumn(lblVisitWebsite, 0);
            websiteGrid.Children.Add(lblVisitWebsite);

            var websiteTapArea = new BoxView
            {
                WidthRequest = 200,
                HeightRequest = 35,
                Color = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var websiteAreaTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            websiteAreaTap.Tapped += TALDARENUrl_Clicked;
            websiteTapArea.GestureRecognizers.Add(websiteAreaTap);
            Grid.SetRow(websiteTapArea, 0);
            Grid.SetColumn(websiteTapArea, 0);
            websiteGrid.Children.Add(websiteTapArea);

            websiteLayout.Children.Add(websiteGrid);
            loanBody.Children.Add(websiteLayout);

            loanLayout.Children.Add(loanBody);
            loanFrame.Content = loanLayout;
            scrollContent.Children.Add(loanFrame);

            RoundedFrameBottom = new Frame
            {
                CornerRadius = 15,
                HasShadow = false,
                Padding = new Thickness(15, 0, 15, 0),
                Margin = new Thickness(10, -20, 10, 0),
                Content = new StackLayout
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 25
                }
            };
            RoundedFrameBottom.SetDynamicResource(BackgroundColorProperty, "TALDARENWhiteColor");
            scrollContent.Children.Add(RoundedFrameBottom);

            // Campaign
            var campaignFrame = new Frame
            {
                CornerRadius = 15,
                HasShadow = false,
                BackgroundColor = GetStaticResource<Color>("TALDARENDarkBlue2"),
                Padding = new Thickness(15, 15, 15, 0),
                Margin = new Thickness(10, 10, 10, 0)
            };
            campaignFrame.SetBinding(IsVisibleProperty, "ShowCampaign");

            var campaignLayout = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 10),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            CampaignHeader = new StackLayout();
            campaignLayout.Children.Add(CampaignHeader);
            CampaignDetails = new StackLayout
            {
                Margin = new Thickness(0, -25, 0, 0)
            };
            campaignLayout.Children.Add(CampaignDetails);
            campaignFrame.Content = campaignLayout;
            scrollContent.Children.Add(campaignFrame);

            scrollView.Content = scrollContent;
            rootLayout.Children.Add(scrollView);

            Content = rootLayout;
        }

        T GetStaticResource<T>(string key)
        {
            object value;
            // Page resources are checked before application resources. A key found here with the
            // wrong type yields default rather than falling through.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value is OnIdiom<T> idiom ? idiom : value is T ? (T)value : default(T);
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value is OnIdiom<T> appIdiom ? appIdiom : value is T ? (T)value : default(T);
            return default(T);
        }

        /// <summary>
        /// Other platforms get default, so PlatformValue(15, 35) gives 0.
        /// </summary>
        static T PlatformValue<T>(T iOS, T android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return default(T);
            }
        }
    }
}
