/*
 * Declares synchronous retrieval of loan lists, either unfiltered or by loan number, including a
 * GetMyLoansDEMOLOCAL variant.
 */
namespace GalneRio.Core.Services
{
    using GalneRio.Core.Models;
    using System.Collections.Generic;

    public interface IMyLoansServices
    {
        List<MyLoan> GetMyLoans();

        List<MyLoan> GetMyLoansDEMOLOCAL (string LoanNumber);

        List<MyLoan> GetMyLoans (string LoanNumber);
    }
}
