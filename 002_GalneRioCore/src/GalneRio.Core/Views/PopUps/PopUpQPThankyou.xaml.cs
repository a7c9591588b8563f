/*
 * A popup page for a quick-pay result that loads data through its view model and fills two layout
 * containers with offer views. On construction it clears `CampaignHeader` and `CampaignDetails` on
 * the UI thread and shows `ActLoading` while the view model loads from the quick-pay result and
 * the loan offer detail. It then listens for the `SetContent2` message, and each message it
 * receives leads `SetContent` to append a header view and a details view chosen by the offer's
 * template type. Closing the popup removes that subscription and pops the page.
 */
using System;
using GalneRio.Core;
using GalneRio.Core.Utilities;
using GalneRio.Core.Controls;
using GalneRio.Core.Enumerator;
using GalneRio.LocalData;
using GalneRio.Core.Models;
using GalneRio.Core.ViewModels;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpQPThankyou : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUpQPThankyou(Result quickPayResult, LoanOfferDetailLD loanOfferDetailLOCAL)
        {
            InitializeComponent();
            // Tapping the background does not dismiss the popup, so `Close_Clicked` is the way out
            // that also drops the message subscription.
            CloseWhenBackgroundIsClicked = false;
            BindingContext = new PopUpQPThankYouViewModel();
            // The cast always succeeds because the same instance was assigned on the previous
            // line, so `vm` and the page binding share one view model.
            var vm = BindingContext as PopUpQPThankYouViewModel;
            // This work is queued to the UI thread and runs after the constructor returns. It is
            // queued before the subscription below exists, so the clearing runs ahead of views
            // added by later messages.
            Device.BeginInvokeOnMainThread(async () =>
            {
                CampaignHeader.Children.Clear();
                CampaignDetails.Children.Clear();
                ActLoading.IsVisible = true;
                // `ActLoading` stays visible for the whole time `LoadData` is being awaited.
                await vm.LoadData(quickPayResult, loanOfferDetailLOCAL);
                ActLoading.IsVisible = false;
            });
            // The subscriber key is the string literal, which is the same object for every
            // instance. Unsubscribing first leaves only the newest page's handler, so one message
            // adds one set of views rather than one per page ever opened.
            MessagingCenter.Unsubscribe<string, LoanOfferDetailLD>("PopUpQPThankyou", "SetContent2");
            // Only messages sent with a string sender and a `LoanOfferDetailLD` argument under
            // this name reach the handler.
            MessagingCenter.Subscribe<string, LoanOfferDetailLD>("PopUpQPThankyou", "SetContent2", (sender, loanOfferDetailLD) =>
            {
                SetContent(loanOfferDetailLD);
            });
        }
        public void Close_Clicked(object sender, EventArgs e)
        {
            // Removing the handler before popping stops later messages from adding views to a page
            // that is no longer shown.
            MessagingCenter.Unsubscribe<string, LoanOfferDetailLD>("PopUpQPThankyou", "SetContent2");
            PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Appends to the containers without clearing them, so each call adds one more header and
        /// one more details view.
        /// </summary>
        public void SetContent(LoanOfferDetailLD loanOfferDetailLD)
        {
            // The try only covers queuing the work. Exceptions thrown inside the queued lambda
            // occur later on the UI thread, outside this catch.
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    
                    // The id is compared against enum members cast to int. For example, an id
                    // equal to `(int)MarketingLoanTemplateType.Arm_51` adds `OfferView11Header`
                    // and `Offer11Details`.
                    switch (loanOfferDetailLD.MarketingLoanTemplateTypeId)
                    {
                        case (int)MarketingLoanTemplateType.Refinance_Save_Money:
                            {
                                CampaignHeader.Children.Add(new OfferView1Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer1Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Cash_Available:
                            {
                                CampaignHeader.Children.Add(new OfferView2Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer2Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Consolidation:
                            {
                                CampaignHeader.Children.Add(new OfferView3Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer3Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Save:
                            {
                                CampaignHeader.Children.Add(new OfferView4Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer4Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Forbearance:
                            {
                                CampaignHeader.Children.Add(new OfferView5Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer5Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_5Star:
                            {
                                CampaignHeader.Children.Add(new OfferView6Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer6Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.VA_Streamline:
                            {
                                CampaignHeader.Children.Add(new OfferView7Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer7Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.FHA_Streamline:
                            {
                                CampaignHeader.Children.Add(new OfferView8Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer8Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Refinance_Cash_Available_Hand:
                            {
                                CampaignHeader.Children.Add(new OfferView9Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer9Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Fha_Cash_Out_Alert:
                            {
                                CampaignHeader.Children.Add(new OfferView10Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer10Details(loanOfferDetailLD));
                            }
                            break;
                        case (int)MarketingLoanTemplateType.Arm_51:
                            {
                                CampaignHeader.Children.Add(new OfferView11Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer11Details(loanOfferDetailLD));
                            }
                            break;
                        // Any id not listed above gets the same pair as `Refinance_5Star`, so
                        // every offer receives some header and details view.
                        default:
                            {
                                CampaignHeader.Children.Add(new OfferView6Header(loanOfferDetailLD));
                                CampaignDetails.Children.Add(new Offer6Details(loanOfferDetailLD));
                            }
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                // Writes one Critical entry holding the message, the inner exception and the stack
                // trace, and the exception is not rethrown.
                UserUtil.WriteLog("PopUpQPThankyou Exception SetContent2()", Core.Enumerator.LogLevel.Critical, string.Format("Message: {0} ;InnerException: {1}; StackTrace: {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }

        }
    }
}
