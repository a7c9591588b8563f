/*
 * Backs the sliding side menu. Most menu entries are ICommands that close the menu
 * (App.basePage.IsPresented = false) and push a page onto App.Navigation, and most of them are
 * guarded by a canLoad flag that is cleared while the push runs and set again afterward. Loan
 * selection starts in GetLoanList, which formats stored loans as "street Loan: XXXXXX1234"
 * strings. The SelectedLoan setter then parses the chosen string back into LoanAddress, stores the
 * number taken from LoanNumberList at SelectedIdx, and opens the loan overview.
 * UIHelper.NavigatePage is set before each page push to record which page type is being opened.
 * The handlers queue their work with Device.BeginInvokeOnMainThread, so the tasks they return
 * finish before the navigation does.
 */
using GalneRio.Core.Resources;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using GalneRio.Core.Views;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using GalneRio.Utilities;
using GalneRio.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using GalneRio.Core.Models;
using Xamarin.Essentials;
using GalneRio.Core.Controls;

namespace GalneRio.Core.ViewModels
{
	public class SlidingMenuViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Used by GetLoanList. OneTimePayment and QuickPay create their own LocalDataManager
		/// instead of using this one.
		/// </summary>
		private LocalDataManager localDataManager = new LocalDataManager();

		/// <summary>
		/// Can-execute flags, one per guarded command. Each starts true and is changed only through
		/// its CanInitiate helper, which also makes bound controls re-query CanExecute.
		/// </summary>
		private bool canLoadQuickPay = true;
		private bool canLoadOneTimePayment = true;
		private bool canLoadPaymentHistory = true;
		private bool canLoadLoanSummary = true;
		private bool canLoadMyAccount = true;
		private bool canLoadLoanOverview = true;
		private bool canLoadLogout = true;

		private ICommand logOutTapCommand;
		private ICommand loanOverViewTapCommand;
		private ICommand loanEditTapCommand;
		private ICommand myLoansTapCommand;
		private ICommand myAccountTapCommand;
		private ICommand loanSummaryTapCommand;
		private ICommand oneTimePaymentTapCommand;
		private ICommand quickPayCommand;
		private ICommand paymentHistoryTapCommand;
		private ICommand stkPkrLoanTapCommand;
		private List<string> loanListdata;
		private bool multipleLoans;
		private bool singleLoan;
		private string loanNumber;
		private bool isProblemLoan;
		private string loanNumberMask;
		private string loanAddress;

