/*
 * Loan operations for the app. Lists and the edit form are read from the local SQLite cache
 * through LocalDataManager, while saving edits and the marketing offer calls go to the server
 * through APIManager. Each call creates its own LocalDataManager.
 */
using GalneRio.Core.DAL.API;
using GalneRio.Core.Models;
using GalneRio.Core.Utilities;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public class LoanServices : ILoanServices
    {
        public LoanServices()
        {
        }

        /// <summary>
        /// Builds one Loan per cached row, named by its property street; the list is empty when
        /// nothing is cached.
        /// </summary>
        public List<Loan> GetLoans()
        {
            return GetLoanData()
                .Select(loanData => new Loan { Name = loanData.PropertyStreet, LoanNumber = loanData.LoanNumber })
                .ToList();
        }

        public List<string> GetLoanNumbers()
        {
            return GetLoanData().Select(loanData => loanData.LoanNumber).ToList();
        }

        /// <summary>
        /// Copies the cached row of the user's current loan (address, phones, QuickPay) into a
        /// LoanEdit; null when that loan is not cached.
        /// </summary>
        public async Task<LoanEdit> GetLoanEditData()
        {
            var LoanNumber = await UserUtil.GetLoanNumber();

            LocalDataManager localDataManager = new LocalDataManager();
            LoanDataLD loanData = await localDataManager.GetLoanDataLOCAL(LoanNumber);
            if (loanData == null)
            {
                return null;
            }

            return new LoanEdit
            {
                LoanNumber = loanData.LoanNumber,
                Attention = loanData.Attention,
                Street = loanData.PropertyStreet,
                City = loanData.PropertyCity,
                State = loanData.PropertyState,
                ZipCode = loanData.PropertyZipCode,
                HomePhone = loanData.HomePhone,
                WorkPhone = loanData.WorkPhone,
                CellPhone = loanData.CellPhone,
                Fax = loanData.Fax,
                QuickPay = loanData.QuickPay
            };
        }

        public async Task<bool> SaveLoanEditData(LoanEdit loanEdit)
        {
            APIResponse response = await APIManager.SaveLoanEdit(loanEdit);
            // True only when a response came back and its status is missing or has code "200".
            return response != null && (response.Status == null || response.Status.code == "200");
        }

        public async Task<List<LoanOfferDetail>> GetQualifyOfferByLoanNumber(string LoanNumber)
        {
            return await APIManager.GetQualifyOfferByLoanNumber(LoanNumber);
        }

        public async Task<LoanOfferUserResponse> UpdateMarketingLoanOfferUserResponse(MarketingLoanOfferUser marketingLoanOfferUser)
        {
            return await APIManager.UpdateMarketingLoanOfferUserResponse(marketingLoanOfferUser);
        }

        /// <summary>
        /// Reads every cached loan row synchronously for the two list methods above.
        /// </summary>
        private List<LoanDataLD> GetLoanData()
        {
            LocalDataManager localDataManager = new LocalDataManager();
            List<LoanDataLD> LoanDataLD = null;

            // Runs the async read on a pool thread and blocks the calling thread until it
            // finishes, so the list methods can stay synchronous.
            Task.Run(async () => {
                LoanDataLD = await localDataManager.GetAllLoanData();
            }).Wait();

            // A null result becomes an empty list, so callers never get null.
            return LoanDataLD ?? new List<LoanDataLD>();
        }
    }
}
