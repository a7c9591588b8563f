/*
 * Sets up the loan edit page. It hides the navigation bar and focuses the attention entry when a
 * focus message arrives. Tapping the states control opens the state picker only while the bound
 * LoanViewModel has SaveEnabled true.
 */
using System;
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanEditPage : ContentPage
    {

        public LoanEditPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            (Application.Current.MainPage as BasePage).IsGestureEnabled = true;

            //Set Focus To Attention Entry
            MessagingCenter.Unsubscribe<string>("MyLoans", "SetFocus");
            // Unsubscribing first stops each new page instance from adding a duplicate handler for
            // the same message.
            MessagingCenter.Subscribe<string>("MyLoans", "SetFocus", (sender) =>
            {
                txtAttention.Focus();
            });

            //Gestures
            var statesTap = new TapGestureRecognizer();
            statesTap.Tapped += (s, e) =>
            {
                ShowStateListDropDown();
            };
            PkrStates.GestureRecognizers.Add(statesTap);
        }

        public void ShowStateListDropDown()
        {
            //Display state picker when tap is clicked
            if ((BindingContext as LoanViewModel).SaveEnabled == true)
            {
                // Focusing the picker opens its selection list. When saving is disabled, the tap
                // does nothing.
                pkrState.Focus();
            }
        }
    }
}
