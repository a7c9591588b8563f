using System;

namespace GalneRio.Core.Domains
{
    /// <summary>
    /// The index of the item the user picked in a picker
    /// </summary>
    public class ItemSelectedEventArgs : EventArgs
    {
        public int SelectedIndex { get; set; }
    }
}
