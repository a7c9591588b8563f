/*
 * Sets up the Xamarin.Forms application root. The constructor runs once and, in order, resets the
 * local database, clears stored credentials and storage, and builds the page shell: a BasePage
 * with the sliding menu as Master and a login NavigationPage as Detail. It then subscribes to the
 * "LogOffClicked" message, writes shared color resources, and builds an Autofac container that
 * CommonServiceLocator exposes. The static basePage backs Navigation, Menu_Clicked, Back_Clicked
 * and logOff, so they all depend on the constructor having assigned it.
 */
using System;
using GalneRio.Core.ViewModels;
using GalneRio.Core.Resources;
using GalneRio.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalneRio.LocalData;
using System.Threading.Tasks;
using GalneRio.Core.Utilities;
using GalneRio.Core.Interfaces;
using Xamarin.Essentials;
using System.Diagnostics;
using Autofac;
using System.Reflection;
using CommonServiceLocator;
using Autofac.Extras.CommonServiceLocator;
using GalneRio.Core.Services;
using System.Resources;

namespace GalneRio
{
    public partial class App : Application
    {

        private const int defaultTimespan = 1;

        static TALDARENLocalDB database;

        public byte[] saltBytes;

        public string saltStr;

        public static double ScreenWidth;
        public static double ScreenHeight;

        public static GalneRio.Configuration.ConfigurationState configurationState { get; set; }
        /// <summary>
        /// Reads through basePage.Detail, so it always returns the navigation of the current detail
        /// page, including one that logOff swapped in; before the constructor assigns basePage it
        /// throws NullReferenceException.
        /// </summary>
        public static Xamarin.Forms.INavigation Navigation { get { return basePage.Detail.Navigation; } }
        private static ViewModelLocator _locator;

        public static ViewModelLocator Locator
        {
            get
            {

                // The ViewModelLocator is created on first access, and the same instance is
                // returned afterwards.
                return _locator ?? (_locator = new ViewModelLocator());

            }

        }

        public static BasePage basePage { get; set; }

        private static IContainer container { get; set; }

        public string NotificationCount { get; set; }

        static System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

        public App()
        {
            InitializeComponent();
            Initialize();

            database = new TALDARENLocalDB();
            database.ConditionallyDropTables();

            // The table check runs as a task, and Wait blocks the constructor until it ends, so
            // credentials are cleared before any page exists; if UserProfileLD is missing, the
            // stored user name and password are removed. A failure inside the task is rethrown by
            // Wait as an AggregateException.
            Task task = Task.Run(async () =>
            {
                bool res = await database.TableExists<UserProfileLD>("UserProfileLD");

                if (!res)
                {
                    //se agrega por defecto para que el pin no presente error
                    UserUtil.RemoveUserName();
                    UserUtil.RemovePassword();
                }
            });
            task.Wait();

            var displayInfo = DeviceDisplay.MainDisplayInfo;

            var orientation = displayInfo.Orientation; // Portrait, Landscape

            var rotation = displayInfo.Rotation;

            var width = displayInfo.Width;

            var height = displayInfo.Height;

            var density = displayInfo.Density;

            // RemoveStorageItems returns a task (logOff awaits it), but here it is not awaited, so
            // the constructor goes on while it runs.
            UserUtil.RemoveStorageItems();

            NavigationPage.SetHasNavigationBar(this, false);
            

            // App Culture 
            var culture = new System.Resources.ResourceManager(ResourceContainer.ResourceId,
                 typeof(App).GetTypeInfo().Assembly);


            // The empty argument marks the start-up login page; logOff builds its login page with
            // "LOGOFF" instead.
            var loginPage = new LoginPage("");
            var loginNavigationPage = new NavigationPage(loginPage) { BarBackgroundColor = Color.FromHex("#006699"), BarTextColor = Color.White };

            var masterPage = new SlidingMenuPage();
            

            basePage = new BasePage();
            basePage.Master = masterPage;
            basePage.Detail = loginNavigationPage;
            MainPage = basePage;

            // Other
            basePage.MasterBehavior = MasterBehavior.SplitOnPortrait;

            MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.FromHex("#006699"));


