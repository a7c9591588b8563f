/*
 * Shows one loan offer's details by building the XAML view, then passing the offer data to the
 * campaign view model in its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalneRio.LocalData;
using GalneRio.Core.ViewModels;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer5Details : ContentView
    {
        public Offer5Details(LoanOfferDetailLD loanOfferDetail)
        {
            // Runs before the binding context is read, so anything the XAML sets up is in place
            // first.
            InitializeComponent();
            (this.BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
