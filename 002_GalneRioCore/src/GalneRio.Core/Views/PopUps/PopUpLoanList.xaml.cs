using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpLoanList : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUpLoanList(List<string> LoanList)
        {
            InitializeComponent();

            // Background taps do not close the popup; only OnClose does, and it reports the chosen
            // index.
            this.CloseWhenBackgroundIsClicked = false;
            listView.ItemsSource = LoanList;
            _loanList = LoanList;
        }

        //close popup page and navigate back to the page that popup this page
        private async void OnClose(object sender, EventArgs e)
        {
            //pass the result back to address
            MessagingCenter.Send<string, int>("SlidingMenu", "SetLoanNumberFromAddress", selectedLoanIndex);

            // selectedLoanIndex stays 0 if nothing was selected, so closing without a choice
            // reports the first loan.
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// get the selected item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Loan_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Only the index is kept, so the receiver must read it against the same list order.
            selectedLoanIndex = e.SelectedItemIndex;
        }

        #region fields
        private List<string> _loanList;
        private int selectedLoanIndex;        //selected loan
        #endregion
    }
}
