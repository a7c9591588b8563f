/*
 * Side menu page that turns taps on groups of areas into commands on its view model, and fills
 * that view model with loan numbers, a default address and a masked loan number. The constructor
 * builds the view model from the page's Navigation and attaches one shared recognizer per action
 * to every area of that action. PopulateDropDown reads stored loan records and copies their
 * numbers and streets onto the view model on the main thread. SetLoanNumber sets the current loan
 * number there too. OnAppearing rebinds the loan picker's tap each time the page shows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.ViewModels;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using GalneRio.Core.Utilities;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlidingMenuPage : ContentPage
    {
        /// <summary>
        /// Holds the list last passed to PopulateDropDown; LoanNbrList and LoansAddressListData
        /// keep the numbers and streets read from local data, index for index.
        /// </summary>
        List<string> LoanList;
        LocalDataManager localDataManager;
        List<string> LoanNbrList;
        List<string> LoansAddressListData;

        #region constructor

        public SlidingMenuPage()
        {
            InitializeComponent();

            #region pass Navigation to ViewModel

            // The tap handlers below cast BindingContext to SlidingMenuViewModel, so another
            // BindingContext type makes that cast null and the handlers throw.
            BindingContext = new SlidingMenuViewModel(Navigation);
            #endregion

            #region Tapping LogOut on menu
            // One recognizer is shared by all five areas, so a tap on any of them runs the same
            // logout.
            var logOuttapGestureRecognizer = new TapGestureRecognizer();
            logOuttapGestureRecognizer.Tapped += (s, e) => {
                LogOut();
            };
            LogOutTapArea1.GestureRecognizers.Add(logOuttapGestureRecognizer);
            LogOutTapArea2.GestureRecognizers.Add(logOuttapGestureRecognizer);
            LogOutTapArea3.GestureRecognizers.Add(logOuttapGestureRecognizer);
            LogOutTapArea4.GestureRecognizers.Add(logOuttapGestureRecognizer);
            LogOutTapArea5.GestureRecognizers.Add(logOuttapGestureRecognizer);
            #endregion

            #region MyAccountTap
            var myAccountTapGesture = new TapGestureRecognizer();
            myAccountTapGesture.Tapped += (s, e) =>
            {
                MyAccount();
            };
            MyAccountTapArea1.GestureRecognizers.Add(myAccountTapGesture);
            MyAccountTapArea2.GestureRecognizers.Add(myAccountTapGesture);
            MyAccountTapArea3.GestureRecognizers.Add(myAccountTapGesture);
            MyAccountTapArea4.GestureRecognizers.Add(myAccountTapGesture);
            MyAccountTapArea5.GestureRecognizers.Add(myAccountTapGesture);
            #endregion


            #region single Loan Tap
            var MyLoanTapGesture = new TapGestureRecognizer();
            MyLoanTapGesture.Tapped += (s, e) =>
            {
                SingleLoanTap();

            };
            MyLoanTapArea1.GestureRecognizers.Add(MyLoanTapGesture);
            #endregion
        }
        #endregion


        #region EventHandler
        public void OnButtonTapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so it does not pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        #endregion

        #region GestureRecognizer
        public void LogOut()
        {
            var vm = BindingContext as SlidingMenuViewModel;
            // CanExecute is checked with the same null parameter that Execute gets, so a command
            // the view model has disabled makes the tap do nothing.
            if (vm.LogOutTapCommand.CanExecute(null))
            {
                vm.LogOutTapCommand.Execute(null);
            }
        }

        public void MyAccount()
        {
            var vm = BindingContext as SlidingMenuViewModel;
            if (vm.MyAccountTapCommand.CanExecute(null))
            {
                vm.MyAccountTapCommand.Execute(null);
            }
        }

        /// <summary>
        /// Runs the same command as LoanOverview.
        /// </summary>
        public void SingleLoanTap()
        {
            var vm = (BindingContext as SlidingMenuViewModel);
            if (vm.LoanOverViewTapCommand.CanExecute(null))
            {
                vm.LoanOverViewTapCommand.Execute(null);
            }
        }

        public void LoanOverview()
        {
            var vm = BindingContext as SlidingMenuViewModel;
            if (vm.LoanOverViewTapCommand.CanExecute(null))
            {
                vm.LoanOverViewTapCommand.Execute(null);
            }
        }
        private async Task PopulateDropDown(List<string> loanlist)
        {
            var vm = BindingContext as SlidingMenuViewModel;
            vm.LoansListData = loanlist;
            // True only with two or more entries; one loan gives false. A null list throws on
            // Count.
            vm.MultipleLoans = loanlist.Count > 1;
            List<string> LoanNumberList = new List<string>();

            LoansAddressListData = new List<string>();
            localDataManager = new LocalDataManager();

            // The update below is queued rather than awaited, so this method's task can finish
            // before the view model changes.
            List<LoanDataLD> loanDataList = await localDataManager.GetAllLoanData();
            
                Device.BeginInvokeOnMainThread(async () =>
            {

                LoanList = loanlist;

                if (loanDataList != null)
                {
                    // Each record adds one number and one street, so index i of both lists is the
                    // same loan.
                    foreach (LoanDataLD loanDataLD in loanDataList)
                    {
                        LoanNumberList.Add(loanDataLD.LoanNumber);
                        LoansAddressListData.Add(loanDataLD.PropertyStreet);
                    }
                    vm.LoanNumberList = LoanNumberList;
                   
                    LoanNbrList = LoanNumberList;

                    var firstLoanData = loanDataList.FirstOrDefault();

                    if (firstLoanData != null)
                    {
                        vm.LoanAddress = firstLoanData.PropertyStreet; //Set the first loan in the list as default.
                        // The city is added only when present: street "12 Main St" with city
                        // "Springfield" gives "12 Main St, Springfield", otherwise the street
                        // alone.
                        if (!string.IsNullOrEmpty(firstLoanData.PropertyCity))
                        {
                            vm.LoanAddress += ", " + firstLoanData.PropertyCity;
                        }
                    }
                }

                
            });
            
        }

        public async Task SetLoanNumber(string loanNumber)
        {
            // The try surrounds only the queuing of the work; exceptions raised later inside the
            // queued lambda are not caught here.
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var vm = BindingContext as SlidingMenuViewModel;
                    if (!string.IsNullOrEmpty(loanNumber))
                    {
                        vm.LoanNumber = loanNumber;
                    }
                    else
                    {
                        // A null or empty argument falls back to the loan number from UserUtil.
                        vm.LoanNumber = await UserUtil.GetLoanNumber();
                    }

                    // Only the last four characters are shown: "1234567890" gives "Loan:
                    // XXXXXX7890". A number of four characters or fewer leaves LoanNumberMask
                    // unchanged.
                    if (vm.LoanNumber != null && vm.LoanNumber.Length > 4)
                    {
                        vm.LoanNumberMask = "Loan: XXXXXX" + vm.LoanNumber.Substring(vm.LoanNumber.Length - 4);
                    }
                });
                   
            }
            catch (Exception ex)
            {
                string exceptionmessage = ex.Message;

            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            var tapGestureRecognizerPK = new TapGestureRecognizer();

            tapGestureRecognizerPK.Tapped += (s, e) =>
            {
                ShowLoanListDropDown();
            };
            // OnAppearing runs on every showing, so clearing first keeps exactly one recognizer on
            // the stack.
            stkPkrLoan.GestureRecognizers.Clear();
            stkPkrLoan.GestureRecognizers.Add(tapGestureRecognizerPK);

        }
		
        public void ShowLoanListDropDown()
        {
            // Focusing the picker opens its list, so a tap on the surrounding stack opens the loan
            // dropdown.
            this.PkrLoan.Focus();
        }
        #endregion GestureRecognizer
    }
}
