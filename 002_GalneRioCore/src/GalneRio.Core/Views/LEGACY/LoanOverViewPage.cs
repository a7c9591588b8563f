/*
 * Builds a loan overview page that hides its navigation bar, binds a LoanOverViewViewModel to the
 * page's Navigation and plays an entry animation on two named layouts. On Android, the hardware
 * back button calls a platform CloseApp service.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.ViewModels;
using Xamarin.Essentials;
using GalneRio.Core.DS;
using GalneRio.Core.Controls;
using GalneRio.Core.Utils;

namespace GalneRio.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("Views\\LEGACY\\LoanOverviewPage.xaml")]
	public partial class LoanOverViewPage : ContentPage
	{
		string _loanNumber;
		public LoanOverViewPage(string LoanNumber)
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);

			(Application.Current.MainPage as BasePage).IsGestureEnabled = true;

			BindingContext = new LoanOverViewViewModel(Navigation);
			// StartAnimation is async void, so the constructor returns before the animation ends.
			StartAnimation();
		}

		async void StartAnimation()
		{
			await stkLoanDetails.ScaleTo(2.0);
			stkAd.BackgroundType = GradientType.Yellow;
			HSLColor h = new HSLColor();

			stkAd.HorizontalOptions = LayoutOptions.StartAndExpand;


			// All four run together: the 250 ms scale and slide finish while both 750 ms rotations
			// continue.
			await Task.WhenAll(
				   stkLoanDetails.ScaleTo(1, 250, Easing.CubicIn),
				   stkLoanDetails.RotateTo(360, 750),
				     stkAd.TranslateTo(100, 100, 250, Easing.CubicIn),
				   stkAd.RotateTo(360, 750)
			   );
			// Only Y is reset, so stkAd stays shifted 100 units right.
			stkAd.TranslationY = 0;
		}
	
		protected override bool OnBackButtonPressed()
		{
			// FOR ANDROID - disable back button functionality
			switch (Device.RuntimePlatform)
			{
				case Device.Android:
					// The Android implementation of IAndroidMethods is resolved at runtime through
					// DependencyService.
					var androidInterface = DependencyService.Get<IAndroidMethods>();
					androidInterface.CloseApp();
					break;
				default:
					break;
			}
			return base.OnBackButtonPressed();
		}
	}
}
