/*
 * Shows a loan offer page that gets its content through MessagingCenter messages rather than
 * direct calls. The constructor starts the view model's load on the main thread and registers
 * handlers under the sender string "MyLoanPage". While the load runs, the two campaign layouts are
 * cleared and a loading indicator is shown. A "SetContent" message adds a header and detail view
 * chosen by the offer's template type, and "ShowProblemLoan" replaces both layouts with a single
 * problem view. "FadeControl" and "ConfirmInterested" drive the shared loading overlay and a
 * dialog.
 */
using GalneRio.Core.Controls;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Interfaces;
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using GalneRio.LocalData;
using GalneRio.Utilities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyLoanPage : ContentPage
    {
        INativeBrowserService service;

        public MyLoanPage(QuickPayDTO qpDTO)
        {
            try
            {
                InitializeComponent();
                // BindingContext is read only after InitializeComponent has run. Because the cast
                // uses `as`, a context of any other type gives null here.
                MyLoanViewModel vm = BindingContext as MyLoanViewModel;

                // The load runs inside a main-thread callback, so the constructor returns before
                // loading finishes. Exceptions raised inside this callback are not caught by the
                // surrounding try.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    UIHelper.UpdateBackgroundColor();

                    // Both layouts are emptied before the load starts. Any views present
                    // afterwards were added by message handlers during or after LoadData.
                    CampaignHeader.Children.Clear();
                    CampaignDetails.Children.Clear();
                    ActLoading.IsVisible = true;

                    await vm.LoadData(qpDTO);

                    ActLoading.IsVisible = false;

                });

                // Every subscription is keyed by the literal "MyLoanPage" as subscriber.
                // Unsubscribing first means a second construction of the page replaces the earlier
                // handler rather than adding another, and the remaining handler acts on the newest
                // page.
                MessagingCenter.Unsubscribe<string, string>("MyLoanPage", "FadeControl");
                MessagingCenter.Subscribe<string, string>("MyLoanPage", "FadeControl", (sender, msg) =>
                {
                    FadeControl(msg);
                });

                MessagingCenter.Unsubscribe<string, LoanOfferDetailLD>("MyLoanPage", "SetContent");
                // SetContent appends without clearing. Each "SetContent" message therefore adds
                // one more header and detail pair on top of what is already shown.
                MessagingCenter.Subscribe<string, LoanOfferDetailLD>("MyLoanPage", "SetContent", (sender, loanOfferDetailLD) =>
                {
                    SetContent(loanOfferDetailLD);
                });

                MessagingCenter.Unsubscribe<string>("MyLoanPage", "ShowProblemLoan");
                MessagingCenter.Subscribe<string>("MyLoanPage", "ShowProblemLoan", (sender) =>
                {
                    ShowProblemLoan();
                });

                MessagingCenter.Unsubscribe<string>("MyLoanPage", "ConfirmInterested");
                MessagingCenter.Subscribe<string>("MyLoanPage", "ConfirmInterested", (sender) =>
                {
                    // The dialog and the overlay call both run on the main thread. The overlay
                    // call passes an empty string, so ShowLoading is called with true and no
                    // message text.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ErrorHandler.GenericError(new ErrorObject("My Loans", TALDARENStringResource.IAmInterested, "OK", "Cancel"));
                        FadeControl(string.Empty);
                    });

                });
            }
            catch (Exception ex)
            {
                // Constructor failures are logged at Critical level and swallowed, so the page
                // object is still returned to the caller.
                UserUtil.WriteLog("Exception MyLoanPage()", LogLevel.Critical, string.Format("Message: {0} ;InnerException: {1}; StackTrace: {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            UIHelper.UpdateBackgroundColor();
            // NavigatePage is set at once. CurrentPage is set to the same value only later, inside
            // the main-thread callback below.
            UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;
            // This closes the presented pane of the app's base page each time this page appears.
            App.basePage.IsPresented = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                // Along with hiding the navigation bar, the callback enables gestures on the main
                // page, which it casts to BasePage.
                NavigationPage.SetHasNavigationBar(this, false);
                (Application.Current.MainPage as BasePage).IsGestureEnabled = true;
                UIHelper.UpdateOpacity();
                UIHelper.CurrentPage = UIHelper.PageType.LoanOverview;
            });
        }

        /// <summary>
        /// Because this method is async void, callers cannot await the overlay or observe its
        /// exceptions.
        /// </summary>
        async void FadeControl(string msg)
        {
            await UIHelper.ShowLoading(true, msg);
        }

        public void ShowProblemLoan()
        {
            try
            {
                // Both layouts are cleared, then the ProblemLoan view goes into the header only,
                // so the details area stays empty. The try covers only the queueing of this work.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    CampaignHeader.Children.Clear();
                    CampaignDetails.Children.Clear();

                    CampaignHeader.Children.Add(new ProblemLoan());
                });
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("Exception ShowProblemLoan()", LogLevel.Critical, string.Format("Message: {0} ;InnerException: {1}; StackTrace: {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true consumes the back press. At the root of the stack (count 1) back
                // does nothing. With a count of 2, false is returned and the default back
                // behaviour runs.
                if (Navigation.NavigationStack.Count == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Here failures are logged at Information level, and false hands the press to the
                // default handling.
                UserUtil.WriteLog("Exception MyLoanPage OnBackButtonPressed()", LogLevel.Information, string.Format("Message: {0} ;InnerException: {1}; StackTrace: {2}", ex.Message, ex.InnerException, ex.StackTrace));

                return false;
            }
        }

        public void SetContent(LoanOfferDetailLD loanOfferDetailLD)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The stored id is an int, so each case casts its enum member to int. Each
                    // known type adds its own numbered header and details pair; for example,
                    // Arm_51 adds OfferView11Header and Offer11Details.
                    switch (loanOfferDetailLD.MarketingLoanTemplateTypeId)
                    {
                        case (int)MarketingLoanTemplateType.Refinance_Save_Money:
                            CampaignHeader.Children.Add(new OfferView1Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer1Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Cash_Available:
                            CampaignHeader.Children.Add(new OfferView2Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer2Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Consolidation:
                            CampaignHeader.Children.Add(new OfferView3Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer3Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Save:
                            CampaignHeader.Children.Add(new OfferView4Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer4Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Forbearance:
                            CampaignHeader.Children.Add(new OfferView5Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer5Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_5Star:
                            CampaignHeader.Children.Add(new OfferView6Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer6Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.VA_Streamline:
                            CampaignHeader.Children.Add(new OfferView7Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer7Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.FHA_Streamline:
                            CampaignHeader.Children.Add(new OfferView8Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer8Details(loanOfferDetailLD));
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Cash_Available_Hand:
                            CampaignHeader.Children.Add(new OfferView9Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer9Details(loanOfferDetailLD));
                            break;

                        case (int)MarketingLoanTemplateType.Fha_Cash_Out_Alert:
                            CampaignHeader.Children.Add(new OfferView10Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer10Details(loanOfferDetailLD));
                            break;

                        case (int)MarketingLoanTemplateType.Arm_51:
                            CampaignHeader.Children.Add(new OfferView11Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer11Details(loanOfferDetailLD));
                            break;

                        // Any id not listed falls back to pair 6, the same views used for
                        // Refinance_5Star.
                        default:
                            CampaignHeader.Children.Add(new OfferView6Header(loanOfferDetailLD));
                            CampaignDetails.Children.Add(new Offer6Details(loanOfferDetailLD));
                            break;
                    }



                });
            }
            catch (Exception ex)
            {
                // This catch only covers queueing the work. An exception thrown by a view
                // constructor happens later, inside the main-thread callback.
                UserUtil.WriteLog("Exception SetContent()", LogLevel.Critical, string.Format("Message: {0} ;InnerException: {1}; StackTrace: {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }
        }
    }
}
