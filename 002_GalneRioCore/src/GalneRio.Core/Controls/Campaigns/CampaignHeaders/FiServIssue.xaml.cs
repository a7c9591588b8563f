/*
 * Code-behind for a campaign header view whose call handler dials a fixed number through the
 * Plugin.Messaging phone dialer, or shows a generic error dialog when the device cannot call.
 */
using System;
using GalneRio.Core.Models;
using GalneRio.Utilities;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FiServIssue : ContentView
	{
		public FiServIssue()
		{
			InitializeComponent();
		}

		public void Call_Clicked(Object sender,
								 EventArgs e)
		{

			var phoneDialer = CrossMessaging.Current.PhoneDialer;
			// Checked first so that devices unable to place calls get the error dialog instead of
			// a dial attempt.
			if (phoneDialer.CanMakePhoneCall)
			{
				phoneDialer.MakePhoneCall("8005550100");
			}
			else
			{
				ErrorHandler.GenericError(new ErrorObject("Contact Fenlador", Core.Resources.TALDARENStringResource.PhoneError, "OK", "Cancel"));
			}

		}
	}
}
