/*
 * Lists seven loan states, with Active as the default zero value.
 */
namespace GalneRio.Core.Enumerator
{
    public enum LoanStatus
    {
        Active,
        Inactive,
        Problem,
        Unknown,
        Hold,
        Service_Released,
        Paid_Off
    }
}
