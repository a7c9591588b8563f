// Stands in for Rg.Plugins.Popup.Pages.PopupPage (Rg.Plugins.Popup 1.x, not served): a ContentPage that
// PopupNavigation shows over the app; keeps CloseWhenBackgroundIsClicked and Animation.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(
            propertyName: nameof(CloseWhenBackgroundIsClicked), returnType: typeof(bool), declaringType: typeof(PopupPage), defaultValue: true);

        /// <summary>
        /// Unset, Animation is null here, while the plug-in's PopupPage types the property as
        /// IPopupAnimation and starts it with a ScaleAnimation.
        /// </summary>
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(
            propertyName: nameof(Animation), returnType: typeof(ScaleAnimation), declaringType: typeof(PopupPage), defaultValue: null);

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        public ScaleAnimation Animation
        {
            get { return (ScaleAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }
    }
}
