/*
 * Shows a message as a brief Android toast drawn on the application context, so no current page or
 * activity is needed.
 */
using System;
using Android.Widget;
using GalneRio.Core.Interfaces;
using GalneRio.Droid.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(Message_Android))]
namespace GalneRio.Droid.Services
{
    /// <summary>
    /// Short messages shown as Android toasts
    /// </summary>
    public class Message_Android : IMessage
    {
        public event Action<bool> Completed;

        public void LongAlert(string message)
        {
            // ToastLength.Long keeps the text up longer than ShortAlert's ToastLength.Short; the
            // call itself does not wait for it.
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }
    }
}
