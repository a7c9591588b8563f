/*
 * A labelled dropdown that wraps a CustomPicker, a Label, an icon and a Frame, and passes its
 * bindable properties on to those children through property-changed callbacks. Selection flows
 * both ways through SelectedValue. When the user picks an entry, the inner picker's
 * SelectedIndexChanged handler writes that item's Value into SelectedValue. When SelectedValue is
 * set from outside, its callback finds the matching item and selects it. Replacing ItemsSource
 * hands the list to the inner picker and then reapplies the SelectedValue held before the swap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TALDARENPicker : ContentView
    {
        /// <summary>
        /// The declared type is IList, but the getter and the changed handler cast to
        /// List&lt;TALDARENPickerListItem&gt;, so only that list type can be assigned.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
         BindableProperty.Create("ItemsSource", typeof(IList), typeof(TALDARENPicker), null, BindingMode.OneWay, null, ItemsSourceChangedHandler);

        public static readonly BindableProperty LabelTextProperty =
         BindableProperty.Create("LabelText", typeof(string), typeof(TALDARENPicker), "", BindingMode.OneWay, null, LabelTextChangedHandler);

        public static readonly BindableProperty LabelColorProperty =
         BindableProperty.Create("LabelColor", typeof(Color), typeof(TALDARENPicker), Color.Black, BindingMode.OneWay, null, LabelColorChangedHandler);

        public static readonly BindableProperty PickerVisibleProperty =
         BindableProperty.Create("PickerVisible", typeof(bool), typeof(TALDARENPicker), false, BindingMode.OneWay, null, PickerVisibleChangedHandler);

        public static readonly BindableProperty PickerFocusProperty =
         BindableProperty.Create("PickerFocus", typeof(bool), typeof(TALDARENPicker), false, BindingMode.OneWay, null, PickerFocusChangedHandler);

        public static readonly BindableProperty LabelFontSizeProperty =
         BindableProperty.Create("LabelFontSize", typeof(double), typeof(TALDARENPicker), 14.0, BindingMode.OneWay, null, LabelFontSizeChangedHandler);

        /// <summary>
        /// This is the only TwoWay property here, so values written by _Picker_SelectedIndexChanged
        /// flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedValueProperty =
         BindableProperty.Create("SelectedValue", typeof(object), typeof(TALDARENPicker), null,BindingMode.TwoWay, null, SelectedValueChangedHandler);
        
        /// <summary>
        /// The default of -1 means no selection. This value is only pushed into the inner picker;
        /// user picks update SelectedValue, not this property.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
         BindableProperty.Create("SelectedIndex", typeof(int), typeof(TALDARENPicker), -1, BindingMode.OneWay, null, SelectedIndexChangedHandler);

        public static readonly BindableProperty TitleProperty =
              BindableProperty.Create("Title", typeof(string), typeof(TALDARENPicker), "", BindingMode.OneWay, null, TitleChangedHandler);

        public static readonly BindableProperty IconColorProperty =
              BindableProperty.Create("IconColor", typeof(Color), typeof(TALDARENPicker), Color.Black, BindingMode.OneWay, null, IconColorChangedHandler);

        public static readonly BindableProperty TitleColorProperty =
              BindableProperty.Create("TitleColor", typeof(Color), typeof(TALDARENPicker), Color.Black, BindingMode.OneWay, null, TitleColorChangedHandler);
        
        public CustomPicker Picker
        {
            get { return _Picker; }
            set { _Picker = value; }
        }

        public Label Label
        {
            get { return _Label; }
            set { _Label = value; }
        }

        public TALDARENPicker()
        {
            InitializeComponent();
            // The subscription needs the children that InitializeComponent builds, so it must come
            // after that call.
            Picker.SelectedIndexChanged += _Picker_SelectedIndexChanged;

            // On iOS the bordered Frame has no padding, and on other platforms it has one unit.
            EntryBorder.Padding = Device.RuntimePlatform == Device.iOS ? 0 : 1;
        }

        private void _Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Picker.SelectedIndex >=0 )
            {
                SelectedValue = ItemsSource[Picker.SelectedIndex].Value;
            }
            else
            {
                SelectedValue = null;
            }
            
        }

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Color IconColor
        {
            get { return (Color)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }

        public Color TitleColor
        {
            get { return (Color)GetValue(TitleColorProperty); }
            set { SetValue(TitleColorProperty, value); }
        }

        /// <summary>
        /// This getter throws InvalidCastException if the stored value is any IList other than
        /// List&lt;TALDARENPickerListItem&gt;.
        /// </summary>
        public List<TALDARENPickerListItem> ItemsSource
        {
            get { return (List<TALDARENPickerListItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }

        public bool PickerVisible
        {
            get { return (bool)GetValue(PickerVisibleProperty); }
            set { SetValue(PickerVisibleProperty, value); }
        }

        public bool PickerFocus
        {
            get { return (bool)GetValue(PickerFocusProperty); }
            set { SetValue(PickerFocusProperty, value); }
        }

        public double LabelFontSize
        {
            get { return (double)GetValue(LabelFontSizeProperty); }
            set
            {
                SetValue(LabelFontSizeProperty, value);
                // Bindings and XAML call SetValue directly, so they skip this line and rely on
                // LabelFontSizeChangedHandler. Only code that goes through this setter applies the
                // size twice.
                Label.FontSize = value;
            }
        }

        private static void ItemsSourceChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = (TALDARENPicker)bindable;
            // The value is captured before the swap because replacing the inner picker's list may
            // change its selection. That fires _Picker_SelectedIndexChanged, which would overwrite
            // SelectedValue.
            object selectedValue = picker.SelectedValue;
            picker.Picker.ItemsSource = ((List<TALDARENPickerListItem>)newValue);
            // This reapplies the captured value against the new list. For example, if the value
            // was 5 and the new list has an item with Value 5, that item is selected. If no item
            // matches, SelectedItem becomes null. The old value is not needed by the handler, so
            // null is passed.
            SelectedValueChangedHandler(picker, null, selectedValue);
        }

        private static void LabelTextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            // A null text shows as an empty label rather than clearing the binding.
            picker.Label.Text = (newValue != null) ? newValue.ToString() : "";
        }

        private static void TitleChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            picker.Picker.Title = (newValue != null) ? newValue.ToString() : "";
        }

        public static void IconColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            // _PickerIcon is the icon element built by InitializeComponent. Only its text colour
            // follows IconColor.
            picker._PickerIcon.TextColor = (Color)newValue;
        }

        public static void TitleColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            // TitleColor sets the inner picker's TextColor, so it colours the selected text shown
            // in the field.
            picker.Picker.TextColor = (Color)newValue;
        }

        public static void LabelFontSizeChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            // Unlike the other handlers, this one casts directly, so a non-TALDARENPicker bindable
            // would throw here instead of returning.
            TALDARENPicker picker = ((TALDARENPicker)bindable);
            picker.Label.FontSize = (double)newValue;

        }

        public static void LabelColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            picker.Label.TextColor = (Color)newValue;
        }

        public static void PickerVisibleChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            // This hides only the inner picker. The label, icon and border stay visible.
            picker.Picker.IsVisible = (bool)newValue;

        }

        public static void PickerFocusChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            // The callback only runs when the value actually changes. Setting true again after the
            // user has dismissed the picker does not refocus it unless the value passes through
            // false first.
            if ((bool)newValue)
            {
                picker.Picker.Focus();
            }
            else
            {
                picker.Picker.Unfocus();
            }
        }

        private static void SelectedValueChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            if (picker.ItemsSource != null)
            {
                // SingleOrDefault returns null when no item's Value equals the new value, which
                // clears the selection. If two items share the value, it throws
                // InvalidOperationException. Equality uses each item Value's own Equals, so a
                // boxed 5 matches an item whose Value is a boxed 5.
                picker.Picker.SelectedItem = picker.ItemsSource.SingleOrDefault(p => p.Value.Equals(newValue));
            }

        }

        private static void SelectedIndexChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TALDARENPicker picker = bindable as TALDARENPicker;

            if (picker == null)
            {
                return;
            }

            // Setting the inner index fires _Picker_SelectedIndexChanged, which in turn updates
            // SelectedValue from the item at that position.
            picker.Picker.SelectedIndex = (int)newValue;
        }

        /// <summary>
        /// This exposes the Frame from the XAML so the constructor can adjust its padding per
        /// platform.
        /// </summary>
        public Frame EntryBorder
        {
            get { return _EntryBorder; }
            set { _EntryBorder = value; }
        }
    }
}
