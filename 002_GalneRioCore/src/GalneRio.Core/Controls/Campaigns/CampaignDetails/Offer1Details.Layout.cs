/*
 * Builds the campaign offer card entirely in code. InitializeComponent binds the view to the
 * CampaignVM property of the "VMLocator" application resource, then stacks the current-loan,
 * potential-loan, savings and footer sections. Tapping either loan header runs a view-model
 * command, and the matching details section shows only while its bound visibility flag is true.
 * Shared fonts and colours come from application resources through GetResource.
 */
using LabelHtml.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    public partial class Offer1Details : ContentView
    {
        private Grid Grd1;
        private Button btnInterest;

        public Offer1Details ()
        {
            InitializeComponent();
        }

        private static T GetResource<T>(string key)
        {
            var value = Application.Current.Resources[key];
            // An OnIdiom<T> converts implicitly to its value for the current device idiom. A value
            // of any other type yields default, so a mistyped "FontSizeMicro" gives a font size of
            // 0.
            return value is OnIdiom<T> idiom ? idiom : value is T ? (T)value : default(T);
        }

        private static Label CreateDetailLabel(TextAlignment alignment)
        {
            return new Label
            {
                FontFamily = GetResource<string>("RegularFont"),
                FontSize = GetResource<double>("FontSizeMicro"),
                HorizontalTextAlignment = alignment,
                TextColor = Color.White
            };
        }

        private static Label CreateHeaderLabel(string text, double fontSize, bool withMargin)
        {
            var label = new Label
            {
                FontFamily = GetResource<string>("RegularFont"),
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = fontSize,
                TextColor = Color.White
            };
            // Only the savings subtitle passes false, so it sits directly under its title.
            if (withMargin)
            {
                label.Margin = new Thickness(0, 10, 0, 0);
            }
            return label;
        }

        private static Label CreateAmountLabel(string path)
        {
            var label = new Label
            {
                FontFamily = GetResource<string>("RegularFont"),
                FontSize = 30,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private static Label CreateLoanInfoLabel()
        {
            return new Label
            {
                FontFamily = GetResource<string>("RegularFont"),
                Text = "Loan Info",
                TextDecorations = TextDecorations.Underline,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = GetResource<double>("FontSizeSmall"),
                TextColor = Color.FromHex("#95DBFF")
            };
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The path is resolved against the view's binding context, which is the CampaignVM.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        /// <summary>
        /// The interest button has no text of its own; the label added afterwards to the same grid
        /// cell is drawn over it. The container's tap recognizer sends MarketingLoanTemplateTypeId
        /// as the command parameter.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(BindingContextProperty, new Binding("CampaignVM", source: GetResource<object>("VMLocator")));

            var content = new StackLayout
            {
                BackgroundColor = GetResource<Color>("TALDARENDarkBlue2"),
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // Current loan header
            var currentLoanHeader = new StackLayout();
            currentLoanHeader.GestureRecognizers.Add(CreateTap("CommandShowLnOffer1DetailsVisible"));
            currentLoanHeader.Children.Add(CreateHeaderLabel("Your Current Loan", 16, true));
            currentLoanHeader.Children.Add(CreateHeaderLabel("Current monthly payment", 13, true));
            currentLoanHeader.Children.Add(CreateAmountLabel("CurrentMonthlyPayment"));
            currentLoanHeader.Children.Add(CreateLoanInfoLabel());
            content.Children.Add(currentLoanHeader);

            // Current loan details
            var currentLoanDetails = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            currentLoanDetails.SetBinding(IsVisibleProperty, "LnOffer1DetailsVisible");
            var currentLoanGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            currentLoanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            currentLoanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            currentLoanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var principalCaption = CreateDetailLabel(TextAlignment.Start);
            principalCaption.Text = "Principal Loan Amount:";
            currentLoanGrid.Children.Add(principalCaption, 0, 0);
            var principalValue = CreateDetailLabel(TextAlignment.End);
            principalValue.SetBinding(Label.TextProperty, "PrincipalLoanAmount");
            currentLoanGrid.Children.Add(principalValue, 1, 0);
            var termCaption = CreateDetailLabel(TextAlignment.Start);
            termCaption.Text = "Loan Term:";
            currentLoanGrid.Children.Add(termCaption, 0, 1);
            var termValue = CreateDetailLabel(TextAlignment.End);
            termValue.SetBinding(Label.TextProperty, "LoanTerm");
            currentLoanGrid.Children.Add(termValue, 1, 1);

            currentLoanDetails.Children.Add(currentLoanGrid);
            content.Children.Add(currentLoanDetails);

            // Potential loan header
            var potentialLoanHeader = new StackLayout();
            potentialLoanHeader.GestureRecognizers.Add(CreateTap("CommandShowLnOffer2DetailsVisible"));
            potentialLoanHeader.Children.Add(CreateHeaderLabel("Potential Loan*", 16, true));
            potentialLoanHeader.Children.Add(CreateHeaderLabel("Potential monthly payment", 13, true));
            potentialLoanHeader.Children.Add(CreateAmountLabel("PotentialMonthlyPayment"));
            potentialLoanHeader.Children.Add(CreateLoanInfoLabel());
            content.Children.Add(potentialLoanHeader);

            // Potential loan details
            var potentialLoanDetails = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            potentialLoanDetails.SetBinding(IsVisibleProperty, "LnOffer2DetailsVisible");
            var potentialLoanGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            for (int row = 0; row < 6; row++)
            {
                potentialLoanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            potentialLoanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            potentialLoanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var potentialAmountCaption = CreateDetailLabel(TextAlignment.Start);
            potentialAmountCaption.Text = "Potential Loan Amount:";
            potentialLoanGrid.Children.Add(potentialAmountCaption, 0, 0);
            var potentialAmountValue = CreateDetailLabel(TextAlignment.End);
            potentialAmountValue.SetBinding(Label.TextProperty, "PotentialLoanAmount");
            potentialLoanGrid.Children.Add(potentialAmountValue, 1, 0);
            var newTermCaption = CreateDetailLabel(TextAlignment.Start);
            newTermCaption.Text = "Term:";
            potentialLoanGrid.Children.Add(newTermCaption, 0, 1);
            var newTermValue = CreateDetailLabel(TextAlignment.End);
            newTermValue.SetBinding(Label.TextProperty, "NewLoanTerm");
            potentialLoanGrid.Children.Add(newTermValue, 1, 1);
            var newRateCaption = CreateDetailLabel(TextAlignment.Start);
            newRateCaption.Text = "Potential New Rate (APR**)";
            potentialLoanGrid.Children.Add(newRateCaption, 0, 2);
            var newRateValue = CreateDetailLabel(TextAlignment.End);
            newRateValue.SetBinding(Label.TextProperty, "PotentialNewRate");
            potentialLoanGrid.Children.Add(newRateValue, 1, 2);

            potentialLoanDetails.Children.Add(potentialLoanGrid);
            content.Children.Add(potentialLoanDetails);

            // Savings
            var savings = new StackLayout();
            savings.Children.Add(CreateHeaderLabel("Monthly Savings", 16, true));
            savings.Children.Add(CreateHeaderLabel("Potential monthly savings***", 13, false));
            savings.Children.Add(CreateAmountLabel("PotentialMonthlySavings"));
            content.Children.Add(savings);

            content.Children.Add(new BoxView
            {
                Color = Color.White,
                HeightRequest = 0.5,
                Opacity = 0.7,
                WidthRequest = 1000,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 15, 0, 5)
            });

            // Actions and terms
            var footer = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 20),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var interestContainer = new StackLayout
            {
                HeightRequest = 80,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var interestTap = CreateTap("CommandbtnInterestTapCommand");
            interestTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MarketingLoanTemplateTypeId");
            interestContainer.GestureRecognizers.Add(interestTap);

            Grd1 = new Grid();
            Grd1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grd1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grd1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            btnInterest = new Button
            {
                BackgroundColor = GetResource<Color>("TALDARENGreen"),
                TextColor = Color.White,
                HeightRequest = 40,
                WidthRequest = 280
            };
            if (Device.RuntimePlatform == Device.iOS)
            {
                btnInterest.BorderRadius = 20;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                btnInterest.BorderRadius = 60;
            }
            Grd1.Children.Add(btnInterest, 0, 0);

            var interestLabel = new Label
            {
                FontFamily = GetResource<string>("RegularFont"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "I AM INTERESTED",
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = GetResource<double>("FontSizeMedium"),
                TextColor = Color.White
            };
            Grd1.Children.Add(interestLabel, 0, 0);

            interestContainer.Children.Add(Grd1);
            footer.Children.Add(interestContainer);

            var termsLink = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 20)
            };
            termsLink.GestureRecognizers.Add(CreateTap("TermsandConditionsTapCommand"));
            termsLink.Children.Add(new Label
            {
                FontFamily = GetResource<string>("RegularFont"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "View Terms & Conditions",
                TextDecorations = TextDecorations.Underline,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 12,
                TextColor = Color.White,
                Margin = new Thickness(0, 0, 0, 20)
            });
            footer.Children.Add(termsLink);

            var terms = new HtmlLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(10, 0, 10, 10),
                FontFamily = GetResource<string>("RegularFont"),
                FontSize = GetResource<double>("FontSizeMicro"),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White
            };
            terms.SetBinding(Label.TextProperty, "TandC");
            terms.SetBinding(IsVisibleProperty, "ShowTerms");
            footer.Children.Add(terms);

            content.Children.Add(footer);

            Content = content;
        }
    }
}
