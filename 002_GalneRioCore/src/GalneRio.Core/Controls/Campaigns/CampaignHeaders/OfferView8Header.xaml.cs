/*
 * Header view that, on construction, loads its layout and passes the given loan offer detail to
 * its campaign view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalneRio.Core.ViewModels;
using GalneRio.LocalData;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferView8Header : ContentView
    {
        public OfferView8Header(LoanOfferDetailLD loanOfferDetail)
        {
            // The XAML layout loads before the binding context is read on the next line.
            InitializeComponent();
            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
