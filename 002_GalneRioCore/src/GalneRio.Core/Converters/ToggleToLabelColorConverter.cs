using System;
using System.Globalization;
using Xamarin.Forms;

namespace GalneRio.Core.Converters
{
    /// <summary>
    /// Colour of the label of a quick pay row: dark when its switch is on, light gray when it is off
    /// </summary>
    public class ToggleToLabelColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isToggled && isToggled ? Color.FromHex("#666666") : Color.LightGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color color && !color.Equals(Color.LightGray);
        }
    }
}
