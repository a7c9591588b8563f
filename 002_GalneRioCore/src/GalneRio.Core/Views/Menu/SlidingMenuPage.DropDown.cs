/*
 * Loads loans through the bound view model, stores them on it, then fills the drop-down from that
 * stored list.
 */
#region

using GalneRio.Core.ViewModels;
using Xamarin.Forms;

#endregion

namespace GalneRio.Core.Views
{
    public partial class SlidingMenuPage : ContentPage
    {
        public async System.Threading.Tasks.Task GetDropDown()
        {
            var vm = BindingContext as SlidingMenuViewModel;
            var loans = await vm.GetLoanList();
            // A null result leaves LoansListData and the drop-down as they were.
            if (loans == null)
            {
                return;
            }
            vm.LoansListData = loans;
            await PopulateDropDown(vm.LoansListData);
        }
    }
}
