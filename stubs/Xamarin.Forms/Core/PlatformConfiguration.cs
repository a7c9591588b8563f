// Stand-in for Xamarin.Forms (not served by NuGet here): the iOS-specific attached properties the app sets (stored only) and the StyleSheets namespace.
namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public enum UpdateMode { Immediately, WhenFinished }

    public static class Picker
    {
        public static readonly BindableProperty UpdateModeProperty = BindableProperty.CreateAttached("UpdateMode", typeof(UpdateMode), typeof(Xamarin.Forms.Picker), UpdateMode.Immediately);
        public static UpdateMode GetUpdateMode(BindableObject element) => (UpdateMode)element.GetValue(UpdateModeProperty);
        public static void SetUpdateMode(BindableObject element, UpdateMode value) => element.SetValue(UpdateModeProperty, value);
    }

    public static class Slider
    {
        public static readonly BindableProperty UpdateOnTapProperty = BindableProperty.CreateAttached("UpdateOnTap", typeof(bool), typeof(Xamarin.Forms.Slider), false);
        public static bool GetUpdateOnTap(BindableObject element) => (bool)element.GetValue(UpdateOnTapProperty);
        public static void SetUpdateOnTap(BindableObject element, bool value) => element.SetValue(UpdateOnTapProperty, value);
    }
}

namespace Xamarin.Forms.StyleSheets
{
    /// <summary>CSS style sheets are not loaded by the app; this only gives the imported namespace a member.</summary>
    public sealed class StyleSheetUnsupported
    {
        StyleSheetUnsupported() { }
    }
}
