/*
 * Shows a loan offer header by passing the given offer details to the CampaignViewModel held in
 * its binding context.
 */
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView6Header : ContentView
	{
		public OfferView6Header(LoanOfferDetailLD loanOfferDetail)
        {
            // Must run before the cast below, which expects the binding context to already be a
            // CampaignViewModel.
            InitializeComponent ();
            (this.BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
	}
}
