/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer7Details : ContentView
    {
        public Offer7Details()
        {
            // Builds the XAML-defined elements; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
