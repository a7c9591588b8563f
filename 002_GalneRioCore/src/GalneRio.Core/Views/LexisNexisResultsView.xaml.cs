/*
 * Shows a Xamarin.Forms page whose bindings come from a view model built from the search details
 * passed in.
 */
using System;
using GalneRio.Core.DS;
using GalneRio.Core.Services;
using GalneRio.Core.Services;
using GalneRio.Core.ViewModels;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using GalneRio.Core.Controls;
using Xamarin.Forms;
using Autofac;
using GalneRio.Core.Utils;
using GalneRio.Core.Models;

namespace GalneRio.Core.Views
{
    public partial class LexisNexisResultsView : ContentPage
    {
        /// <summary>
        /// DOB is nullable; every argument goes straight to the view model.
        /// </summary>
        public LexisNexisResultsView(int BureauId, string Name, string SSN, DateTime? DOB, string Address, string City, string State, string Zip,string SearchNumber)
        {
            InitializeComponent();

            // The view model also gets this page's Navigation, followed by every constructor
            // argument in the same order.
            BindingContext = new LexisNexisResultsViewModel(Navigation,BureauId, Name, SSN, DOB, Address, City, State, Zip,SearchNumber);
        }
    }
}
