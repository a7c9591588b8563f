/*
 * Builds the header from its XAML, then passes the loan offer detail to the CampaignViewModel
 * serving as its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.Helper;
using GalneRio.Core.ViewModels;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView5Header : ContentView
    {

        public OfferView5Header(GalneRio.LocalData.LoanOfferDetailLD loanOfferDetail)
        {
            // Runs first so BindingContext is a CampaignViewModel by the next line; otherwise the
            // as-cast gives null.
            InitializeComponent();
            (this.BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
