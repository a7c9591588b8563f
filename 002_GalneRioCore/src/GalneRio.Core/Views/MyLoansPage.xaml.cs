/*
 * Code-behind for a Xamarin.Forms page that hides its navigation bar and turns on gestures for the
 * app's main page. It forwards two kinds of taps to commands. A chevron button click hands its
 * CommandParameter to the binding context's QuickPayTapCommand. A list selection hands the
 * selected item to the bindable ItemSelectedCommand, but only if a command is bound and allows
 * execution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalneRio.LocalData;
using GalneRio.DAL.LOCAL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;


namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyLoansPage : ContentPage
    {
        public const string ItemSelectedCommandPropertyName = "ItemSelectedCommand";

        List<LoanDataLD> loans = new List<LoanDataLD>();
        LocalDataManager localDataManager = new LocalDataManager();
        public MyLoansPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            (Application.Current.MainPage as BasePage).IsGestureEnabled = true;           

        }

        public  void ChevronClicked(object sender, EventArgs e)
        {
            Button item = (Button)sender;
            var currentLoan= loans.Where(itm => itm.LoanNumber == item.CommandParameter.ToString()).FirstOrDefault();
            var vm = this.BindingContext as ViewModels.MyLoansViewModel;
            if (vm.QuickPayTapCommand.CanExecute(null))
            {
                // The command receives the button's raw CommandParameter rather than the matched
                // loan object.
                vm.QuickPayTapCommand.Execute(item.CommandParameter);

            }
        }

        private void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing a selection raises this event with a null item, so the command is never
            // invoked with null.
            if (e.SelectedItem == null)
                return;            

            var cmd = ItemSelectedCommand;
            if (cmd == null || !cmd.CanExecute(e.SelectedItem))
                return;

            cmd.Execute(e.SelectedItem);

        }

        /// <summary>
        /// Two-way bindable property that defaults to null, so with no binding, list selections do
        /// nothing.
        /// </summary>
        public static BindableProperty ItemSelectedCommandProperty =
           BindableProperty.Create(nameof(ItemSelectedCommand), typeof(ICommand), typeof(MyLoansPage), null, BindingMode.TwoWay, propertyChanged: null);

        public ICommand ItemSelectedCommand
        {
            get { return (ICommand)GetValue(ItemSelectedCommandProperty); }
            set { SetValue(ItemSelectedCommandProperty, value); }
        }

    }
}
