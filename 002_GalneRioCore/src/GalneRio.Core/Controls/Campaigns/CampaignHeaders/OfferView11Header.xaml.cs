/*
 * Header view whose constructor passes the given loan offer detail to the CampaignViewModel held
 * as its binding context.
 */
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.LocalData;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView11Header : ContentView
    {
        public OfferView11Header(LoanOfferDetailLD loanOfferDetail)
        {
            // Unless the binding context is a CampaignViewModel, the as-cast gives null and
            // PopulateData throws.
            InitializeComponent();
            (this.BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
