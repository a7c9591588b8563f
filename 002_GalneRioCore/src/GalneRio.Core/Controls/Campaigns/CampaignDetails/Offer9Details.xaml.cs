/*
 * Displays loan offer details by passing the given record to the campaign view model bound to this
 * view.
 */
using GalneRio.LocalData;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer9Details : ContentView
    {
        public Offer9Details(LoanOfferDetailLD loanOfferDetail)
        {
            // InitializeComponent runs before BindingContext is read; if BindingContext is not a
            // CampaignViewModel, the as-cast gives null and the PopulateData call throws.
            InitializeComponent();
            (BindingContext as ViewModels.CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
