using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    /// <summary>
    /// Entry whose keyboard return key is set by <see cref="ReturnType"/> (see CustomEntryRendererV2)
    /// </summary>
    public class CustomEntryV2 : Entry
    {
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
            propertyName: nameof(ReturnType),
            returnType: typeof(ReturnType),
            declaringType: typeof(CustomEntryV2),
            defaultValue: ReturnType.Done,
            defaultBindingMode: BindingMode.OneWay);

        public ReturnType ReturnType
        {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }

        /// <summary>
        /// Called by the renderer when the return key is pressed
        /// </summary>
        public void InvokeCompleted()
        {
            SendCompleted();
        }
    }
}
