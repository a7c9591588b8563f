/*
 * Runs a one-time payment page whose logic lives in the PayOneTimeViewModel bound as
 * BindingContext. Blurring an amount field or the date picker makes the view model recalculate.
 * MessagingCenter messages addressed to "PayOneTimePage" can focus the date picker, rebuild the
 * donation slider or select a wallet. After construction, initial payment info loads on the main
 * thread before the wallet tap and the slider are wired up.
 */
using GalneRio.Core.Controls;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalneRio.Core.Domains;

namespace GalneRio.Core.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayOneTimePage : ContentPage {
        private List<string> SliderVals;
        private List<string> Items1 = new List<string>();
        private List<string> Items2 = new List<string>();
        private bool IsItem1 = true;

        public PayOneTimePage() {
            InitializeComponent();
            InitializePage();
        }

        private async Task InitializePage()
        {
            txtAdditionalPrincipal.Unfocused += CalcField_Unfocused;
            txtAdditionalEscrow.Unfocused += CalcField_Unfocused;
            txtPaymentAmount.Unfocused += CalcField_Unfocused;
            dtPicker.Unfocused += CalcField_Unfocused;
            (Application.Current.MainPage as BasePage).IsGestureEnabled = false;
            NavigationPage.SetHasNavigationBar(this, false);
            // Unsubscribing first keeps a newly built page from adding a second handler for the
            // same message.
            MessagingCenter.Unsubscribe<string>("PayOneTimePage", "SetFocus");
            MessagingCenter.Subscribe<string>("PayOneTimePage", "SetFocus", sender => {
                dtPicker.Focus();
            });
            MessagingCenter.Unsubscribe<string, List<string>>("PayOneTimePage", "BuildSlider");
            // The lambda's SliderVals parameter hides the field of that name, so the message
            // payload goes straight to BuildSlider.
            MessagingCenter.Subscribe<string, List<string>>("PayOneTimePage", "BuildSlider", (sender, SliderVals) => {
                BuildSlider(SliderVals);
            });

            MessagingCenter.Unsubscribe<string, string>("PayOneTimePage", "SetPkrWallet");
            MessagingCenter.Subscribe<string, string>("PayOneTimePage", "SetPkrWallet", (sender, val) => {
                PkrWallets.SelectedItem = val;
            });

            // InitialDataLoaded stays false until the load finishes and the slider is built,
            // marking the view model as still initializing.
            Device.BeginInvokeOnMainThread(async () => {
                PayOneTimeViewModel vm = this.BindingContext as PayOneTimeViewModel;
                vm.InitialDataLoaded = false;
                await LoadInitialPaymentInfo();
                var tap = new TapGestureRecognizer();
                // Tapping the wallet area focuses the picker so its selection list opens.
                tap.Tapped += (s, e) => { ShowWallets(); };
                stkWallet.GestureRecognizers.Add(tap);

                if (vm.DonationAmounts != null) {
                    BuildSlider(vm.DonationAmounts);
                }

                vm.InitialDataLoaded = true;

            });

        }
        private async Task LoadInitialPaymentInfo() {
            await (this.BindingContext as PayOneTimeViewModel).LoadInitialPaymentInfo();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so shared UIHelper state again reports MakeAPayment as the
            // current page.
            UIHelper.UpdateBackgroundColor();
            UIHelper.NavigatePage = UIHelper.PageType.MakeAPayment;
            UIHelper.UpdateOpacity();
            UIHelper.CurrentPage = UIHelper.PageType.MakeAPayment;
        }
        async Task updateColors()
        {
            UIHelper.UpdateBackgroundColor();
            UIHelper.NavigatePage = UIHelper.PageType.MakeAPayment;
            UIHelper.UpdateOpacity();
            UIHelper.CurrentPage = UIHelper.PageType.MakeAPayment;
        }

        /// <summary>
        /// The picker's selected index becomes the view model's wallet index.
        /// </summary>
        void OnPkrWalletsDroidSelected(object sender, ItemSelectedEventArgs e) {
            (this.BindingContext as PayOneTimeViewModel).WalletIndex = e.SelectedIndex;
        }

        /// <summary>
        /// Shared by all four fields wired in InitializePage, so leaving any of them reruns the
        /// calculation.
        /// </summary>
        void CalcField_Unfocused(object sender, EventArgs e) {
            (this.BindingContext as PayOneTimeViewModel).ReCalc();
        }

        void BuildSlider(List<string> SliderVals) {
            slider.Values = SliderVals;
            // Needs at least one value; the first becomes the initial selection before the slider
            // builds.
            slider.Value = SliderVals[0];
            slider.BuildSlider();
        }

        async Task ValidateRouting(object sender, EventArgs e) {
            await (this.BindingContext as PayOneTimeViewModel).ValidateRoutingNumber();
        }

        void ShowWallets() {
            PkrWallets.Focus();
        }
    }
}
