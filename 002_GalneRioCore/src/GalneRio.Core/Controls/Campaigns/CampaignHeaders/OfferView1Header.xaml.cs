/*
 * Shows a campaign header whose CampaignViewModel binding context is filled with the loan offer
 * detail passed in at construction.
 */
using GalneRio.LocalData;
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView1Header : ContentView
    {
        public OfferView1Header(LoanOfferDetailLD loanOfferDetail)
        {
            // Loads the XAML before the binding context is read and handed the offer detail.
            InitializeComponent();
            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
