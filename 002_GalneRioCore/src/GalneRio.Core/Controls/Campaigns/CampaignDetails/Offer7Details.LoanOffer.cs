/*
 * Shows a loan offer by passing its details to the view's CampaignViewModel binding context.
 */
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    public partial class Offer7Details : ContentView
    {
        public Offer7Details(LoanOfferDetailLD loanOfferDetail)
        {
            // Must run before the cast; a context that isn't a CampaignViewModel throws.
            InitializeComponent();
            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);

        }
       
    }
}
