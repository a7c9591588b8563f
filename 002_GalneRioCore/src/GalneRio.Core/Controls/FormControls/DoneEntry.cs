/*
 * Entry subclass that only adds a plain, non-bindable keyboard property.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls.FormControls
{
    public class DoneEntry : Entry
    {
        public Keyboard keyboard { get; set; }

        public DoneEntry()
        {
        }
    }
}
