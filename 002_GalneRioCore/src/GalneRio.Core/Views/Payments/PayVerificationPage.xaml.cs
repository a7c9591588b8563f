/*
 * Shows a payment for the user to confirm. The constructor copies the two payment objects into a
 * new view model, formatting amounts as currency text and hiding rows for zero amounts. Each time
 * the page appears it updates the shared page-state values in UIHelper. The agreement switch flips
 * an acceptance flag on that view model.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Utilities;
using GalneRio.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayVerificationPage : ContentPage
    {
        public PayVerificationPage(InsertUserPaymentDTO insertUserPaymentDTO, PaymentInfoDTO paymentInfoDTO)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // The view model is created here and read back on the next line, so the cast there
            // cannot yield null.
            BindingContext = new PayVerificationViewModel(Navigation);

            PayVerificationViewModel pagedata = BindingContext as PayVerificationViewModel;
            pagedata.PaymentData = insertUserPaymentDTO;
            pagedata.PaymentInfoDTOInfo = paymentInfoDTO;
            pagedata.FirstName = paymentInfoDTO.FirstName;
            pagedata.BorrowersName = insertUserPaymentDTO.DebitName;
            // "C" formats with the current culture's currency settings, so 12.5 shows as $12.50
            // under en-US.
            pagedata.PaymentAmount = insertUserPaymentDTO.PaymentAmount.ToString("C");
            pagedata.TotalPaymentAmount = insertUserPaymentDTO.PaymentSubTotal.ToString("C");
            pagedata.ConvenienceFee = paymentInfoDTO.ConvenienceFee.ToString("C");
            pagedata.EmailAddress = insertUserPaymentDTO.EmailAddress;
            pagedata.ScheduledPaymentDate = insertUserPaymentDTO.ScheduledPaymentDate;
            pagedata.BankRoutingNumber = insertUserPaymentDTO.BankRoutingNumber;
            pagedata.BankAccountNumber = insertUserPaymentDTO.BankAccountNumber;
            // The match is exact and case-sensitive, so any other value, including "checking" or
            // an empty one, displays as Savings.
            pagedata.BankAccountType = insertUserPaymentDTO.BankAccountType == "CHECKING" ? "Checking" : "Savings";
            pagedata.TotalAppliedToLoan = paymentInfoDTO.TotalAppliedToLoan.ToString("C");
            pagedata.IsCCFVisible = insertUserPaymentDTO.PaymentDonation > 0;
            pagedata.CCFDonationAmount = insertUserPaymentDTO.PaymentDonation.ToString("C");
            pagedata.TotalAmountToBeWithdrawn = insertUserPaymentDTO.TotalAmountToBeWithdrawn.ToString("C");
            pagedata.AdditionalPrincipal = insertUserPaymentDTO.PaymentAdditionalPrincipal.ToString("C");
            pagedata.AdditionalEscrow = insertUserPaymentDTO.PaymentAdditionalEscrow.ToString("C");
            // A height of 30 shows the row and 0 collapses it. A principal of 0 or less hides it,
            // while 25 shows it.
            pagedata.AdditionalPrincipalHeight = insertUserPaymentDTO.PaymentAdditionalPrincipal > 0 ? 30 : 0;
            pagedata.AdditionalEscrowHeight = insertUserPaymentDTO.PaymentAdditionalEscrow > 0 ? 30 : 0;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UIHelper.UpdateBackgroundColor();
            UIHelper.NavigatePage = UIHelper.PageType.VerifyPayment;
            UIHelper.UpdateOpacity();

            UIHelper.CurrentPage = UIHelper.PageType.VerifyPayment;
        }

        private void IAgree_Toggled(object sender, ToggledEventArgs e)
        {
            PayVerificationViewModel pagedata = BindingContext as PayVerificationViewModel;
            // This inverts the stored flag rather than reading e.Value, so each toggle of the
            // switch flips it once.
            pagedata.SwtAgree = !pagedata.SwtAgree;
        }
    }
}
