/*
 * Negates a bool in both directions, so a two-way binding round-trips. ProvideValue returns this
 * instance, which lets XAML create the converter inline instead of declaring it as a resource.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Helper
{
    /// <summary>
    /// bool -> !bool; usable as {Helper:InverseBoolConverter} in XAML
    /// </summary>
    public class InverseBoolConverter : IValueConverter, IMarkupExtension
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: a null value throws NullReferenceException and any non-bool value
            // throws InvalidCastException; the same applies to ConvertBack.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
        #endregion

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
