/*
 * Holds the prior servicer picked from a fixed list on a loan lookup screen, and on Continue opens
 * the SSN verification page. PriorServicer raises PropertyChanged on each set; Continue navigates
 * through App.Navigation rather than the navigation given to the constructor and passes no
 * selection along.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using Newtonsoft.Json;
using PCLCrypto;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class NCFindMyLoanViewModel : INotifyPropertyChanged
    {
        #region Declaration
        private string token = string.Empty;
       private string priorServicer;
        private ICommand tapContinue;
        #endregion

        #region Property
        public event PropertyChangedEventHandler PropertyChanged;
        public string PriorServicer
        {
            get
            {
                return priorServicer;
            }
            set
            {
                priorServicer = value;
                OnPropertyChanged(nameof(PriorServicer));
            }
        }
        /// <summary>
        /// Copies Models.PriorServicers.priorservicers into a new list on every read.
        /// </summary>
        public IList<string> PriorServicers => Models.PriorServicers.priorservicers.ToList<string>();
        public INavigation Navigation { get; set; }

        public ICommand TapContinue => tapContinue;
        #endregion
        #region Constructor

        public NCFindMyLoanViewModel(INavigation navigation)
        {
            Navigation = navigation;
            tapContinue = new Command(async () => await Continue());
        }


        #endregion

        #region Private methods
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public async Task Continue()
        {
            // Pushes a new NCSSNVerifyPage with animation off, the false argument.
            await App.Navigation.PushAsync(new Views.NCSSNVerifyPage(), false);
        }

        #endregion
    }
}
