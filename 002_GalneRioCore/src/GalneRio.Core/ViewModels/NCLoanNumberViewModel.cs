/*
 * Backs a page whose one action is a tap command that does not navigate itself. Instead it
 * broadcasts a "LogOffClicked" message through MessagingCenter, and subscribers to that message
 * carry out the log-off.
 */
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class NCLoanNumberViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public INavigation Navigation { get; set; }

        private ICommand tapReturnHome;
        public ICommand TapReturnHome { get { return tapReturnHome; } }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string token = string.Empty;

        public NCLoanNumberViewModel(INavigation navigation)
        {
            Navigation = navigation;

            // The command has no CanExecute, so a bound button stays enabled.
            tapReturnHome = new Command(() => {
                ReturnHome();
            });
        }

        public void ReturnHome()
        {
            // Send<string> makes the string the sender, so only subscribers registered for sender
            // type string and "LogOffClicked" receive this; with none subscribed, the tap does
            // nothing.
            MessagingCenter.Send<string>("SlidingMenuPage", "LogOffClicked");
        }
    }
}
