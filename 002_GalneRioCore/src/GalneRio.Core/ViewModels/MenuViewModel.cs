/*
 * Keeps one loan identifier in static state; the constructor does nothing.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.LocalData;
using Newtonsoft.Json;

namespace GalneRio.Core.ViewModels
{
    public class MenuPageViewModel
    {
        /// <summary>
        /// Static, so every instance and every caller share one value, which starts at zero.
        /// </summary>
        public static int LoanID
        {
            get;
            set;
        }
        public MenuPageViewModel()
        {
        }
    }
}
