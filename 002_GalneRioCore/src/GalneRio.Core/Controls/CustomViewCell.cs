/*
 * Subclasses ViewCell without adding any members, so it only gives the cell a distinct type.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    public class CustomViewCell : ViewCell
    {
    }
}
