/*
 * Pulses stkAd forever, fading it to 0.8 opacity and back to full, each over four seconds, with
 * two-second pauses between.
 */
using GalneRio.Core.ViewModels;
using Rg.Plugins.Popup.Contracts;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GalneRio.Core.Views
{
    public partial class LoanOverViewPage : ContentPage
    {
        /// <summary>
        /// Nothing in this loop can stop it once it starts.
        /// </summary>
        async void AnimateAd()
        {
            while (true)
            {
                await Task.Delay(2000);
                await stkAd.FadeTo(.8, 4000);
                await Task.Delay(2000);
                await stkAd.FadeTo(1, 4000);
            }
        }

    }

}
