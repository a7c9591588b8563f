/*
 * Shows a help screen with the app's version, build and environment, and lets the user go back,
 * dial support, or open two web pages in an embedded browser. The constructor fills the labels
 * once, from configuration and the platform version service. OnAppearing updates the shared UI
 * helper state on every display. Button handlers resolve platform services only when clicked and
 * do nothing if a service or calling is unavailable.
 */
using System;
using GalneRio.Core.Configuration;
using GalneRio.Core.Controls;
using GalneRio.Core.Interfaces;
using GalneRio.Core.ViewModels;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    /// <summary>
    /// Page displaying help and contact information.
    /// </summary> 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        /// <summary>
        /// Reassigned by each link handler just before use, so it carries nothing between clicks.
        /// </summary>
        INativeBrowserService service;

        public HelpPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            string environment = ConfigurationManager.GetConfigurationSettings("environment");

            lblVersionNumber.Text = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
            lblBuildNumber.Text = DependencyService.Get<IAppVersionAndBuild>().GetBuildNumber();
        
            lblEnvironment.Text = environment;
            // Hidden only when the setting is exactly "Production"; any other value, null
            // included, shows the environment panel.
            stkEnvironment.IsVisible = environment != "Production";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Marks Help as the navigation target before refreshing the background and opacity,
            // then records it as the current page.
            Utilities.UIHelper.NavigatePage = Utilities.UIHelper.PageType.Help;
            Utilities.UIHelper.UpdateBackgroundColor();
            Utilities.UIHelper.UpdateOpacity();
            Utilities.UIHelper.CurrentPage = Utilities.UIHelper.PageType.Help;
        }

        public void Back_Clicked(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns before the pop finishes.
            Navigation.PopAsync();
        }

        public void Call_Clicked(object sender, EventArgs e)
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            {
                // On devices that cannot place calls, the tap is ignored without any message.
                if (phoneDialer.CanMakePhoneCall)
                {
                    phoneDialer.MakePhoneCall("8005550100");
                }
            }
        }

        public void TALDARENUrl_Clicked(object sender, EventArgs e)
        {
            // Launch Embedded Browser
            service = DependencyService.Get<INativeBrowserService>();
            // Returns silently when no platform implementation is registered.
            if (service == null)
            {
                return;
            }
            service.LaunchNativeEmbeddedBrowser("https://www.lender.example/");
        }

        public void TALDARENServicingFeesUrl_Clicked(object sender, EventArgs e)
        {
            // Launch Embedded Browser
            service = DependencyService.Get<INativeBrowserService>();
            // Same silent return as the other link handler; only the opened address differs.
            if (service == null)
            {
                return;
            }
            service.LaunchNativeEmbeddedBrowser("https://www.lender.example/schedule-of-fees/");

        }
    }
}
