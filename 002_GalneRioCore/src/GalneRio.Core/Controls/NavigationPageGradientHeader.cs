/*
 * NavigationPage that adds two bindable colors, LeftColor and RightColor, each defaulting to
 * Color.Accent, for a header whose look is set elsewhere.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    public class NavigationPageGradientHeader : NavigationPage
    {
        /// <summary>
        /// Registered with a null propertyChanged callback, so a new color raises only the normal
        /// bindable-property notification and runs no code in this class.
        /// </summary>
        public static readonly BindableProperty RightColorProperty =
            BindableProperty.Create(propertyName: "RightColor", returnType: typeof(Color), declaringType: typeof(NavigationPageGradientHeader), defaultValue: Color.Accent, propertyChanged: null);

        public static readonly BindableProperty LeftColorProperty =
            BindableProperty.Create(propertyName: "LeftColor", returnType: typeof(Color), declaringType: typeof(NavigationPageGradientHeader), defaultValue: Color.Accent, propertyChanged: null);

        public Color RightColor
        {
            get => (Color)GetValue(RightColorProperty);
            set => SetValue(RightColorProperty, value);
        }

        public Color LeftColor
        {
            get => (Color)GetValue(LeftColorProperty);
            set => SetValue(LeftColorProperty, value);
        }

        /// <summary>
        /// Passes the root page straight to NavigationPage and does no other setup.
        /// </summary>
        public NavigationPageGradientHeader(Page root) : base(root)
        {

        }
    }
}
