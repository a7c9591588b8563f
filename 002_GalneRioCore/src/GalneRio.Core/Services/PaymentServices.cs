/*
 * Forwards each payment operation to the matching static APIManager call and returns its result
 * unchanged, so loan numbers, wallet IDs and request DTOs reach the API as given. The only
 * branching is in GetInitialPaymentInfo, which serves canned test data for one loan number when
 * the configured environment is DEMO. GetQuickPayTest returns test data without using its
 * argument. The class keeps no state, so its calls need no particular order.
 */
using GalneRio.Core.Configuration;
using GalneRio.Core.DAL.API;
using GalneRio.Core.Models;
using GalneRio.Core.Models.Payment;
using GalneRio.Core.Resources;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public class PaymentServices : IPaymentServices
    {
        public PaymentServices()
        {
        }

        public async Task<InitialPaymentDTO> GetInitialPaymentInfo(string LoanNumber)
        {
            // Both conditions must hold: the environment setting must equal "DEMO" exactly and the
            // loan number must be exactly "5000014223". Any other loan, even in DEMO, goes to the
            // API.
            if (ConfigurationManager.GetConfigurationSettings("environment") == "DEMO" && LoanNumber == "5000014223")
            {
                return APIManager.GetInitialPaymentInfoTest();
            }
            else
            {
                return await APIManager.GetInitialPaymentInfo(LoanNumber);
            }
        }

        public async Task<ValidatePaymentResponse> ValidatePaymentInfo(ValidatePaymentInfo validatePaymentInfo)
        {
            return await APIManager.ValidatePaymentInfo(validatePaymentInfo);
        }

        public async Task<InsertUserPaymentResult> InsertUserPayment(InsertUserPaymentDTO insertUserPaymentDTO)
        {
            return await APIManager.InsertUserPayment(insertUserPaymentDTO);
        }

        public async Task<WalletResult> GetUserWallets(string LoanNumber)
        {
            return await APIManager.GetUserWalletList(LoanNumber);
        }

        public async Task<QuickPayDTO> GetQuickPay(string LoanNumber)
        {
            return await APIManager.GetQuickPay(LoanNumber);
        }

        /// <summary>
        /// Ignores LoanNumber and returns the test quick-pay data directly from
        /// APIManager.GetQuickPayTest.
        /// </summary>
        public async Task<QuickPayDTO> GetQuickPayTest(string LoanNumber)
        {
          return APIManager.GetQuickPayTest();
        }

        public async Task<WalletDTO> GetUserWallet(int? WalletID)
        {
            return await APIManager.GetUserWallet(WalletID);
        }

        public async Task<QuickPayResponse> MakeQuickPay(string LoanNumber)
        {
            return await APIManager.MakeQuickPay(LoanNumber);
        }

        public async Task<QuickPayResponse> MakeQuickPay2(MakeQuickPayRequest makeQuickPayRequest)
        {
            return await APIManager.MakeQuickPay2(makeQuickPayRequest);
        }

        public async Task<InsertUserPaymentResult> InsertPayment(InsertUserPaymentDTO insertUserPaymentDTO)
        {
            return await APIManager.InsertPayment(insertUserPaymentDTO);
        }

        public async Task<RoutingNumberResult> ValidateRoutingNumber(string RoutingNumber)
        {
            return await APIManager.ValidateRoutingNumber(RoutingNumber);
        }

        public async Task<IList<LoanActivities>> GetPaymentHist(string LoanNumber)
        {
            return await APIManager.GetPaymentHistory(LoanNumber);
        }
    }
}
