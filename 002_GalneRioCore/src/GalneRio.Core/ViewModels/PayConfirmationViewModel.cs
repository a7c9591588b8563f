/*
 * Holds the values shown on a payment confirmation screen and closes that screen back to the loan
 * page. Every value is a plain string, or a bool for IsCCFVisible. Each is stored in a backing
 * field whose setter raises PropertyChanged through OnPropertyChanged, so bound views refresh.
 * Both constructors build the same TapClose command, which runs ClosePage. ClosePage marks the
 * loan overview as the target, pushes MyLoanPage, and then drops the page beneath it from
 * App.Navigation's stack.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.Views;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// Callers fill the properties after construction, and nothing here loads or computes them, so
    /// each value appears exactly as it was assigned.
    /// </summary>
    public class PayConfirmationViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public INavigation Navigation { get; set; }
        IPaymentServices paymentServices = null;

        private string firstName;
        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        /// <summary>
        /// Amounts and dates are kept as text, so any currency or date formatting must be done by
        /// whoever assigns them; nothing here parses or checks them.
        /// </summary>
        private string totalAmountToBeWithdrawn;
        public string TotalAmountToBeWithdrawn
        {
            get { return totalAmountToBeWithdrawn; }
            set
            {
                totalAmountToBeWithdrawn = value;
                OnPropertyChanged(nameof(TotalAmountToBeWithdrawn));
            }
        }

        private string confirmationNumber;
        public string ConfirmationNumber
        {
            get { return confirmationNumber; }
            set
            {
                confirmationNumber = value;
                OnPropertyChanged(nameof(ConfirmationNumber));
            }
        }

        private string thankYouHeader;
        public string ThankYouHeader
        {
            get { return thankYouHeader; }
            set
            {
                thankYouHeader = value;
                OnPropertyChanged(nameof(ThankYouHeader));
            }
        }

        private string convenienceFee;
        public string ConvenienceFee
        {
            get { return convenienceFee; }
            set
            {
                convenienceFee = value;
                OnPropertyChanged(nameof(ConvenienceFee));
            }
        }

        private string paymentAmount;
        public string PaymentAmount
        {
            get { return paymentAmount; }
            set
            {
                paymentAmount = value;
                OnPropertyChanged(nameof(PaymentAmount));
            }
        }

        private string totalPaymentAmount;
        public string TotalPaymentAmount
        {
            get { return totalPaymentAmount; }
            set
            {
                totalPaymentAmount = value;
                OnPropertyChanged(nameof(TotalPaymentAmount));
            }
        }

        private string totalAppliedToLoan;
        public string TotalAppliedToLoan
        {
            get { return totalAppliedToLoan; }
            set
            {
                totalAppliedToLoan = value;
                OnPropertyChanged(nameof(TotalAppliedToLoan));
            }
        }

        private string bankAccountNumber;
        public string BankAccountNumber
        {
            get { return bankAccountNumber; }
            set
            {
                bankAccountNumber = value;
                OnPropertyChanged(nameof(BankAccountNumber));
            }
        }

        private string bankAccountType;
        public string BankAccountType
        {
            get { return bankAccountType; }
            set
            {
                bankAccountType = value;
                OnPropertyChanged(nameof(BankAccountType));
            }
        }

        private string emailAddress;
        public string EmailAddress
        {
            get { return emailAddress; }
            set
            {
                emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        private string scheduledPaymentDate;
        public string ScheduledPaymentDate
        {
            get { return scheduledPaymentDate; }
            set
            {
                scheduledPaymentDate = value;
                OnPropertyChanged(nameof(ScheduledPaymentDate));
            }
        }

        private string confirmationDate;
        public string ConfirmationDate
        {
            get { return confirmationDate; }
            set
            {
                confirmationDate = value;
                OnPropertyChanged(nameof(ConfirmationDate));
            }
        }

        private string bankRoutingNumber;
        public string BankRoutingNumber
        {
            get { return bankRoutingNumber; }
            set
            {
                bankRoutingNumber = value;
                OnPropertyChanged(nameof(BankRoutingNumber));
            }
        }

        private string ccfDonationAmount;
        public string CCFDonationAmount
        {
            get { return ccfDonationAmount; }
            set
            {
                ccfDonationAmount = value;
                OnPropertyChanged(nameof(CCFDonationAmount));
            }
        }

        /// <summary>
        /// This is the only non-string value, and like the others it notifies on every assignment,
        /// even when the new value equals the old one.
        /// </summary>
        private bool isCCFVisible;
        public bool IsCCFVisible
        {
            get { return isCCFVisible; }
            set
            {
                isCCFVisible = value;
                OnPropertyChanged(nameof(IsCCFVisible));
            }
        }
        private string payerName;
        public string PayerName
        {
            get { return payerName; }
            set
            {
                payerName = value;
                OnPropertyChanged(nameof(PayerName));
            }
        }

        /// <summary>
        /// Assigned only in the constructors and exposed read-only through TapClose, so the command
        /// cannot be replaced after construction.
        /// </summary>
        private ICommand tapclose;
        public ICommand TapClose { get { return tapclose; } }

        /// <summary>
        /// Raises PropertyChanged with the name each setter passes through nameof, which keeps the
        /// raised name in step with the property if it is renamed; with no subscribers nothing
        /// happens.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private string token = string.Empty;

        /// <summary>
        /// Leaves paymentServices null; the close command needs no service, so it works the same
        /// from either constructor.
        /// </summary>
        public PayConfirmationViewModel()
        {
            // Command takes a synchronous action, so this async lambda hands control back to the
            // caller at its first await and ClosePage finishes later on its own.
            tapclose = new Command(async () =>
            {
                await ClosePage();
            });
        }

        /// <summary>
        /// Stores the given service and builds the same close command as the parameterless
        /// constructor.
        /// </summary>
        public PayConfirmationViewModel(IPaymentServices paymentServices)
        {
            this.paymentServices = paymentServices;
            tapclose = new Command(async () =>
            {
                await ClosePage();
            });
        }

        public async Task ClosePage()
        {
            // Set before MyLoanPage is created and pushed, so the value is already in place by the
            // time that page is constructed.
            UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;

            // Pushed without animation, with null passed to MyLoanPage's constructor.
            await App.Navigation.PushAsync(new MyLoanPage(null), false);
            // After the push the new page sits at Count - 1, so Count - 2 is the page that was on
            // top before. For a stack [A, Confirmation] the push gives [A, Confirmation, MyLoan]
            // with Count 3, index 1 is removed, and [A, MyLoan] remains, so back navigation skips
            // the confirmation. The stack must hold at least one page below the pushed one.
            App.Navigation.RemovePage(App.Navigation.NavigationStack[App.Navigation.NavigationStack.Count - 2]);
        }
    }
}
