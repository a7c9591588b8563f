/*
 * Picker with two extra one-way bindable properties, LabelColor (default black) and IsBold
 * (default false). This class only stores the two values and reads neither of them itself.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty LabelColorProperty =
         BindableProperty.Create("LabelColor", typeof(Color), typeof(CustomPicker), Color.Black, BindingMode.OneWay);

        public static readonly BindableProperty IsBoldProperty =
         BindableProperty.Create("IsBold", typeof(bool), typeof(CustomPicker), false, BindingMode.OneWay);

        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }

        public bool IsBold
        {
            get { return (bool)GetValue(IsBoldProperty); }
            set { SetValue(IsBoldProperty, value); }
        }
    }
}
