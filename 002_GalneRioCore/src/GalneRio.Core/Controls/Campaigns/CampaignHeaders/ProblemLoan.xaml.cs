/*
 * Campaign header view built from compiled XAML whose click handler dials a fixed number through
 * the Plugin.Messaging phone dialer, or reports an error if the device cannot dial.
 */
using System;
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Utilities;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProblemLoan : ContentView
	{
		public ProblemLoan ()
		{
			InitializeComponent ();
		}

		public void Call_Clicked(object sender, EventArgs e) {
            var phoneCallTask = CrossMessaging.Current.PhoneDialer;
            // Checking the dialer's capability first sends devices that cannot call to the error
            // path instead of attempting the call.
            if (phoneCallTask.CanMakePhoneCall){
                phoneCallTask.MakePhoneCall("5550100199");
            } else {
                ErrorHandler.GenericError(new ErrorObject("Contact Fenlador", TALDARENStringResource.PhoneError));
            }
        }
	}
}
