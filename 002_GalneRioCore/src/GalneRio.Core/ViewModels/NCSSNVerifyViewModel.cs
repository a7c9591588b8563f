/*
 * Backs an SSN verification page whose continue command pushes the loan-number page onto the
 * app-wide App.Navigation stack. The INavigation passed to the constructor is stored but not used
 * for that push.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GalneRio.Core.Views;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class NCSSNVerifyViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public INavigation Navigation { get; set; }

        private ICommand tapContinue;
        public ICommand TapContinue { get { return tapContinue; } }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string token = string.Empty;

        public NCSSNVerifyViewModel(INavigation navigation)
        {
            Navigation = navigation;

            // An async lambda passed to Command runs as fire-and-forget, so an exception from
            // Continue is not returned to whatever executed the command.
            tapContinue = new Command(async () =>
            {
                await Continue();
            });
        }

        public async Task Continue()
        {
            // Passing false pushes the page without the transition animation.
            await App.Navigation.PushAsync(new NCLoanNumberPage(), false);
        }
    }
}
