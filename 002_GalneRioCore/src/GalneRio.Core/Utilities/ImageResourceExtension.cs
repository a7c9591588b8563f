using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Utilities
{
    /// <summary> This is to be used for Xamarin forms - it's instead of Binding, like this: Image="{Binding MyImage}" </summary>
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        /// <summary>
        ///     Specifies the path to the image to be displayed.
        /// </summary>
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Source is an embedded resource ID looked up in this class's assembly, so images must
            // be embedded there. A null Source yields no image rather than throwing.
            return Source == null
                ? null
                : ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
        }
    }
}
