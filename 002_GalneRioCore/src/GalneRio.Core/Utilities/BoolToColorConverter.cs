/*
 * Maps a boolean to a text colour and back: only a boxed true gives black, and false, null or a
 * non-bool gives light gray.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace GalneRio.Utilities
{
    /// <summary>
    /// true -> black text, false -> light gray text
    /// </summary>
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool enabled && enabled ? Color.Black : Color.LightGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any colour but black converts back to false, including light gray.
            return value is Color color && color.Equals(Color.Black);
        }
    }
}
