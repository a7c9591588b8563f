/*
 * Header view that, when built, fills its campaign view model with the given loan offer details.
 */
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OfferView2Header : ContentView
	{
		public OfferView2Header(LoanOfferDetailLD loanOfferDetail)
		{
			InitializeComponent();

			// Read after InitializeComponent, so any binding context the XAML sets is already in
			// place.
			var model = (this.BindingContext as CampaignViewModel);

			model.PopulateData(loanOfferDetail);
		}
	}
}