            MessagingCenter.Unsubscribe<String>("this", "LogOffClicked");
            // A string message named "LogOffClicked" from any sender runs logOff, which replaces
            // the current detail with a new login page.
            MessagingCenter.Subscribe<String>(this, "LogOffClicked", async sender =>
            {
                await logOff();
            });

            // These keys are stored in the application-wide resources at start-up, so every page
            // can look them up by name.
            Application.Current.Resources["TALDARENMainHeaderBackGroundColor"] = Color.FromHex("#FAFAFA");
            Application.Current.Resources["TALDARENMainHeaderOpacity"] = 1;
            Application.Current.Resources["TALDARENMenuHeaderBackGroundColor"] = Color.FromHex("#FAFAFA");
            Application.Current.Resources["TALDARENWhiteColor"] = Color.White;

            // Registrations use Autofac's default per-dependency lifetime, so each resolve creates
            // a new object. View models resolve as their own types, and services resolve only
            // through their interfaces.
            var builder = new ContainerBuilder();

            builder.RegisterType<LoanViewModel>().AsSelf();
            builder.RegisterType<QuickPayViewModel>().AsSelf();
            builder.RegisterType<QuickPayViewModel2>().AsSelf();
            builder.RegisterType<PopUpQPThankYouViewModel>().AsSelf();
            builder.RegisterType<PaymentHistoryViewModel>().AsSelf();
            builder.RegisterType<PayOneTimeViewModel>().AsSelf();
            builder.RegisterType<PayVerificationViewModel>().AsSelf();
            builder.RegisterType<PayConfirmationViewModel>().AsSelf();
            builder.RegisterType<MyAccountViewModel>().AsSelf();
            builder.RegisterType<SlidingMenuViewModel>().AsSelf();
            builder.RegisterType<LoginViewModel>().AsSelf();
            builder.RegisterType<CampaignViewModel>().AsSelf();
            builder.RegisterType<MyLoanViewModel>().AsSelf();
            builder.RegisterType<MyLoansViewModel>().AsSelf();
            builder.RegisterType<NCEnsureSecretViewModel>().AsSelf();
            builder.RegisterType<NCConfirmIdentityViewModel>().AsSelf();
            builder.RegisterType<MyAccountServices>().As<IMyAccountServices>();
            builder.RegisterType<LoanServices>().As<ILoanServices>();
            builder.RegisterType<MyLoansServices>().As<IMyLoansServices>();
            builder.RegisterType<PaymentServices>().As<IPaymentServices>();
            builder.RegisterType<SlidingMenuServices>().As<ISlidingMenuServices>();

            container = builder.Build();
            var autofacServiceLocator = new AutofacServiceLocator(container);
            // From here on, ServiceLocator.Current resolves from this container, so code that uses
            // the locator must run after the constructor.
            ServiceLocator.SetLocatorProvider(() => autofacServiceLocator);

           

        }

         /// <summary>
         /// Awaits the storage clearing, then replaces Detail with a new NavigationPage holding
         /// LoginPage("LOGOFF"), which drops the old navigation stack, and closes the menu.
         /// </summary>
         async Task logOff()
         {
            try
            {
                await UserUtil.RemoveStorageItems();

                // The message handler may not be on the UI thread, so the page swap is posted to
                // the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                    {

                        ((MainPage as BasePage).Detail) = (new NavigationPage(new LoginPage("LOGOFF")));
                        basePage.IsPresented = false;

                    });
            }
            catch (Exception)
            {

            }

        }

        public void Menu_Clicked(object sender, EventArgs e)
        {
            // Toggles the menu between open and closed.
            basePage.IsPresented = !basePage.IsPresented;

        }

        public void Back_Clicked(object sender, EventArgs e)
        {

            // Pops the top page of the current detail's stack; the returned task is not awaited.
            Navigation.PopAsync();

        }

        protected override void OnStart()
        {
        }
        protected override void OnSleep()
        {
            base.OnSleep();

        }

        protected override void OnResume()
        {

        }

        /// <summary>
        /// Builds a separate login navigation page without touching basePage or MainPage.
        /// </summary>
        public static Xamarin.Forms.Page GetMainPage()
        {
            return new NavigationPage(new LoginPage(""));
        }

        public void Initialize()
        {
        }

    }
}
