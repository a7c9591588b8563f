/*
 * Loads the header's XAML, then passes the given loan offer detail to its CampaignViewModel
 * binding context.
 */
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView3Header : Xamarin.Forms.ContentView
    {

        public OfferView3Header(LoanOfferDetailLD loanOfferDetail)
        {
            // Must run before the cast; any other binding context type gives null, and the call
            // throws.
            InitializeComponent();
            (this.BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
