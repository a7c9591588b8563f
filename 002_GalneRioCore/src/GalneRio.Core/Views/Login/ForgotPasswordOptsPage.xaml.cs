/*
 * Code-behind for a password recovery page that hides the navigation bar, opens the two
 * security-question pickers when the stkOption1 and stkOption2 rows are tapped, and runs the focus
 * handler of txtOption1 or txtOption2 when a SetFocusA1 or SetFocusA2 message arrives.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.ViewModels;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordOptsPage : ContentPage
	{

		public ForgotPasswordOptsPage(string userName)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

            // Unsubscribing first means a later page instance replaces the handler kept under this
            // subscriber string instead of adding a second one. The null source lets a message
            // from any string sender trigger it.
            MessagingCenter.Unsubscribe<string>("ForgotUserNameOptsPage", "SetFocusA1");
            MessagingCenter.Subscribe<string>("ForgotUserNameOptsPage", "SetFocusA1", (sender) =>
            {
                FocusEventArgs evArg = new FocusEventArgs(txtOption1, true);
                txtOption1.Entry_Focused(null, evArg);

            }, null);

            MessagingCenter.Unsubscribe<string>("ForgotUserNameOptsPage", "SetFocusA2");
            MessagingCenter.Subscribe<string>("ForgotUserNameOptsPage", "SetFocusA2", (sender) =>
            {
                FocusEventArgs evArg = new FocusEventArgs(txtOption2, true);
                txtOption2.Entry_Focused(null, evArg);

            }, null);

			var tapGestureRecognizerSecQ1 = new TapGestureRecognizer();
			tapGestureRecognizerSecQ1.Tapped += (s, e) => { ShowSecretQuestion1DropDown(); };
			stkOption1.GestureRecognizers.Add(tapGestureRecognizerSecQ1);

			var tapGestureRecognizerSecQ2 = new TapGestureRecognizer();
			tapGestureRecognizerSecQ2.Tapped += (s, e) => { ShowSecretQuestion2DropDown(); };
			stkOption2.GestureRecognizers.Add(tapGestureRecognizerSecQ2);

			// The user name given to the constructor is set on the new view model.
			BindingContext = new ForgotPasswordViewModel(Navigation) { UserName = userName };
		}

		void ShowSecretQuestion1DropDown()
		{
			PkrSecurityQuestion1.Focus();
		}

		void ShowSecretQuestion2DropDown()
		{
			PkrSecurityQuestion2.Focus();
		}

	}
}
