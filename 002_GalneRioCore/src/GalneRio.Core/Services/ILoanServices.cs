/*
 * Declares loan operations: synchronous loan and loan-number lists, async loading and saving of
 * edit data, offers looked up by loan number, and recording a user's response to an offer.
 */
using GalneRio.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public interface ILoanServices
    {
        List<Loan> GetLoans();
        List<string> GetLoanNumbers();
        Task<LoanEdit> GetLoanEditData();
        Task<bool> SaveLoanEditData(LoanEdit loanEdit);
        Task<List<LoanOfferDetail>> GetQualifyOfferByLoanNumber(string LoanNumber);
        Task<LoanOfferUserResponse> UpdateMarketingLoanOfferUserResponse(MarketingLoanOfferUser marketingLoanOfferUser);
    }
}
