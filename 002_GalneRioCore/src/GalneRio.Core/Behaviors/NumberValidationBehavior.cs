/*
 * Colors an Entry's text red while its value does not parse as an int and restores the default
 * color when it does, without changing the text.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Behaviors
{
    public class NumberValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            int index;
            // Empty text, decimals like "12.5", and values beyond int range such as "3000000000"
            // fail the parse and turn red.
            bool isValid = int.TryParse(args.NewTextValue, out index);
            ((Entry)sender).TextColor = isValid ? Color.Default : Color.Red;
        }
    }
}
