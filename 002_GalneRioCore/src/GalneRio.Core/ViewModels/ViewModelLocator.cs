/*
 * Exposes each view model as a read-only property, so views can bind to all of them through one
 * locator object. Every getter asks ServiceLocator.Current for its type on each read. Whether
 * callers share an instance is therefore decided by the container registrations, not here.
 */
using CommonServiceLocator;
using GalneRio.Core.ViewModels;
using Autofac;
using Autofac.Extras.CommonServiceLocator;
using GalneRio.DAL;
using GalneRio.Core.Services;

namespace GalneRio.Core.ViewModels
{
	public class ViewModelLocator
	{
		static ViewModelLocator()
		{

		}

		#region ViewModelProperties

		/// <summary>
		/// ServiceLocator.Current must be given a provider before any of these getters runs; the
		/// static constructor sets nothing up.
		/// </summary>
		public LoanViewModel LoanVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<LoanViewModel>();
			}
		}

		public MyAccountViewModel MyAccountVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<MyAccountViewModel>();
			}
		}

		public PaymentHistoryViewModel PaymentHistoryVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<PaymentHistoryViewModel>();
			}
		}

		public PayOneTimeViewModel OneTimePaymentVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<PayOneTimeViewModel>();
			}
		}

		public PayConfirmationViewModel PaymentConfirmationVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<PayConfirmationViewModel>();
			}
		}

		public QuickPayViewModel QuickPayVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<QuickPayViewModel>();
			}
		}

		public QuickPayViewModel2 QuickPayVM2
		{
			get
			{
				return ServiceLocator.Current.GetInstance<QuickPayViewModel2>();
			}
		}

		public PopUpQPThankYouViewModel QPThankYouViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<PopUpQPThankYouViewModel>();
			}
		}

		public PayVerificationViewModel PayVerificationVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<PayVerificationViewModel>();
			}
		}

		public CampaignViewModel CampaignVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<CampaignViewModel>();
			}
		}

		public MyLoansViewModel MyLoansVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<MyLoansViewModel>();
			}
		}

		public MyLoanViewModel MyLoanVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<MyLoanViewModel>();
			}
		}
		
		/// <summary>
		/// If the container builds SlidingMenuViewModel with its parameterless constructor, its
		/// command properties return null.
		/// </summary>
		public SlidingMenuViewModel SlidingMenuVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<SlidingMenuViewModel>();
			}
		}
		
		public LoginViewModel LoginVM
		{
			get
			{
				return ServiceLocator.Current.GetInstance<LoginViewModel>();
			}
		}

		#endregion
	}
}
