/*
 * Subclasses ListView without adding any members, so it only gives the list a distinct type.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    public class CustomListViewWithScroll : ListView
    {
    }
}
