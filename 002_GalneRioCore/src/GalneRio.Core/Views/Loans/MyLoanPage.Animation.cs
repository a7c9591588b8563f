/*
 * Fades the campaign details panel in or out over 1200 ms, choosing the direction from its current
 * visibility. FadeControl runs the toggle on the main thread and logs any exception that call
 * throws.
 */
using System;
using System.Diagnostics;
using GalneRio.Core.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.Core.Enumerator;

namespace GalneRio.Core.Views
{
    public partial class MyLoanPage : ContentPage
    {
        private async void ToggleCampaignDetails()
        {
            if (!CampaignDetails.IsVisible)
            {
                // The panel is made visible before the fade-in so the opacity change can be seen.
                CampaignDetails.IsVisible = true;
                await CampaignDetails.FadeTo(1, 1200);
            }
            else
            {
                await CampaignDetails.FadeTo(0, 1200, Easing.Linear);
                // The panel is hidden only after the fade-out completes, so the fade stays
                // visible.
                CampaignDetails.IsVisible = false;
            }
        }

        private async void FadeControl()
        {
            try
            {
                Device.BeginInvokeOnMainThread(ToggleCampaignDetails);
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("Exception FadeControl()", LogLevel.Critical, string.Format("Message: {0} ;InnerException: {1}; StackTrace: {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }
        }
    }
}
