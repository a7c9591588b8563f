/*
 * Slider with MinColor and MaxColor bindable properties, both one-way and defaulting to
 * Color.Default. This class only stores the two colours and never reads them itself.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    /// <summary>
    /// Slider with the colours of the track on each side of the thumb
    /// </summary>
    public class TALDARENSlider : Slider
    {
        public static readonly BindableProperty MaxColorProperty =
         BindableProperty.Create("MaxColor", typeof(Color), typeof(TALDARENSlider), Color.Default, BindingMode.OneWay);

        public static readonly BindableProperty MinColorProperty =
         BindableProperty.Create("MinColor", typeof(Color), typeof(TALDARENSlider), Color.Default, BindingMode.OneWay);

        public Color MaxColor
        {
            get { return (Color)GetValue(MaxColorProperty); }
            set { SetValue(MaxColorProperty, value); }
        }

        public Color MinColor
        {
            get { return (Color)GetValue(MinColorProperty); }
            set { SetValue(MinColorProperty, value); }
        }

    }
}
