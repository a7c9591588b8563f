using GalneRio.Core.Models.Campaigns;
using GalneRio.Core.Models.Sessions;
using GalneRio.Core.UAL;
using GalneRio.Core.ViewModels.OfferDetails;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer1Details : ContentView
    {
        public Offer1Details()
        {
            InitializeComponent();
        }
    }
}
