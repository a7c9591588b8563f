/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CampaignMainHeader : ContentView
    {
        public CampaignMainHeader ()
        {
            // Builds the XAML-defined children; they are unavailable before this call.
            InitializeComponent();
        }
    }
}
