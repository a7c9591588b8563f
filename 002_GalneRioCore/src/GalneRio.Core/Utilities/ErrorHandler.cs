/*
 * Formats exceptions and ErrorObject values into log banners and shows alerts on the Xamarin.Forms
 * main page from any thread. Each DisplayAlert variant posts to the main thread with
 * Device.BeginInvokeOnMainThread and hands back a TaskCompletionSource task that completes once
 * the user dismisses the dialog. GenericError chains WriteToFile and DisplayAlert without
 * awaiting, so it returns before the alert closes.
 */
using System;
using System.Threading.Tasks;
using GalneRio.Core.Configuration;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Models;
using GalneRio.Core.Utilities;
using Xamarin.Forms;

namespace GalneRio.Utilities
{
    public abstract class ErrorHandler
    {
        public static void Log(Exception ex)
        {
            // Each banner line goes through Log(string) separately and in this fixed order, so all
            // log output funnels through that one method.
            Log("Begin Logging Exception");
            Log("=======================");
            Log("Exception Type: " + ex.GetType().Name);
            Log("Exception Message: " + ex.Message);
            Log("=======================");
        }

        public static void Log(ErrorObject errorObject)
        {
            Log("Begin Logging Error");
            Log("=======================");
            Log("Title: " + errorObject.Title);
            Log("Description: " + errorObject.Description);
            Log("=======================");
        }

        public static void Log(string logString)
        {
        }

        public static Task<bool> DisplayAlert(ErrorObject errorObject)
        {
            // The task completes only after the awaited dialog closes, so awaiting DisplayAlert
            // waits for the user; its value is always true.
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(errorObject.Title, errorObject.Description,
                    errorObject.Confirmation);
                tcs.SetResult(true);
            });

            return tcs.Task;
        }

        public static Task<bool> DisplayAlertConfirmation(ErrorObject errorObject)
        {
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(() =>
            {
                // sender.Result is true when the Confirmation button is pressed and false for
                // Cancel, and that value completes the task.
                Application.Current.MainPage.DisplayAlert(errorObject.Title, errorObject.Description,
                        errorObject.Confirmation, errorObject.Cancel)
                    .ContinueWith(sender => { tcs.SetResult(sender.Result); });
            });


            return tcs.Task;
        }

        //Some overloads of DisplayAlert
        public static Task<bool> DisplayAlert()
        {
            var tcs = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage.DisplayAlert("Error", "There was an error in the application.",
                    "Dismiss")
                    .ContinueWith(sender => { tcs.SetResult(true); });
            });

            return tcs.Task;
        }

        public static void WriteToFile(ErrorObject errorObject)
        {
            var errMsg = DateTime.Now + " " + errorObject.Title + " " + errorObject.Description;
        }

        public static void GenericError(ErrorObject errorObject)
        {
            WriteToFile(errorObject);
            DisplayAlert(errorObject);
        }

        public static void GenericError(Exception ex)
        {
            // Cancel is set, but DisplayAlert(ErrorObject) shows only the Confirmation button, so
            // the alert has a single OK.
            var errorObject = new ErrorObject("Error", ex.Message, "OK", "Cancel");

            GenericError(errorObject);
        }
    }
}
