/*
 * Backs a selection page with four tap commands. Terms-and-conditions and FAQ open an endpoint URL
 * in a native embedded browser through a platform service. Register-loan and find-loan close the
 * presented menu and push their pages onto App.Navigation without animation. The URLs come from
 * the "Services" section of APIConfig.json.
 */
using GalneRio.Core.Configuration;
using GalneRio.Core.Interfaces;
using GalneRio.Core.Models;
using GalneRio.Core.Views;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class NCSelectionViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public INavigation Navigation { get; set; }

        /// <summary>
        /// Null until the first browser tap, then re-fetched from DependencyService on every terms
        /// or FAQ tap.
        /// </summary>
        private INativeBrowserService service = null;
        private ICommand tapTermsandConditions;
        public ICommand TapTermsandConditions { get { return tapTermsandConditions; } }

        /// <summary>
        /// This is expression-bodied, so each access calls GetConfigurationSettings again rather
        /// than holding a value read once.
        /// </summary>
        public static APIConfig apiconfig => ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services");
        private ICommand tapRegisterLoan;
        public ICommand TapRegisterLoan { get { return tapRegisterLoan; } }

        private ICommand tapFindLoanNumber;
        public ICommand TapFindLoanNumber { get { return tapFindLoanNumber; } }

        private ICommand tapfaq;
        public ICommand TapFAQ { get { return tapfaq; } }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string token = string.Empty;

        public NCSelectionViewModel(INavigation navigation)
        {
            Navigation = navigation;

            // This command is synchronous because launching the browser is a plain call; the other
            // three await a Task.
            tapTermsandConditions = new Command(() =>
            {
                TermsandConditions();
            });

            tapRegisterLoan = new Command(async () =>
            {
                await RegisterLoan();
            });

            tapFindLoanNumber = new Command(async () =>
            {
                await FindLoanNumber();
            });

            tapfaq = new Command(async () =>
            {
                await FAQ();

            });

        }

        private void TermsandConditions()
        {
            service = DependencyService.Get<INativeBrowserService>();
            // If no INativeBrowserService implementation is registered for the platform, the tap
            // returns quietly and nothing opens.
            if (service == null)
            {
                return;
            }
            service.LaunchNativeEmbeddedBrowser(apiconfig.EndPoints.TermsandConditionsPage);
        }

        public async Task RegisterLoan()
        {
            // Setting IsPresented to false first hides the presented menu, so the pushed page is
            // not left behind it.
            App.basePage.IsPresented = false;
            await App.Navigation.PushAsync(new NCConfirmIdentityPage(), false);
        }

        public async Task FindLoanNumber()
        {
            App.basePage.IsPresented = false;
            await App.Navigation.PushAsync(new NCFindMyLoanPage(), false);
        }

        public async Task FAQ()
        {
            // This repeats the lookup-and-null-check used for terms and conditions and differs
            // only in which endpoint is opened.
            service = DependencyService.Get<INativeBrowserService>();
            if (service == null)
            {
                return;
            }
            service.LaunchNativeEmbeddedBrowser(apiconfig.EndPoints.FAQPage);
        }
    }
}
