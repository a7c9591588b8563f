/*
 * Builds a payment confirmation screen in code and fills its view model from the results of a
 * submitted payment. The constructor calls InitializeComponent first. That method binds
 * BindingContext to the view model resolved from the "VMLocator" resource and lays out grids whose
 * value labels bind to view model properties by name. The constructor then casts that context and
 * assigns preformatted display strings. Every style, colour and size is looked up through
 * GetResource, which tries the page's resources before the application's.
 */
using System;
using GalneRio.Core.Controls;
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayConfirmationPage : ContentPage
    {
        /// <summary>
        /// These are assigned while InitializeComponent builds the layout.
        /// </summary>
        private Grid grdPayInfo;
        private Grid CCFInfo;
        private Grid grdPayInfo2;
        private Grid GrdAccDets2;

        public PayConfirmationPage(InsertUserPayResults insertUserPayResults, string borrowersName, PaymentInfoDTO paymentInfoDTO)
        {
            // This must run before the cast below, because it is what sets BindingContext; without
            // it pagedata would be null.
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            PayConfirmationViewModel pagedata = BindingContext as PayConfirmationViewModel;
            pagedata.FirstName = paymentInfoDTO.FirstName;
            pagedata.ThankYouHeader = string.Format("Thank you, {0}!", paymentInfoDTO.FirstName);
            pagedata.PayerName = borrowersName;
            pagedata.ConfirmationNumber = insertUserPayResults.ConfirmationNumber;
            pagedata.ConfirmationDate = insertUserPayResults.CreateDate.ToString("MM/dd/yy");
            // "C" formats with the current culture's currency rules; under en-US, 1234.5 becomes
            // "$1,234.50".
            pagedata.PaymentAmount = insertUserPayResults.PaymentAmount.ToString("C");
            pagedata.TotalPaymentAmount = insertUserPayResults.PaymentSubTotal.ToString("C");
            pagedata.TotalAppliedToLoan = paymentInfoDTO.TotalAppliedToLoan.ToString("C");
            pagedata.ConvenienceFee = insertUserPayResults.ConvenienceFeeAmount.ToString("C");
            pagedata.ScheduledPaymentDate = insertUserPayResults.ScheduledPaymentDate.ToString("MM/dd/yy");
            // The donation section is hidden unless the donation is above zero, but its amount
            // string is still set when it is zero.
            pagedata.IsCCFVisible = insertUserPayResults.PaymentDonation > 0;
            pagedata.CCFDonationAmount = insertUserPayResults.PaymentDonation.ToString("C");
            pagedata.TotalAmountToBeWithdrawn = insertUserPayResults.PaymentTotal.ToString("C");
            pagedata.BankRoutingNumber = insertUserPayResults.BankRoutingNumber;
            pagedata.BankAccountNumber = insertUserPayResults.BankAccountNumber;
            // Any value other than exactly "CHECKING", including null or lowercase text, is
            // displayed as Savings.
            pagedata.BankAccountType = insertUserPayResults.BankAccountType == "CHECKING" ? "Checking" : "Savings";
            pagedata.EmailAddress = insertUserPayResults.EmailAddress;
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary { MergedWith = typeof(StyleSheet) };
            SetBinding(BindingContextProperty, new Binding("PaymentConfirmationVM", BindingMode.OneWay, source: GetResource("VMLocator")));
            Style = (Style)GetResource("TALDARENBackGround");
            SetDynamicResource(BackgroundColorProperty, "TALDARENMainHeaderBackGroundColor");
            SetDynamicResource(OpacityProperty, "TALDARENMainHeaderOpacity");

            var root = new StackLayout { Padding = new Thickness(0) };

            root.Children.Add(new TALDARENNavHeader { NavHeaderText = "Payment Confirmation" });

            root.Children.Add(new FontAwesomeLabel
            {
                Text = Icon.FACheckBoxCircle,
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 60
            });

            var thankYouStack = new StackLayout();
            thankYouStack.SetDynamicResource(BackgroundColorProperty, "TALDARENWhiteColor");
            var thankYouLabel = new Label
            {
                TextColor = Color.Green,
                Style = (Style)GetResource("TALDARENHeaderLabel"),
                Margin = new Thickness(0, 0, 0, 20),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.RuntimePlatform == Device.iOS ? 24d : Device.RuntimePlatform == Device.Android ? 20d : 0d
            };
            thankYouLabel.SetBinding(Label.TextProperty, "ThankYouHeader");
            thankYouLabel.SetDynamicResource(BackgroundColorProperty, "TALDARENWhiteColor");
            thankYouStack.Children.Add(thankYouLabel);
            root.Children.Add(thankYouStack);

            root.Children.Add(new Label
            {
                Text = "YOUR PAYMENT DETAILS",
                Style = (Style)GetResource("TALDARENBlueHeader"),
                Margin = new Thickness(20, 0, 0, 5)
            });

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 0, 0, 0)
            };
            content.SetDynamicResource(BackgroundColorProperty, "TALDARENWhiteColor");

            grdPayInfo = CreateDetailGrid(4, GridLength.Star, GridLength.Auto, GridLength.Star, GridLength.Star, GridLength.Star);
            grdPayInfo.Children.Add(CreateCaption(0, 0, "Confirmation Number"));
            grdPayInfo.Children.Add(CreateValue(0, 1, "ConfirmationNumber"));
            grdPayInfo.Children.Add(CreateCaption(1, 0, "Payer Name"));
            grdPayInfo.Children.Add(CreateValue(1, 1, "PayerName"));
            var appliedStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(appliedStack, 2);
            Grid.SetColumn(appliedStack, 0);
            appliedStack.Children.Add(new Label { Text = "Total Applied to Loan", Style = (Style)GetResource("TALDARENLabelBold") });
            appliedStack.Children.Add(CreateStarLabel());
            grdPayInfo.Children.Add(appliedStack);
            grdPayInfo.Children.Add(CreateValue(2, 1, "TotalAppliedToLoan"));
            grdPayInfo.Children.Add(CreateCaption(3, 0, "Convenience Fee"));
            grdPayInfo.Children.Add(CreateValue(3, 1, "ConvenienceFee"));
            grdPayInfo.Children.Add(CreateCaption(4, 0, "Scheduled Payment Date"));
            grdPayInfo.Children.Add(CreateValue(4, 1, "ScheduledPaymentDate"));
            content.Children.Add(grdPayInfo);

            var payInfoDivider = CreateDivider(1);
            payInfoDivider.Opacity = 0.4;
            content.Children.Add(payInfoDivider);

            var ccfStack = new StackLayout();
            ccfStack.SetBinding(IsVisibleProperty, "IsCCFVisible");
            CCFInfo = CreateDetailGrid(8, GridLength.Star, GridLength.Star);
            CCFInfo.Children.Add(CreateCaption(0, 0, "Total Payment Amount"));
            CCFInfo.Children.Add(CreateValue(0, 1, "TotalPaymentAmount"));
            CCFInfo.Children.Add(CreateCaption(1, 0, "CCF Donation"));
            CCFInfo.Children.Add(CreateValue(1, 1, "CCFDonationAmount"));
            ccfStack.Children.Add(CCFInfo);
            var ccfDivider = CreateDivider(1);
            ccfDivider.Opacity = 0.4;
            ccfStack.Children.Add(ccfDivider);
            content.Children.Add(ccfStack);

            grdPayInfo2 = CreateDetailGrid(0, GridLength.Star);
            grdPayInfo2.Children.Add(CreateCaption(0, 0, "Total To Be Withdrawn"));
            grdPayInfo2.Children.Add(CreateValue(0, 1, "TotalAmountToBeWithdrawn", "TALDARENBlueHeader"));
            content.Children.Add(grdPayInfo2);

            content.Children.Add(CreateDivider(0.5));

            content.Children.Add(new Label
            {
                Text = "BANK INFORMATION",
                Style = (Style)GetResource("TALDARENBlueHeader")
            });

            GrdAccDets2 = CreateDetailGrid(4, GridLength.Star);
            GrdAccDets2.Children.Add(CreateCaption(0, 0, "Bank Routing Number"));
            GrdAccDets2.Children.Add(CreateValue(0, 1, "BankRoutingNumber"));
            GrdAccDets2.Children.Add(CreateCaption(1, 0, "Bank Account Number"));
            GrdAccDets2.Children.Add(CreateValue(1, 1, "BankAccountNumber"));
            GrdAccDets2.Children.Add(CreateCaption(2, 0, "Bank Account Type"));
            var accountType = CreateValue(2, 1, "BankAccountType");
            accountType.TextColor = (Color)GetResource("TALDARENBlue");
            GrdAccDets2.Children.Add(accountType);
            content.Children.Add(GrdAccDets2);

            content.Children.Add(new Label
            {
                Text = "Email Address",
                Style = (Style)GetResource("TALDARENLabelBold")
            });
            var emailLabel = new Label { Style = (Style)GetResource("TALDARENLabel") };
            emailLabel.SetBinding(Label.TextProperty, "EmailAddress");
            content.Children.Add(emailLabel);

            var applicationStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 0)
            };
            var applicationStar = CreateStarLabel();
            applicationStar.Margin = new Thickness(0, 0, 0, 7);
            applicationStack.Children.Add(applicationStar);
            applicationStack.Children.Add(new Label
            {
                Text = "Application of Payments",
                Style = (Style)GetResource("TALDARENLabelBold"),
                FontSize = (OnIdiom<double>)GetResource("FontSizeSmall")
            });
            content.Children.Add(applicationStack);

            content.Children.Add(new Label
            {
                Text = "In General, payments will be applied as described in your loan documents (including any loan modifications), subject to applicable law and any requirements, such as investor and insurer/guarantor requirements.",
                FontSize = (OnIdiom<double>)GetResource("FontDisclaimer"),
                Style = (Style)GetResource("TALDARENLabel"),
                TextColor = Color.FromRgb(142, 142, 142)
            });

            var buttonStack = new StackLayout { Margin = new Thickness(10, 30, 10, 30) };
            var exitButton = new Button
            {
                Text = "EXIT",
                BackgroundColor = (Color)GetResource("TALDARENDarkBlue2"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            exitButton.SetBinding(Button.CommandProperty, "TapClose");
            if (Device.RuntimePlatform == Device.iOS)
            {
                exitButton.BorderRadius = 25;
                exitButton.HeightRequest = 55;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                exitButton.BorderRadius = 60;
                exitButton.HeightRequest = 50;
            }
            buttonStack.Children.Add(exitButton);
            content.Children.Add(buttonStack);

            root.Children.Add(new ScrollView { Content = content });

            Content = root;
        }

        /// <summary>
        /// The page dictionary, merged with StyleSheet, is tried first, and a miss falls through to
        /// the application resources. A key missing from both is not caught here.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Each GridLength adds one row, so CreateDetailGrid(0, GridLength.Star) gives a single
        /// row. The first column's width comes from a per-idiom resource, and the second column
        /// takes the remaining width.
        /// </summary>
        private Grid CreateDetailGrid(double rowSpacing, params GridLength[] rowHeights)
        {
            var grid = new Grid { ColumnSpacing = 0, RowSpacing = rowSpacing };
            foreach (var height in rowHeights)
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (OnIdiom<GridLength>)GetResource("PayVerifyDivWidth") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            return grid;
        }

        private Label CreateCaption(int row, int column, string text)
        {
            var label = new Label { Text = text, Style = (Style)GetResource("TALDARENLabelBold") };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// The text binds by path to a property of the inherited BindingContext, and styleKey lets
        /// a row use a different style.
        /// </summary>
        private Label CreateValue(int row, int column, string path, string styleKey = "TALDARENLabel")
        {
            var label = new Label { Style = (Style)GetResource(styleKey) };
            label.SetBinding(Label.TextProperty, path);
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// This marker follows the Total Applied to Loan caption and precedes the Application of
        /// Payments heading.
        /// </summary>
        private Label CreateStarLabel()
        {
            return new Label
            {
                Text = "★★",
                HeightRequest = 5,
                TextColor = (Color)GetResource("TALDARENDarkBlue2"),
                FontSize = 10,
                FontFamily = GetResource("RegularFont") as string
            };
        }

        /// <summary>
        /// The 10-unit margin above and below separates sections, and height sets the line
        /// thickness.
        /// </summary>
        private BoxView CreateDivider(double height)
        {
            return new BoxView
            {
                Color = (Color)GetResource("TALDARENGray"),
                HeightRequest = height,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 10, 0, 10)
            };
        }
    }
}
