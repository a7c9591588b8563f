/*
 * Loads the compiled XAML view, then passes the supplied loan offer detail to the view's campaign
 * view model so it can fill its data.
 */
using System.Runtime.CompilerServices;
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.LocalData;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer1Details : ContentView
    {
        public Offer1Details(LoanOfferDetailLD loanOfferDetail)
        {
            // Runs before the binding context is read on the next line.
            InitializeComponent();
            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
