/*
 * Lists three loan categories, with Suprime as the default zero value.
 */
namespace GalneRio.Core.Enumerator
{
    public enum LoanTypes
    {
        Suprime,
        Prime,
        Heloc
    }
}
