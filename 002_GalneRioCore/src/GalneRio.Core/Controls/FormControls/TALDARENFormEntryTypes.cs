/*
 * Defines keyboard return-key actions and the kinds of input a form entry can be set to.
 */
using GalneRio.Core.Behaviors;
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    public enum ReturnType
    {
        Go,
        Next,
        Done,
        Send,
        Search
    }

    public enum TALDARENFormEntryType
    {
        General,
        Email,
        Phone,
        Numeric,
        LoanNumber,
        ZipCode,
        Url
    }
}
