/*
 * Shows a campaign offer header and fills its view model from the given loan offer detail when it
 * is built.
 */
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView10Header : ContentView
    {
        public OfferView10Header(LoanOfferDetailLD loanOfferDetail)
        {
            // Runs before BindingContext is read; if the context is not a CampaignViewModel, the
            // cast yields null and PopulateData throws.
            InitializeComponent ();
            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
