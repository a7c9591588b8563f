/*
 * Declares asynchronous payment operations, mostly keyed by loan number. They cover payment
 * history, initial payment info, validation of payment details and routing numbers, inserting a
 * payment, wallet lookup and quick pay.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Models.Payment;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public interface IPaymentServices
    {
        Task<IList<LoanActivities>> GetPaymentHist(string LoanNumber);

        Task<InitialPaymentDTO> GetInitialPaymentInfo(string LoanNumber);

        Task<ValidatePaymentResponse> ValidatePaymentInfo(ValidatePaymentInfo validatePaymentInfo);

        Task<InsertUserPaymentResult> InsertUserPayment(InsertUserPaymentDTO insertUserPaymentDTO);

        Task<RoutingNumberResult> ValidateRoutingNumber(string RoutingNumber);

        Task<WalletResult> GetUserWallets(string LoanNumber);

        Task<QuickPayDTO> GetQuickPay(string LoanNumber);

        Task<QuickPayResponse> MakeQuickPay(string LoanNumber);

        /// <summary>
        /// Takes a request object instead of a bare loan number, unlike MakeQuickPay; both return a
        /// QuickPayResponse.
        /// </summary>
        Task<QuickPayResponse> MakeQuickPay2(MakeQuickPayRequest makeQuickPayRequest);

        /// <summary>
        /// WalletId is nullable, so a call may pass no wallet id at all.
        /// </summary>
        Task<WalletDTO> GetUserWallet(int? WalletId);
    }
}
