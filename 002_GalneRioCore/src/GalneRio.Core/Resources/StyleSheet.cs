/*
 * Resource dictionary filled from its paired XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StyleSheet : ResourceDictionary
    {
        public StyleSheet()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
