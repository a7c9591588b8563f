// Stands in for Xam.Plugins.Forms.ImageCircle's CircleImage (not served): an Image drawn in a circle, with FillColor.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
        public static readonly BindableProperty FillColorProperty = BindableProperty.Create(
            propertyName: nameof(FillColor), returnType: typeof(Color), declaringType: typeof(CircleImage), defaultValue: Color.Transparent);

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }
    }
}
