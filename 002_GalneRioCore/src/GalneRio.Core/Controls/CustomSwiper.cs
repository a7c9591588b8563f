/*
 * Turns a swipe into a payment. SelectedPosition is two-way, so it can be moved by binding or
 * jumped to the end by Swipe(). Its change handler acts only when the position first reaches the
 * last slot. On that crossing it raises Swiped and then hands the payment to whichever quick pay
 * view model is the BindingContext. Only QuickPayViewModel2 receives the bound QuickpayData.
 */
using System;
using System.Collections.ObjectModel;
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using QuickPayItem = GalneRio.Core.ViewModels.QuickPayViewModel2.QuickPayItem;

namespace GalneRio.Core.Controls
{
    /// <summary>
    /// Swipe to pay: the user drags the thumb across NumberOfItems positions; when it reaches the last one
    /// the quick pay items are handed on to the view model, which makes the payment.
    /// </summary>
    public class CustomSwiper : View
    {
        #region BindableProperties
        public static readonly BindableProperty TriggerPageProperty =
         BindableProperty.Create("TriggerPage", typeof(string), typeof(CustomSwiper), string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty ItemSpacingProperty =
         BindableProperty.Create("ItemSpacing", typeof(double), typeof(CustomSwiper), 0d, BindingMode.OneWay);

        public static readonly BindableProperty SelectedPositionProperty =
         BindableProperty.Create("SelectedPosition", typeof(int), typeof(CustomSwiper), 0, BindingMode.TwoWay, null, SelectedPositionChangedHandler);

        /// <summary>
        /// The last slot is NumberOfItems - 1, so this count decides where the swipe completes.
        /// </summary>
        public static readonly BindableProperty NumberOfItemsProperty =
         BindableProperty.Create("NumberOfItems", typeof(int), typeof(CustomSwiper), 0, BindingMode.OneWay);

        /// <summary>
        /// Only read on the QuickPayViewModel2 path of OnSwiped.
        /// </summary>
        public static readonly BindableProperty QuickpayDataProperty =
         BindableProperty.Create("QuickpayData", typeof(ObservableCollection<QuickPayItem>), typeof(CustomSwiper), null, BindingMode.TwoWay);

        public string TriggerPage
        {
            get { return (string)GetValue(TriggerPageProperty); }
            set { SetValue(TriggerPageProperty, value); }
        }

        public double ItemSpacing
        {
            get { return (double)GetValue(ItemSpacingProperty); }
            set { SetValue(ItemSpacingProperty, value); }
        }

        public int SelectedPosition
        {
            get { return (int)GetValue(SelectedPositionProperty); }
            set { SetValue(SelectedPositionProperty, value); }
        }

        public int NumberOfItems
        {
            get { return (int)GetValue(NumberOfItemsProperty); }
            set { SetValue(NumberOfItemsProperty, value); }
        }

        public ObservableCollection<QuickPayItem> QuickpayData
        {
            get { return (ObservableCollection<QuickPayItem>)GetValue(QuickpayDataProperty); }
            set { SetValue(QuickpayDataProperty, value); }
        }
        #endregion

        //Events
        public event EventHandler Swiped;

        #region methods
        /// <summary>
        /// The user swipes the thumb all the way to the end
        /// </summary>
        public void Swipe()
        {
            // The handler only acts when the position crosses into the last slot, so calling this
            // while already at the end makes no second payment.
            SelectedPosition = NumberOfItems - 1;
        }

        private static void SelectedPositionChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var swiper = (CustomSwiper)bindable;
            // With NumberOfItems 4 the last slot is 3: moving from 1 to 3 fires, but 3 to 0 and 0
            // to 2 do not, and going back below 3 and then to 3 again fires again. The
            // NumberOfItems > 0 test keeps a count of 0 from ever firing.
            if ((int)oldValue < swiper.NumberOfItems - 1 && (int)newValue >= swiper.NumberOfItems - 1 && swiper.NumberOfItems > 0)
            {
                swiper.OnSwiped();
            }
        }

        private void OnSwiped()
        {
            // Swiped is raised before the payment call, so its listeners run first.
            Swiped?.Invoke(this, EventArgs.Empty);

            // A BindingContext of neither view model type still raises Swiped but makes no
            // payment.
            if (BindingContext is QuickPayViewModel2 quickPayViewModel2)
            {
                quickPayViewModel2.MakeQuickPay(QuickpayData);
            }
            else if (BindingContext is QuickPayViewModel quickPayViewModel)
            {
                quickPayViewModel.MakeQuickPay();
            }
        }
        #endregion
    }
}
