/*
 * Hides the navigation bar and turns on gestures of the app's main page, then on each appearance
 * records the page as the navigation target and, on the main thread, refreshes the background
 * colour, awaits the bound view model's data load and updates opacity.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Utilities;

namespace GalneRio.Core.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanSummaryPage : ContentPage
    {
		public LoanSummaryPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
            (Application.Current.MainPage as BasePage).IsGestureEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UIHelper.NavigatePage = UIHelper.PageType.LoanSummary;
            LoanViewModel vm = BindingContext as LoanViewModel;
            Device.BeginInvokeOnMainThread(async () =>
            {
                UIHelper.UpdateBackgroundColor();
                await vm.LoadData();
                UIHelper.UpdateOpacity();
                // The page is marked current only after loading finishes, whereas the navigation
                // target was set before loading began.
                UIHelper.CurrentPage = UIHelper.PageType.LoanSummary;
            });
        }
    }
}