		public INavigation Navigation { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public ICommand LogOutTapCommand
		{
			get { return logOutTapCommand; }
		}

		public ICommand LoanOverViewTapCommand
		{
			get { return loanOverViewTapCommand; }
		}

		public ICommand LoanEditTapCommand
		{
			get { return loanEditTapCommand; }
		}

		public ICommand MyAccountTapCommand
		{
			get { return myAccountTapCommand; }
		}

		public ICommand LoanSummaryTapCommand
		{
			get { return loanSummaryTapCommand; }
		}

		public ICommand OneTimePaymentTapCommand
		{
			get { return oneTimePaymentTapCommand; }
		}

		public ICommand QuickPayTapCommand
		{
			get { return quickPayCommand; }
		}


		public ICommand PaymentHistoryTapCommand
		{
			get { return paymentHistoryTapCommand; }
		}

		public ICommand StkPkrLoanTapCommand
		{
			get { return stkPkrLoanTapCommand; }
		}

		public List<string> LoanListdata
		{
			get { return loanListdata; }
			set { loanListdata = value; OnPropertyChanged("LoanListdata"); }
		}

		public bool MultipleLoans
		{
			get { return multipleLoans; }
			// Keeps SingleLoan the inverse of MultipleLoans. SingleLoan is assigned, and raises
			// its own notification, before MultipleLoans is announced.
			set { multipleLoans = value; this.SingleLoan = !value; OnPropertyChanged("MultipleLoans"); }
		}

		public bool SingleLoan
		{
			get { return singleLoan; }
			set { singleLoan = value; OnPropertyChanged("SingleLoan"); }
		}

		public string LoanNumber
		{
			get { return loanNumber; }
			set { loanNumber = value; OnPropertyChanged("LoanNumber"); }
		}

		public bool IsProblemLoan
		{
			get { return isProblemLoan; }
			set { isProblemLoan = value; OnPropertyChanged("IsProblemLoan"); }
		}

		public string LoanNumberMask
		{
			get { return loanNumberMask; }
			set { loanNumberMask = value; OnPropertyChanged("LoanNumberMask"); }
		}

		public string LoanAddress
		{
			get { return loanAddress; }
			set { loanAddress = value; OnPropertyChanged("LoanAddress"); }
		}

		/// <summary>
		/// Raises the same event as OnPropertyChanged. The properties in this class call
		/// OnPropertyChanged with explicit names.
		/// </summary>
		protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;

			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private string token;

		public string Token
		{

			get { return token; }
			set { token = value; OnPropertyChanged("Token"); }
		}



		private string selectedLoan;
		private int selectedIdx;
		private bool showpkrLoanList;
		private IList<TALDARENPickerListItem> loanList;
		private List<string> loansListData;
		private List<string> loanNumberList;

		public string SelectedLoan
		{
			get { return selectedLoan; }
			set
			{
				// The whole update runs later on the main thread. Until then the getter still
				// returns the old value, and SelectedIdx is read when the queued work runs, not
				// when the setter is called.
				Device.BeginInvokeOnMainThread(async () =>
				{
					selectedLoan = value;
					if(selectedLoan != null)
					{
						// The text before " Loan:" becomes the address. For "12 Main St Loan:
						// XXXXXX1234", IndexOf gives 11, idx is 10, and LoanAddress becomes "12
						// Main St". If "Loan:" is missing, idx is -2 and the address is empty; the
						// address is also empty when the marker starts at index 0 or 1.
						var idx = selectedLoan.IndexOf("Loan:") - 1;
						if (idx > 0)
						{
							LoanAddress = value.Substring(0, idx);
						}
						else
						{
							LoanAddress = "";
						}
						// The number comes from LoanNumberList at SelectedIdx, not from the
						// display string. LoanNumberList must therefore be set, and SelectedIdx
						// must point at the matching entry; an index out of range throws.
						LoanNumber = LoanNumberList[SelectedIdx];
						// Shows only the last four characters: "1234567890" gives "Loan:
						// XXXXXX7890". Numbers of four characters or fewer leave the previous mask
						// in place.
						if (LoanNumber.Length > 4)
						{
							LoanNumberMask = "Loan: XXXXXX" + LoanNumber.Substring(LoanNumber.Length - 4);
						}
						// The number is stored before the overview page is pushed.
						await UserUtil.StoreLoanNumber(LoanNumber);
						UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;
						App.basePage.IsPresented = false;
						await App.Navigation.PushAsync(new MyLoanPage(null), false);
					}
				});

			}
		}

		public int SelectedIdx
		{
			get { return selectedIdx; }
			set { selectedIdx = value; OnPropertyChanged("SelectedIdx"); }
		}

		public bool ShowpkrLoanList
		{
			get { return showpkrLoanList; }
			set { showpkrLoanList = value; OnPropertyChanged("ShowpkrLoanList"); }

		}

		public IList<TALDARENPickerListItem> LoansList
		{
			get { return loanList; }
			set { loanList = value; OnPropertyChanged("LoansList"); }
		}

		public List<string> LoansListData
		{
			get { return loansListData; }
			set { loansListData = value; OnPropertyChanged("LoansListData"); }
		}

		public List<string> LoanNumberList
		{
			get { return loanNumberList; }
			set { loanNumberList = value; OnPropertyChanged("LoanNumberList"); }
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Leaves every command field null, so with this constructor the command properties return
		/// null and the CanInitiate helpers cannot call ChangeCanExecute.
		/// </summary>
		public SlidingMenuViewModel()
		{ }

		public SlidingMenuViewModel(INavigation navigation)
		{
			this.Navigation = navigation;
			// Each async command awaits a handler that only queues main-thread work, so the
			// command's own await finishes at once. The can-execute delegates read the flags that
			// the handlers clear while their work runs.
			logOutTapCommand = new Command(async () =>
			{
				await LogOutTapped();
			}, () =>
			{
				return canLoadLogout;
			});

			loanOverViewTapCommand = new Command(async () =>
			{
				await LoanOverViewTapped();
			}, () =>
			{
				return canLoadLoanOverview;
			});

			// LoanEdit and the picker command below have no can-execute guard.
			loanEditTapCommand = new Command(async () =>
			{
				await LoanEdit();
			});

			myAccountTapCommand = new Command(async () =>
			{
				await MyAccount();
			}, () =>
				{
					return canLoadMyAccount;
				});

			loanSummaryTapCommand = new Command(async () =>
			{
				await LoanSummary();
			}, () =>
				{
					return canLoadLoanSummary;
				});

			oneTimePaymentTapCommand = new Command(async () =>
			{
				await OneTimePayment();
			},() =>
				{
					return canLoadOneTimePayment;
				});
			// The command parameter only decides whether QuickPay runs its problem-loan check. The
			// loan lookup and the quick pay request both use the LoanNumber property.
			quickPayCommand = new Command<string>(async (string LoanNumber) =>
			{
				await QuickPay(LoanNumber);
			}, (string loannumber) =>
				{
					return canLoadQuickPay;
				});
			paymentHistoryTapCommand = new Command(async () =>
			{
				await PaymentHistory();
			}, () =>
				{
					return canLoadPaymentHistory;
				});

			stkPkrLoanTapCommand = new Command(() =>
			{
				ShowLoanListDropDown();
			});
		}

		/// <summary>
		/// ChangeCanExecute raises CanExecuteChanged so bound controls enable or disable
		/// themselves. The cast holds because Command&lt;string&gt; derives from Command.
		/// </summary>
		private void CanInitiateQuickPay(bool value)
		{
			canLoadQuickPay = value;
			((Command)QuickPayTapCommand).ChangeCanExecute();
		}
		private void CanInitiateMyAccount(bool value)
		{
			canLoadMyAccount = value;
			((Command)myAccountTapCommand).ChangeCanExecute();
		}
		private void CanInitiateLoanSummary(bool value)
		{
			canLoadLoanSummary = value;
			((Command)loanSummaryTapCommand).ChangeCanExecute();
		}

		private void CanInitiateOneTimePayment(bool value)
		{
			canLoadOneTimePayment = value;
			((Command)OneTimePaymentTapCommand).ChangeCanExecute();
		}
		private void CanInitiatePaymentHistory(bool value)
		{
			canLoadPaymentHistory = value;
			((Command)paymentHistoryTapCommand).ChangeCanExecute();
		}

		private void CanInitiateLoanOverview(bool value)
		{
			canLoadLoanOverview = value;
			((Command)loanOverViewTapCommand).ChangeCanExecute();
		}
		private void CanInitiateLogout(bool value)
		{
			canLoadLogout = value;
			((Command)logOutTapCommand).ChangeCanExecute();
		}


		/// <summary>
		/// Formats each stored loan as street + " Loan: XXXXXX" + the last four characters, the
		/// format the SelectedLoan setter parses. Loans whose number has four or fewer characters
		/// are left out, so the result can be shorter than the stored list. Returns null when no
		/// loan data comes back.
		/// </summary>
		public async Task<List<string>> GetLoanList()
		{
			var list = await GetAllLoanData();
			if (list == null) return null;
			var res = new List<string>();
			if (list != null)
			{
				foreach(var loan in list)
				{
					if (loan.LoanNumber.Length >4)
					{
						res.Add(loan.PropertyStreet + " Loan: " + "XXXXXX" + loan.LoanNumber.Substring(loan.LoanNumber.Length - 4));
					}
				}
			}
			return res;
		}
		private async Task<List<LoanDataLD>> GetAllLoanData()
		{
			return await this.localDataManager.GetAllLoanData();
		}
		private async Task LogOutTapped()
		{

			// The command is disabled while the confirmation is open so repeated taps cannot stack
			// dialogs. It is re-enabled whether the user confirms or cancels.
			Device.BeginInvokeOnMainThread(async () =>
			{
				CanInitiateLogout(false);

				var confirmResponse = await GalneRio.Utilities.ErrorHandler.DisplayAlertConfirmation(new Models.ErrorObject("Log Out", TALDARENStringResource.LogOutConfirm, "Yes", "Cancel"));
				if (confirmResponse)
				{
					// Logging off is left to subscribers, which must subscribe with sender type
					// string and the message "LogOffClicked".
					MessagingCenter.Send<string>("SlidingMenuPage", "LogOffClicked");
				}
				CanInitiateLogout(true);
			});
		}

		public async Task LoanOverViewTapped()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				// The flag is cleared before the push and restored after the push is awaited, so a
				// second tap during the push is ignored. The same pattern is used by the handlers
				// below.
				CanInitiateLoanOverview(false);
				UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;
				App.basePage.IsPresented = false;
				await App.Navigation.PushAsync(new MyLoanPage(null), false);
				CanInitiateLoanOverview(true);
			});
		}

		public async Task LoanEdit()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				// Closes the menu before pushing, so the new page is shown over the detail area.
				App.basePage.IsPresented = false;
				await App.Navigation.PushAsync(new LoanEditPage(), false);
			});
		}

		public async Task MyAccount()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				CanInitiateMyAccount(false);
				UIHelper.NavigatePage = UIHelper.PageType.MyAccount;
				App.basePage.IsPresented = false;
				await App.Navigation.PushAsync(new MyAccountPage(), false);
				CanInitiateMyAccount(true);
			});

		}
		public async Task LoanSummary()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				CanInitiateLoanSummary(false);
				UIHelper.NavigatePage = UIHelper.PageType.LoanSummary;
				App.basePage.IsPresented = false;
				await App.Navigation.PushAsync(new LoanSummaryPage(), false);
				CanInitiateLoanSummary(true);
			});

		}
		public async Task OneTimePayment()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				CanInitiateOneTimePayment(false);
				// Problem loans are sent to the loan overview instead of the payment page. With no
				// stored loan number, the check is skipped and the payment page opens.
				var loanNumber = await UserUtil.GetLoanNumber();
				if (loanNumber != null)
				{
					var localDataManager = new LocalDataManager();
					var loandata = await localDataManager.GetLoanDataLOCAL(loanNumber);
					// A ProblemLoan value of 1 marks a problem loan; any other value lets the
					// payment go ahead.
					this.IsProblemLoan = (loandata.ProblemLoan == 1);
					if (this.IsProblemLoan)
					{
						UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;
						App.basePage.IsPresented = false;
						await App.Navigation.PushAsync(new MyLoanPage(null), false);
						// Re-enables the command on this early-return path, because the final
						// CanInitiateOneTimePayment(true) is skipped.
						CanInitiateOneTimePayment(true);
						return;
					}
				}
				UIHelper.NavigatePage = UIHelper.PageType.MakeAPayment;
				App.basePage.IsPresented = false;
				await App.Navigation.PushAsync(new PayOneTimePage(), false);
				CanInitiateOneTimePayment(true);
			});
		}
		public async Task QuickPay(string loanNumber)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				CanInitiateQuickPay(false);

				if (loanNumber != null)
				{
					var localDataManager = new LocalDataManager();
					var loandata = await localDataManager.GetLoanDataLOCAL(this.LoanNumber);
					this.IsProblemLoan = (loandata.ProblemLoan == 1);
					if (this.IsProblemLoan)
					{
						UIHelper.NavigatePage = UIHelper.PageType.LoanOverview;
						App.basePage.IsPresented = false;
						await App.Navigation.PushAsync(new MyLoanPage(null), false);
						CanInitiateQuickPay(true);
						return;
					}
				}
				// Shows the spinner popup, fetches the quick pay data, pops the topmost popup (the
				// spinner), then opens PopUpQuickPay2 with the fetched data. ShowHideSpinner
				// queues its push, so the spinner appears once this handler yields at the await
				// below.
				ShowHideSpinner(true, "Preparing Quick Pay...");
				IPaymentServices paymentServices = new PaymentServices();
				var quickPayDTO = await paymentServices.GetQuickPay(this.LoanNumber);
				await PopupNavigation.Instance.PopAsync();
				var quickPayPopUp = new PopUpQuickPay2(quickPayDTO);
				await App.Navigation.PushPopupAsync(quickPayPopUp);
				CanInitiateQuickPay(true);
			});
		}

		/// <summary>
		/// With true, pushes a PopUpActivity showing TitleMsg; with false, pops whatever popup is
		/// on top. Neither call is awaited, so the queued work continues before the popup change
		/// completes.
		/// </summary>
		private void ShowHideSpinner(bool ShowHide, string TitleMsg)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				if (ShowHide)
				{
					var popUpActivity = new PopUpActivity(TitleMsg);
					App.Navigation.PushPopupAsync(popUpActivity);
				}
				else
				{
					PopupNavigation.Instance.PopAsync();
				}
			});
		}

		public async Task PaymentHistory()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				CanInitiatePaymentHistory(false);
				UIHelper.NavigatePage = UIHelper.PageType.PaymentHistory;
				App.basePage.IsPresented = false;
				// Passes the current LoanNumber, which is whatever the last loan selection set and
				// may be null.
				await App.Navigation.PushAsync(new PayHistoryPage(LoanNumber), false);
				CanInitiatePaymentHistory(true);
			});
		}

		public void ShowLoanListDropDown()
		{
			// Only sets the flag to true. Hiding the picker again is left to whatever binds
			// ShowpkrLoanList.
			this.ShowpkrLoanList = true;
		}
	}
}
