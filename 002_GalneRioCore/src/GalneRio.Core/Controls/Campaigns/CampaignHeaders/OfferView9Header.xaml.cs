/*
 * Builds a campaign offer header whose view model is filled from the loan offer passed to the
 * constructor.
 */
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.LocalData;


namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView9Header : ContentView
    {
        public OfferView9Header(LoanOfferDetailLD loanOfferDetail)
        {
            // Must precede the next line, which throws if the binding context is not a
            // CampaignViewModel.
            InitializeComponent();
            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
