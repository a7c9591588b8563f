namespace GalneRio.Core.Controls
{
    /// <summary>
    /// An item of a <see cref="TALDARENPicker"/>: the text shown and the value it stands for
    /// </summary>
    public class TALDARENPickerListItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
