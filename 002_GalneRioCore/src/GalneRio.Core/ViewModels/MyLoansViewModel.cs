/*
 * Backs a loans list screen. It fetches the user's loans from IMyLoansServices for the current
 * loan number and exposes them as MyLoansData, with tap commands for paying, quick pay popups,
 * terms, and showing or hiding each loan's advertisement. The constructor blocks until UserUtil
 * returns the loan number, then fills two collections. myLoansDataWorking is the one ShowHideAd
 * copies from, and MyLoansData is the one the view binds to. ShowHideAd rebuilds both from copies
 * rather than changing items in place, then sends a message about the toggled loan.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalneRio.Core.Services;
using GalneRio.Core.Models;
using Xamarin.Forms;
using System;
using GalneRio.Core.Views;
using System.ComponentModel;
using System.Threading.Tasks;
using GalneRio.Core.Utilities;
using System.Globalization;
using GalneRio.Views;
using Rg.Plugins.Popup.Extensions;
using GalneRio.DAL.LOCAL;

namespace GalneRio.Core.ViewModels
{
    public class MyLoansViewModel : BaseViewModel
    {
        string environment;
        private readonly IMyLoansServices _services;
        /// <summary>
        /// Working copy that ShowHideAd reads and then replaces. After each toggle it holds the
        /// same items, in the same order, as MyLoansData.
        /// </summary>
        private List<MyLoan> myLoansDataWorking;

        private ObservableCollection<MyLoan> myLoansData;
        public ObservableCollection<MyLoan> MyLoansData
        {
            get
            {
                return myLoansData;
            }   
            set
            {
                myLoansData = value;
                OnPropertyChanged("MyLoansData");
            }
        }

        private bool showAd;        
        /// <summary>
        /// Page-level ad flag. ChevronDownVisible and ChevronUpVisible derive from it, while each
        /// MyLoan also carries its own ShowAd that ShowHideAd flips.
        /// </summary>
        public bool ShowAd
        {
            get { return showAd; }
            set
            {                
                showAd = value;
                OnPropertyChanged("ShowAd");
                OnPropertyChanged("ShowAd");
            }
        }

        private string loanNumber;
        public string LoanNumber
        {
            get { return loanNumber; }
            set
            {
                loanNumber = value;
                OnPropertyChanged("LoanNumber");
            }
        }

        private string loanNumbermask;
        /// <summary>
        /// The getter ignores the stored mask and computes it from LoanNumber. A number longer than
        /// four characters gives "Loan: XXXXXX" plus its last four, e.g. "0012345678" becomes
        /// "Loan: XXXXXX5678". Four or fewer characters are returned unmasked and without the
        /// prefix. LoanNumber must be non-null, or reading this throws.
        /// </summary>
        public string LoanNumberMask
        {
            get
            {
                string mask = LoanNumber;
                if (LoanNumber.Length > 4)
                {
                    mask = "Loan: XXXXXX" + LoanNumber.Substring(LoanNumber.Length - 4);
                }
                return mask;
            }
            set
            {
                loanNumbermask = value;
                OnPropertyChanged("LoanNumberMask");
            }            
        }

        private string street;
        public string Street
        {
            get { return street; }
            set
            {
                street = value;
                OnPropertyChanged("Street");
            }
        }

        private string city;
        public string City
        {
            get { return city; }
            set
            {
                city = value;
                OnPropertyChanged("City");
            }
        }

        private string state;
        public string State
        {
            get { return state; }
            set
            {
                state = value;
                OnPropertyChanged("State");
            }
        }
        private string zip;
        public string Zip
        {
            get { return zip; }
            set
            {
                zip = value;
                OnPropertyChanged("Zip");
            }
        }

        private string fullAddress;
        /// <summary>
        /// Computed from the four parts on each read, with no handling of empty parts: a missing
        /// city gives "1 Elm St, , TX, 75001". The getter does not use the value the setter stores.
        /// </summary>
        public string FullAddress
        {
            get
            {
                return Street + ", " + City + ", " + State + ", " + Zip;
            }
            set
            {                
                fullAddress = value;
                OnPropertyChanged("FullAddress");
            }
        }

        private string nextPaymentDue;
        public string NextPaymentDue
        {
            get { return nextPaymentDue; }
            set
            {
                nextPaymentDue = value;
                OnPropertyChanged("NextPaymentDue");
            }
        }

        private int stkLoanDetailsHeight;
        public int StkLoanDetailsHeight
        {
            get { return stkLoanDetailsHeight; }
            set
            {
                stkLoanDetailsHeight = value;
                OnPropertyChanged("StkLoanDetailsHeight");
            }
        }
        
        #region QuickPay
        int quickPay;
        public int QuickPay
        {
            get
            {
                return quickPay;
            }

            set
            {
                quickPay = value;
                OnPropertyChanged("QuickPay");
            }
        }
        Color quickPayColor;

        public Color QuickPayColor
        {
            get
            {
                return quickPayColor;
            }

            set
            {
                quickPayColor = value;
                OnPropertyChanged("QuickPayColor");
            }
        }
        string _quickPayText;

        public string QuickPayText
        {
            get
            {
                return _quickPayText;
            }

            set
            {
                _quickPayText = value;
                OnPropertyChanged("QuickPayText");
            }
        }

        string _selectedItem;
        public string SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
            }
        }
        #endregion

        bool chevronDownVisible;
        /// <summary>
        /// Both chevron flags derive from ShowAd on read, down when it is false and up when it is
        /// true. Their setters store fields the getters don't use.
        /// </summary>
        public bool ChevronDownVisible
        {
            get { return !ShowAd; }
            set
            { chevronDownVisible = value; }
        }

        bool chevronUpVisible;
        public bool ChevronUpVisible
        {
            get { return ShowAd; }
            set
            { chevronUpVisible = value; }
        }

        public INavigation Navigation { get; set; }

        ICommand termsandConditionsTapCommand;
        public ICommand TermsandConditionsTapCommand
        {
            get { return termsandConditionsTapCommand; }
        }

        ICommand headerTapCommand;
        public ICommand HeaderTapCommand
        {
            get { return headerTapCommand; }
        }
        public ICommand MakeAPaymentTapCommand { get; private set; }

        public ICommand QuickPayTapCommand { get; private set; }

        public ICommand ShowHideAdTapCommand { get; private set; }
        /// <summary>
        /// Builds a new Command on every read, so each binding gets its own instance.
        /// </summary>
        public ICommand SaveClickCommand
        {
            get { return new Command<object>(OnSaveClickCommandClick); }
        }
        /// <summary>
        /// The parameter is cast, not converted, so a non-string argument throws
        /// InvalidCastException, while null casts to null.
        /// </summary>
        public void OnSaveClickCommandClick(object buttonParam)
        {
            string param = (string)buttonParam;
        }

        ICommand interestTapCommand;
        public ICommand InterestedTapCommand
        {
            get { return interestTapCommand; }
        }
        ICommand notInterestedTapCommand;
        public ICommand NotInterestedTapCommand
        {
            get { return notInterestedTapCommand; }
        }

        string token = string.Empty;
        LocalDataManager localDataManager = new LocalDataManager();
        public MyLoansViewModel(IMyLoansServices services)
        {
            MakeAPaymentTapCommand = new Command<string>(
                async (string loannumber) =>
                {
                    await MakePayment(loannumber);
                });

            QuickPayTapCommand = new Command<string>(
                async (string loannumber) =>
                {
                    await QuickPayment(loannumber);
                });

            ShowHideAdTapCommand = new Command<string>(
                (string loannumber) =>
                {
                    ShowHideAd(loannumber);
                });

            interestTapCommand = new Command(Interested);
            notInterestedTapCommand = new Command(NotInterested);
            termsandConditionsTapCommand = new Command(async () => await TermsandConditions());
            headerTapCommand = new Command(HeaderTapped);

            _services = services;

            // Blocks the constructing thread until UserUtil returns the loan number. Task.Run
            // keeps the awaited work off that thread, and a failure surfaces here as an
            // AggregateException from Wait.
            Task.Run(async () => LoanNumber = await UserUtil.GetLoanNumber()).Wait();

            myLoansData = new ObservableCollection<MyLoan>();
            myLoansDataWorking = new List<MyLoan>();
            // GetMyLoans is called once per collection, so the working list and the bound
            // collection are filled from separate results.
            _services.GetMyLoans(LoanNumber).ForEach(data => myLoansDataWorking.Add(data));
            _services.GetMyLoans(LoanNumber).ForEach(data => myLoansData.Add(data));
        }

        /// <summary>
        /// Closes the menu pane before pushing the payment page without animation.
        /// </summary>
        public async Task MakePayment(string LoanNumber)
        {
            App.basePage.IsPresented = false;
            await App.Navigation.PushAsync(new PayOneTimePage(), false);
        }

        /// <summary>
        /// Looks the loan up in MyLoansData by number, and only an exact match whose QuickPay is
        /// true opens the quick pay popup. A missing loan or a QuickPay that isn't true opens the
        /// help popup instead.
        /// </summary>
        public async Task QuickPayment(string LoanNumber)
        {
            if (myLoansData.FirstOrDefault(loan => loan.LoanNumber == LoanNumber)?.QuickPay == true)
            {
                PopUpQuickPay2 popUp = new PopUpQuickPay2(null);
                await App.Navigation.PushPopupAsync(popUp);
            }
            else
            {
                PopUpQuickPayHelp popUp = new PopUpQuickPayHelp(true);
                await App.Navigation.PushPopupAsync(popUp);
            }
        }
        public void HeaderTapped()
        {
            Application.Current.MainPage.DisplayAlert("MSG", "Tapped", "Dismiss");
        }

        /// <summary>
        /// Hides the ad and sends AnimateStkCampaign with "LoansPage" as the sender. Interested
        /// below hides the ad without sending anything.
        /// </summary>
        public void NotInterested()
        {
            ShowAd = false;
            MessagingCenter.Send<string>("LoansPage", "AnimateStkCampaign");
        }

        /// <summary>
        /// Builds a fresh MyLoan for every working item, flipping ShowAd only on the item whose
        /// number matches and recomputing each copy's details height from its flag. Replacing the
        /// whole collection through MyLoansData raises PropertyChanged, so the bound list redraws.
        /// Items are copied field by field, so any MyLoan field not listed below keeps its default
        /// in the copy. With no matching number, every item keeps its flag.
        /// </summary>
        public void ShowHideAd(string LoanNumber)
        {
            myLoansData = new ObservableCollection<MyLoan>();
            // This local list shadows the field. The loop reads the old field list while filling
            // the new one, and the field is swapped only after the loop.
            List<MyLoan> myLoansDataWorking = new List<MyLoan>();
            foreach (var item in this.myLoansDataWorking)
            {
    
                MyLoan tempLoan = new MyLoan();
                if (item.LoanNumber == LoanNumber)
                {
                    tempLoan.ShowAd = !item.ShowAd;
                }
                else
                {
                    tempLoan.ShowAd = item.ShowAd;
                }
                tempLoan.LoanNumber = item.LoanNumber;
                tempLoan.FullAddress = item.FullAddress;
                tempLoan.NextPaymentDue = item.NextPaymentDue;
                tempLoan.QuickPay = item.QuickPay;
                tempLoan.AdvertisementHeader = item.AdvertisementHeader;
                tempLoan.AdvertisementText = item.AdvertisementText;
                tempLoan.StkLoanDetailsHeight = GetStkLoanDetailsHeight(tempLoan.ShowAd);
                tempLoan.LoanNumberMask = item.LoanNumberMask;
                tempLoan.QuickPayText = item.QuickPayText;
                tempLoan.QuickPayColor = item.QuickPayColor;
                myLoansDataWorking.Add(tempLoan);
            }
            this.myLoansDataWorking = myLoansDataWorking;

            ObservableCollection<MyLoan> loans = new ObservableCollection<MyLoan>(myLoansDataWorking);
            this.MyLoansData = loans;

            // Sends the toggled loan number as an argument, so only subscribers registered with
            // the string, string form receive it. NotInterested sends the same message name
            // without an argument.
            MessagingCenter.Send<string, string>("MyLoans", "AnimateStkCampaign", LoanNumber);
        }
        
        /// <summary>
        /// Returns the row height for a loan: 750 with the ad shown and 330 without on iOS, and 10
        /// more on other platforms, 760 and 340.
        /// </summary>
        private int GetStkLoanDetailsHeight(bool ShowAd)
        {
            int retVal = 0;
            if (ShowAd)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    retVal = 750;
                }
                else
                {
                    retVal = 760;
                }
            }
            else
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    retVal = 330;
                }
                else
                {
                    retVal = 340;
                }
            }

            return retVal;
        }

        private void OnItemAppearing(object Sender, ItemVisibilityEventArgs e)
        {
            // The cast requires the item to be a boxed int; any other item type throws.
            int i = (int)e.Item;
            System.Diagnostics.Debug.WriteLine(i);
        }

        public async Task TermsandConditions()
        {
            App.basePage.IsPresented = false;
            await App.Navigation.PushAsync(new TermsandConditionsPage(), false);
        }
        public void Interested()
        {
            ShowAd = false;
        }


    }
}
