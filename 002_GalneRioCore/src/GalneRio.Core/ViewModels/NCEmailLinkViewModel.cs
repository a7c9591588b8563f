/*
 * Backs a page whose only action is going home. Its command calls ReturnHome, which broadcasts a
 * log-off message through MessagingCenter and does not navigate itself, so the page that receives
 * the message decides what happens next.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class NCEmailLinkViewModel : INotifyPropertyChanged
    {
        #region Declaration
        private string token = string.Empty;
        
        private ICommand tapReturnHome;
        #endregion

        #region Property
        public event PropertyChangedEventHandler PropertyChanged;
        public INavigation Navigation { get; set; }
        public ICommand TapReturnHome => tapReturnHome;
        #endregion


     
        #region Constructor

        public NCEmailLinkViewModel(INavigation navigation)
        {
            Navigation = navigation;
            // This is a plain synchronous command, since ReturnHome only sends a message.
            tapReturnHome = new Command(() => ReturnHome());           

        }

        #endregion

        #region Private methods
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// The sender is the string "SlidingMenuPage" and the message is "LogOffClicked". A
        /// receiver must subscribe with string as the sender type and this exact message name, or
        /// it never gets the call.
        /// </summary>
        public void ReturnHome()
        {
            //messaging center call to force return home then log off
            MessagingCenter.Send<string>("SlidingMenuPage", "LogOffClicked");
        }

      
        #endregion
    }
}
