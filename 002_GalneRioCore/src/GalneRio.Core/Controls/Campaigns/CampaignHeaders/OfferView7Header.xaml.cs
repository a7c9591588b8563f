/*
 * Builds a Xamarin.Forms header view from compiled XAML, then hands the given loan offer detail to
 * the campaign view model in its binding context.
 */
using GalneRio.Core.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalneRio.LocalData;
using GalneRio.Core.Resources;

using GalneRio.Core.ViewModels;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView7Header : ContentView
    {
        public OfferView7Header(LoanOfferDetailLD loanOfferDetail)
        {
            // Runs before BindingContext is read below, so any binding context the XAML assigns is
            // already in place.
            InitializeComponent();

            (this.BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
