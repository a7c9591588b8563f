// Android's part: starts the app's main activity as Android does, runs the main thread until it is idle and
// prints the page that shows, e.g. "BasePage > NavigationPage > LoginPage".
using System;
using System.Collections.Generic;
using Android.App;
using GalneRio.Droid;
using Xamarin.Forms;

namespace GalneRio.Host
{
    static class Program
    {
        static int Main()
        {
            var activity = new MainActivity();
            new Instrumentation().CallActivityOnCreate(activity, null);
            bool idle = Device.RunUntilIdle();

            var shown = new List<string>();
            for (var page = Xamarin.Forms.Application.Current?.MainPage; page != null;)
            {
                shown.Add(page.GetType().Name);
                page = page is MasterDetailPage menu ? menu.Detail : page is NavigationPage navigation ? navigation.CurrentPage : null;
            }
            Console.WriteLine(shown.Count == 0 ? "no page shows" : string.Join(" > ", shown));
            if (!idle)
                Console.Error.WriteLine("the main thread did not become idle");
            return shown.Count == 0 ? 1 : 0;
        }
    }
}
