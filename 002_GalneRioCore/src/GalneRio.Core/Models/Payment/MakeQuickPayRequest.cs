/*
 * Quick payment request: the loan number plus three DoNotApply flags for CCF, additional principal
 * and additional escrow.
 */
namespace GalneRio.Core.Models.Payment
{
    public class MakeQuickPayRequest
    {
        public string LoanNumber { get; set; }
        public bool DoNotApplyCCF { get; set; }
        public bool DoNotApplyAdditionalPrincipal { get; set; }
        public bool DoNotApplyAdditionalEscrow { get; set; }
    }
}
