/*
 * Fetches the payment history for the current loan through IPaymentServices and prepares it for a
 * list view. LoadHistoryData shows a popup spinner, looks up the loan number, copies the returned
 * list into PaymentHistoryData, and stamps every row with the index of the last row. On a failure
 * it hides the spinner, shows an error and pops the page. ShowHideSpinner runs every popup change
 * on the main thread.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Utilities;
using GalneRio.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.ViewModels
{
    public class PaymentHistoryViewModel : INotifyPropertyChanged
    {
        private readonly IPaymentServices _services;

        public INavigation Navigation { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        private string token = string.Empty;


        /// <summary>
        /// This is a public field rather than a notifying property, and LoadHistoryData replaces
        /// the instance instead of filling it, so anything holding the earlier collection keeps
        /// that one.
        /// </summary>
        public ObservableCollection<LoanActivities> PaymentHistoryData = new ObservableCollection<LoanActivities>();

        public PaymentHistoryViewModel(IPaymentServices services)
        {
            _services = services;
        }
        public async Task LoadHistoryData()
        {
            ShowHideSpinner(true, "Loading History Payment Data...");
            try
            {
                string loanNumber = await UserUtil.GetLoanNumber();
                // The call and the loan number lookup both sit inside the try, so a failure in
                // either lands in the catch below.
                IList<LoanActivities> list = await _services.GetPaymentHist(loanNumber);
                PaymentHistoryData = new ObservableCollection<LoanActivities>(list);
                
            }
            catch (Exception ex)
            {
                ShowHideSpinner(false, "Loading History Payment Data...");
                string message = "There was an issue loading your payment history. Please try again";
                ErrorObject er = new ErrorObject("Payment History", message, "Dismiss", "Cancel");
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ErrorHandler.GenericError(er);
                    await App.Navigation.PopAsync();
                });

                // Returning here skips the branches below, which would otherwise hide the spinner
                // a second time and pop another popup.
                return;
            }
            if (PaymentHistoryData == null)
            {
                ShowHideSpinner(false, "Loading History Payment Data...");
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ErrorHandler.GenericError(new ErrorObject("Payment History", TALDARENStringResource.NoPaymemtHistory, "Dismiss", "Cancel"));
                    await App.Navigation.PopAsync();
                });
            }
            else
            {
                //This takes care of a GYBR for the last index, for some reason with the color line the datatemplate grows. (in my memory and what I found online its a known issue)
                int countTemp = PaymentHistoryData.Count;
                if (countTemp > 0)
                {
                    // Every item gets the index of the last row: five items give RowCount 4 and a
                    // single item gives 0, while an empty list leaves the loop with nothing to do.
                    countTemp = countTemp - 1;
                }
                foreach (var item in PaymentHistoryData)
                {
                    item.RowCount = countTemp;
                }
                ShowHideSpinner(false, "Loading History Payment Data...");
            }
        }
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Showing pushes a new PopUpActivity with the title, while hiding pops the topmost popup
        /// and ignores the title, so each show needs exactly one matching hide.
        /// </summary>
        void ShowHideSpinner(bool ShowHide, string TitleMsg)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (ShowHide)
                {
                    PopUpActivity popUpActivity = new PopUpActivity(TitleMsg);
                    await App.Navigation.PushPopupAsync(popUpActivity);
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            });
        }
    }
}
