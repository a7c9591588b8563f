/*
 * Prepares the thank-you popup shown after a Quick Pay. LoadData takes the payment result and an
 * optional loan offer record, and fills ConfirmationNumber. When an offer record is present, it
 * turns on the campaign area, parses the record's blobbed JSON into LnOfferDetailLD and broadcasts
 * the record through MessagingCenter. A spinner popup covers the work and is closed on each exit
 * path of LoadData; property changes go through BaseViewModel's OnPropertyChanged.
 */
using System;
using System.Threading.Tasks;
using GalneRio.Core.Models;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using GalneRio.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class PopUpQPThankYouViewModel : BaseViewModel
    {
        #region Protected Variables
        private LoanOfferDetailLD loanOfferDetailLOCAL;
        private string _loanNumber;
        private System.Collections.Generic.List<LoanDataLD> LoanDataLOCAL;
        private LocalDataManager localDataManager;
        private TALDARENLocalDB taldarenLocalDB;
        private string _confirmationNumber;
        private LoanOfferDetailLD loanOfferDetailLocalData;
        private bool actLoadingVisible;
        private bool showCampaign;
        private LnOfferDetailLD lnOfferDetailLD;
        private bool showAd;
        private bool hideAd;
        #endregion
        
        #region Public Properties and Key Objects
        
        public string LoanNumber
        {
            get { return _loanNumber; }
            set
            {
                _loanNumber = value;
                OnPropertyChanged("LoanNumber");
            }
        }

        public string ConfirmationNumber
        {
            get { return _confirmationNumber; }
            set
            {
                _confirmationNumber = value;
                OnPropertyChanged("ConfirmationNumber");
            }
        }

        public LoanOfferDetailLD LoanOfferDetailLocalData
        {
            get { return loanOfferDetailLocalData; }
            set
            {
                loanOfferDetailLocalData = value;
                OnPropertyChanged("LoanOfferDetailLocalData");
            }
        }

        public bool ActLoadingVisible
        {
            get { return actLoadingVisible; }
            set
            {
                actLoadingVisible = value;
                OnPropertyChanged("ActLoadingVisible");
            }
        }

        public bool ShowCampaign
        {
            get { return showCampaign; }
            set
            {
                showCampaign = value;
                OnPropertyChanged("ShowCampaign");
            }
        }

        public LnOfferDetailLD LnOfferDetailLD
        {
            get { return lnOfferDetailLD; }
            set
            {
                lnOfferDetailLD = value;
                OnPropertyChanged("LnOfferDetailLD");
            }
        }

        public bool ShowAd
        {
            get { return showAd; }
            set
            {
                showAd = value;
                OnPropertyChanged("ShowAd");
            }
        }

        public bool HideAd
        {
            get { return hideAd; }
            set
            {
                hideAd = value;
                OnPropertyChanged("HideAd");
            }
        }
        #endregion

        #region Navigation
        public INavigation Navigation { get; set; }
        #endregion

        #region Constructors
        public PopUpQPThankYouViewModel() : base()
        {

        }
        #endregion

        #region Spinner
        /// <summary>
        /// Queues the popup push or pop on the main UI thread and returns at once; nothing here
        /// waits for the popup stack to change.
        /// </summary>
        private void ShowHideSpinner(bool ShowHide, string TitleMsg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ShowHide)
                {
                    var popupPage = new PopUpActivity(TitleMsg);
                    App.Navigation.PushPopupAsync(popupPage);
                }
                else PopupNavigation.Instance.PopAsync();
            });
        }
        #endregion

        #region LoadDatas 
        /// <summary>
        /// quickPayResult supplies only the confirmation number, while loanOfferDetailLOCAL decides
        /// whether campaign content is shown; a null record leaves it hidden.
        /// </summary>
        public async Task LoadData(
            GalneRio.Core.Models.Result quickPayResult,
            LoanOfferDetailLD loanOfferDetailLOCAL)
        {
            try
            {
                ShowHideSpinner(true, "Finalizing Quick Pay...");
                #region Hide 5.0 tips for Campaign Offers
                //Hide 5.0 tips for Campaign Offers
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Campaign content starts hidden on each load, so an offer from an earlier
                    // call does not stay visible when this call has none.
                    ShowCampaign = false;
                });
                #endregion
                await Core.Utilities.UserUtil.WriteLog("MyLoanViewModel.LoadData() for LoanNumber: " + this.LoanNumber, Core.Enumerator.LogLevel.Information, "Before LoanDataLOCAL.");

                LnOfferDetailLD lnOfferDetailLD;

                // A null quickPayResult throws here; the catch closes the spinner, logs at
                // Critical level and ends the load with ConfirmationNumber unchanged.
                try
                {
                    ConfirmationNumber = quickPayResult.ConfirmationNumber;
                }
                catch(Exception E)
                {
                    ShowHideSpinner(false, "Finalizing Quick Pay...");
                    await Core.Utilities.UserUtil.WriteLog("PopUpQPThankYouViewModel.LoadData() for LoanNumber: " + this.LoanNumber, Core.Enumerator.LogLevel.Critical, "Err in LoadData(): " + E.Message);
                    return;
                }
                
                await Task.Delay(300);
                // Without an offer record, the load ends here with only the confirmation number
                // set and ShowCampaign left false.
                if (loanOfferDetailLOCAL == null)
                {
                    // Keep it hidden. offers loaded for campaign only.
                    ShowHideSpinner(false, "Finalizing Quick Pay...");
                    return;
                }

                LoanOfferDetailLocalData = loanOfferDetailLOCAL;

                lnOfferDetailLD = new LnOfferDetailLD();
                if (loanOfferDetailLOCAL != null)
                {
                    // Show 5.0 tips for Campaign Offers
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ShowCampaign = true;
                    });

                    // LnOfferDetailItemsBlobbed holds the offer items as JSON; a malformed value
                    // throws into the outer catch, which closes the spinner and logs at Error
                    // level.
                    lnOfferDetailLD = JsonConvert.DeserializeObject<LnOfferDetailLD>(loanOfferDetailLOCAL.LnOfferDetailItemsBlobbed);

                    // Setting the property notifies bindings; subscribers to the SetContent2
                    // message from sender "PopUpQPThankyou" then receive the whole loan record
                    // rather than the parsed items.
                    LnOfferDetailLD = lnOfferDetailLD;

                    // Passes the Loan Record as LoanOfferDetailLD
                    MessagingCenter.Send<string, LoanOfferDetailLD>("PopUpQPThankyou", "SetContent2", this.LoanOfferDetailLocalData);
                }

                ShowHideSpinner(false, "Finalizing Quick Pay...");
            }

            catch (Exception E)
            {
                ShowHideSpinner(false, "Finalizing Quick Pay...");
                // The log call is not awaited, so LoadData completes without waiting for the
                // write.
                Core.Utilities.UserUtil.WriteLog("PopUpQPThankYouViewModel.LoadData() Exception", Core.Enumerator.LogLevel.Error, "Error msg: " + E.Message);
            }
        }
        #endregion
    }
}
