/*
 * Builds the quick-pay popup's view tree in code: a close button, a grid of bound label/value
 * rows, a bound total row and a swipe slider, stacked inside a bottom-anchored frame. Text,
 * visibility and row heights come from bindings on the binding context. Styles and colors are
 * looked up through GetStaticResource.
 */
using System.Collections.Generic;
using GalneRio.Core.Controls;
using GalneRio.Core.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    public partial class PopUpQuickPay : Rg.Plugins.Popup.Pages.PopupPage
    {
        private StackLayout stkMakePayment;
        private Grid grdPayInfo;
        private StackLayout stkSlider;
        private CustomSwiper positionSlider;

        /// <summary>
        /// Resources are assigned before the first GetStaticResource call so that the merged style
        /// sheet is already searchable.
        /// </summary>
        private void InitializeComponent()
        {
            stkMakePayment = new StackLayout();
            grdPayInfo = new Grid();
            stkSlider = new StackLayout();
            positionSlider = new CustomSwiper();

            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("stkMakePayment", stkMakePayment);
            stkMakePayment.StyleId = "stkMakePayment";
            nameScope.RegisterName("grdPayInfo", grdPayInfo);
            grdPayInfo.StyleId = "grdPayInfo";
            nameScope.RegisterName("stkSlider", stkSlider);
            stkSlider.StyleId = "stkSlider";
            nameScope.RegisterName("positionSlider", positionSlider);
            positionSlider.StyleId = "positionSlider";

            Resources = new ResourceDictionary { MergedWith = typeof(GalneRio.Core.Resources.StyleSheet) };
            BackgroundColor = Color.FromRgba(0, 0, 0, 128);

            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinIn,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            // Close button
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += Close_Clicked;
            var closeIcon = new FontAwesomeLabel
            {
                HorizontalOptions = LayoutOptions.End,
                Text = Icon.FAClose,
                WidthRequest = 20,
                HeightRequest = 20,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 22,
                TextColor = (Color)GetStaticResource("TALDARENLightGray")
            };
            var closeButton = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 70,
                HeightRequest = 40
            };
            closeButton.GestureRecognizers.Add(closeTap);
            closeButton.Children.Add(closeIcon);

            // Payment details
            grdPayInfo.RowSpacing = 5;
            for (var row = 1; row <= 10; row++)
            {
                var rowDefinition = new RowDefinition();
                rowDefinition.SetBinding(RowDefinition.HeightProperty, "RowHeight" + row);
                grdPayInfo.RowDefinitions.Add(rowDefinition);
            }
            grdPayInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(180) });
            grdPayInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            for (var row = 0; row < 9; row++)
            {
                AddPayRow(row, "QuickPayLabel" + (row + 1), "QuickPayValue" + (row + 1), "ShowquickPayLabel" + (row + 1));
            }
            AddPayRow(9, "QuickPayLabel10", "QuickPayValue10", "ShowquickPayLabe10");
            AddPayRow(10, "QuickPayLabel10", "QuickPayValue10", "ShowquickPayLabe11");

            var separator = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(-15, -15, -15, 0),
                BackgroundColor = Color.LightGray
            };

            // Total
            var totalLabel = new Label
            {
                TextColor = Color.Black,
                Style = (Style)GetStaticResource("TALDARENQuickPayBold"),
                HorizontalOptions = LayoutOptions.Start
            };
            totalLabel.SetBinding(Label.TextProperty, "TotalPaymentAmountLabel");

            var totalValue = new Label
            {
                Style = (Style)GetStaticResource("TALDARENQuickPayBold"),
                HorizontalOptions = LayoutOptions.End,
                Margin = new OnIdiom<Thickness>
                {
                    Phone = new OnPlatform<Thickness> { iOS = new Thickness(30, 0, 0, 0), Android = new Thickness(50, 0, 0, 0) },
                    Tablet = new OnPlatform<Thickness> { iOS = new Thickness(30, 0, 0, 0), Android = new Thickness(55, 0, 0, 0) }
                }
            };
            totalValue.SetBinding(Label.TextProperty, "TotalPaymentAmountValue");

            var totalRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10)
            };
            totalRow.Children.Add(totalLabel);
            totalRow.Children.Add(totalValue);

            // Swipe to pay
            Grid.SetRowSpan(stkSlider, 1);
            Grid.SetRow(stkSlider, 0);
            stkSlider.BackgroundColor = (Color)GetStaticResource("TALDARENLighterOrange");

            positionSlider.BackgroundColor = Color.Transparent;
            positionSlider.SetValue(CustomSwiper.TriggerPageProperty, "PayConfirmationPage");
            positionSlider.HorizontalOptions = LayoutOptions.FillAndExpand;
            positionSlider.SetValue(CustomSwiper.ItemSpacingProperty, 0d);
            positionSlider.SetValue(CustomSwiper.SelectedPositionProperty, 0);
            positionSlider.SetValue(CustomSwiper.NumberOfItemsProperty, 28);
            stkSlider.Children.Add(positionSlider);
            stkSlider.Children.Add(new Label { BackgroundColor = Color.Transparent });

            var sliderFill = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0),
                BackgroundColor = (Color)GetStaticResource("TALDARENOrange")
            };

            var sliderGrid = new Grid();
            sliderGrid.Children.Add(stkSlider);
            sliderGrid.Children.Add(sliderFill);

            var sliderContainer = new StackLayout
            {
                HeightRequest = 45,
                BackgroundColor = Color.Transparent
            };
            sliderContainer.Children.Add(sliderGrid);

            stkMakePayment.IsVisible = true;
            stkMakePayment.Children.Add(closeButton);
            stkMakePayment.Children.Add(grdPayInfo);
            stkMakePayment.Children.Add(separator);
            stkMakePayment.Children.Add(totalRow);
            stkMakePayment.Children.Add(sliderContainer);

            var frameContent = new StackLayout();
            frameContent.Children.Add(stkMakePayment);

            Content = new Frame
            {
                CornerRadius = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = new OnIdiom<double>
                {
                    Phone = new OnPlatform<double> { iOS = 450, Android = 450 },
                    Tablet = new OnPlatform<double> { iOS = 450, Android = 450 }
                },
                Content = frameContent
            };
        }

        /// <summary>
        /// Puts the label in column 0 and the value in column 1 of the row; both bind to one
        /// visibility path, so hiding a row hides both cells.
        /// </summary>
        private void AddPayRow(int row, string labelPath, string valuePath, string visiblePath)
        {
            var label = new Label
            {
                TextColor = Color.Black,
                Style = (Style)GetStaticResource("TALDARENQuickPayBold")
            };
            label.SetBinding(Label.TextProperty, labelPath);
            label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            grdPayInfo.Children.Add(label, 0, row);

            var value = new Label
            {
                TextColor = (Color)GetStaticResource("TALDARENLabelGray"),
                Style = (Style)GetStaticResource("TALDARENQuickPayRegular")
            };
            value.SetBinding(Label.TextProperty, valuePath);
            value.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            grdPayInfo.Children.Add(value, 1, row);
        }

        /// <summary>
        /// Page resources win over application resources for the same key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
