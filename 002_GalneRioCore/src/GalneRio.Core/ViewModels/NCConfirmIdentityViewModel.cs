/*
 * Backs an identity-confirmation screen that holds a loan number and three SSN parts as bindable
 * strings. Each setter stores its value and then raises PropertyChanged so bound entries refresh.
 * The continue command runs Continue, which pushes the security page onto the app-wide navigation
 * stack.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class NCConfirmIdentityViewModel : INotifyPropertyChanged
    {
        private ICommand tapContinue;
        public event PropertyChangedEventHandler PropertyChanged;
        public INavigation Navigation { get; set; }
        public ICommand TapContinue => tapContinue;

        private string _loanNumber;
        private string _ssn1;
        private string _ssn2;
        private string _ssn3;

        public string LoanNumber 
        {
            get { return _loanNumber; }
            set 
            { 
                _loanNumber = value; 
                OnPropertyChanged(nameof(LoanNumber)); 
            }
        }

        public string SSN1
        {
            get { return _ssn1; }
            set
            {
                _ssn1 = value;
                OnPropertyChanged(nameof(SSN1));
            }
        }

        public string SSN2
        {
            get { return _ssn2; }
            set
            {
                _ssn2 = value;
                OnPropertyChanged(nameof(SSN2));
            }
        }


        public string SSN3
        {
            get { return _ssn3; }
            set
            {
                _ssn3 = value;
                OnPropertyChanged(nameof(SSN3));
            }
        }
        private string token = string.Empty;


        public NCConfirmIdentityViewModel(INavigation navigation)
        {
            Navigation = navigation;
            // The lambda awaits Continue inside the command handler, because Command itself does
            // not track when the push finishes.
            tapContinue = new Command(async () => await Continue());
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because with none attached the event is null and
            // invoking it would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public async Task Continue()
        {
            // Pushes onto App.Navigation instead of the injected Navigation, and false turns off
            // the push animation.
            await App.Navigation.PushAsync(new Views.NCEnsureSecurityPage(), false);
        }
    }
    
}
