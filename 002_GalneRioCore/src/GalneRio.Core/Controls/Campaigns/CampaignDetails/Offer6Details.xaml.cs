/*
 * Displays a loan offer's details by passing the offer record to the view's CampaignViewModel.
 */
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using LabelHtml.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer6Details : ContentView
    {
        public Offer6Details (LoanOfferDetailLD loanOfferDetail)
        {
            // Runs first so the XAML is loaded before BindingContext is read.
            InitializeComponent();

            (BindingContext as CampaignViewModel).PopulateData(loanOfferDetail);
        }
    }
}
