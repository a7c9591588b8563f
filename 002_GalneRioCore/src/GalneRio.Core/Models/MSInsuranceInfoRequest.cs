/*
 * Adds a loan number string to the members inherited from FiServBaseRequest.
 */
namespace GalneRio.Core.Models
{
    public class MSInsuranceInfoLoanRequest : FiServBaseRequest
    {
        public string LoanNumber { get; set; }

    }
}
