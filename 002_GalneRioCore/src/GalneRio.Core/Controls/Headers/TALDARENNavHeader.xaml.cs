/*
 * A navigation header with a title, hamburger or back arrow, a help button and an optional second
 * row naming the current loan. The constructor starts a background task that looks up the loan
 * number and its local loan record, then fills the loan label on the main thread. The handlers
 * open or close the base page's flyout menu, pop the page, or open the help page.
 */
using GalneRio.Core.Utilities;
using GalneRio.Core.Views;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.LocalData;
using GalneRio.DAL.LOCAL;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TALDARENNavHeader : ContentView
    {
        private BasePage basePage;
        private LocalDataManager localDataManager = new LocalDataManager();
        private int row2Height;

        public int Row2Height 
        { 
            get
            {
                return row2Height;
            }
            // The assigned value is ignored: the height comes from ShowLoanHdr, so it is 75 when
            // the loan row is visible and 0 otherwise.
            set
            {
                if (ShowLoanHdr == false)
                {
                    row2Height = 0;
                }
                else
                {
                    row2Height = 75;
                }
            }
        }
        public string NavHeaderText { get { return NavHeaderlbl.Text; } set { NavHeaderlbl.Text = value; } }
        public bool ShowLoanHdr { get { 
                return HdrRow2.IsVisible; 
            }
            set { 
                HdrRow2.IsVisible = value;
                // The height request is set to 10 whether the row is being shown or hidden.
                HdrRow2.HeightRequest = 10;
            }
        }
        public bool ShowHamburger { get { return ctlHamburger.IsVisible; } 
            set {                
                ctlHamburger.IsVisible = value;                
                // Hiding the hamburger shows the back arrow in its place, but showing it does not
                // hide the arrow again.
                if(ShowHamburger == false)
                {
                    this.ctlArrow.IsVisible = true;
                    ctlHamburger.IsVisible = false;
                }
            }
        }
        public bool ShowHelp { get { return this.ctlHelp.IsVisible; } set { this.ctlHelp.IsVisible = value; } }

        public TALDARENNavHeader()
        {
            InitializeComponent();

            var LoanNumber = string.Empty;

            Task.Run(async () =>
            {
                LoanNumber = await UserUtil.GetLoanNumber();
                LoanDataLD loan = await localDataManager.GetLoanDataLOCAL(LoanNumber);
                Device.BeginInvokeOnMainThread(() =>
                {
                    HdrLoan.Text = "LOAN: " + LoanNumber;
                    if(loan != null)
                    {
                        // When a local record exists, the street is put in front and the loan text
                        // is wrapped in parentheses.
                        HdrLoan.Text = loan.PropertyStreet + " (" + HdrLoan.Text + ")";
                    }
                });
            });
            // The flyout state is read from this page captured at construction, but it is set on
            // the application's current main page.
            basePage = App.basePage;
        }
        public void Menu_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                (Xamarin.Forms.Application.Current.MainPage as BasePage).IsPresented = !this.basePage.IsPresented;
                if(Device.RuntimePlatform == Device.iOS)
                {
                    // This check runs after the toggle, so a newly opened menu recolors the page
                    // and a closed one restores the background and opacity.
                    if(this.basePage.IsPresented == true)
                    {
                        UIHelper.UpdatePageColorsToBehindMenu();
                    }
                    else
                    {
                        UIHelper.UpdateBackgroundColor();
                        UIHelper.UpdateOpacity();
                    }
                }
            });
        }

        public void Back_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        public void Help_Clicked(object sender, EventArgs e)
        {
            UIHelper.NavigatePage = UIHelper.PageType.Help;
            // The flyout is closed before the help page is pushed, and the push is not animated.
            App.basePage.IsPresented = false;
            App.Navigation.PushAsync(new HelpPage(), false);
        }
    }
}
