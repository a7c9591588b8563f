/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer1DetailsTEST : ContentView
    {
        public Offer1DetailsTEST()
        {
            // Builds the XAML-declared elements, so named children exist only after this call.
            InitializeComponent();
        }
    }
}
