/*
 * Shows one loan offer's details by handing the offer to the CampaignViewModel that the XAML
 * binds.
 */
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer8Details : ContentView
    {

        public Offer8Details(LoanOfferDetailLD loanOfferDetail)
        {
            // Must run first, since the cast below reads the binding context after loading.
            InitializeComponent();
            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
