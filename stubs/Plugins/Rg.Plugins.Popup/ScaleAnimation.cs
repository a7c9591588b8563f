// Stands in for Rg.Plugins.Popup.Animations.ScaleAnimation and Rg.Plugins.Popup.Enums.MoveAnimationOptions
// (Rg.Plugins.Popup 1.x, not served): the values a popup's XAML or code sets; nothing is animated here.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Holds only the settings: the plug-in's ScaleAnimation also implements IPopupAnimation and
    /// scales and fades the popup as it appears and disappears, but this class has no animation
    /// methods.
    /// </summary>
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; } = 0.8;

        public double ScaleOut { get; set; } = 0.8;

        public uint DurationIn { get; set; } = 200;

        public uint DurationOut { get; set; } = 200;

        [TypeConverter(typeof(EasingNameConverter))]
        public Easing EasingIn { get; set; } = Easing.SinOut;

        [TypeConverter(typeof(EasingNameConverter))]
        public Easing EasingOut { get; set; } = Easing.SinIn;

        public bool HasBackgroundAnimation { get; set; } = true;
    }

    // XAML writes easings by name (EasingIn="SinIn"): the name of one of Easing's static members.
    public class EasingNameConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var name = (value as string)?.Trim();
            if (string.IsNullOrEmpty(name))
                return null;
            if (name.StartsWith("Easing.", StringComparison.Ordinal))
                name = name.Substring("Easing.".Length);

            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase;
            var field = typeof(Easing).GetField(name, flags);
            if (field != null && field.FieldType == typeof(Easing))
                return field.GetValue(null);
            var property = typeof(Easing).GetProperty(name, flags);
            if (property != null && property.PropertyType == typeof(Easing))
                return property.GetValue(null);
            throw new FormatException($"Cannot convert \"{value}\" into Xamarin.Forms.Easing");
        }
    }
}
