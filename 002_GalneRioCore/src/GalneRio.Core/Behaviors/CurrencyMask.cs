/*
 * Formats an Entry's text against a mask as the user types. In the mask, each 'X' is a free slot
 * and every other character is a literal that gets inserted at its index. Setting Mask rebuilds
 * the literal-position map, and the TextChanged handler reads that map.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace GalneRio.Core.Behaviors
{
    public class CurrencyMask : Behavior<Entry>
    {
        // Private values

        private IDictionary<int, char> _positions;
        private string _mask = "";

        // Public values

        public string Mask
        {
            get => _mask;
            set
            {
                _mask = value;
                // Rebuilds the map on every assignment, so the handler always works from the
                // current mask; an empty or null mask disables formatting.
                SetPositions();
            }
        }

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

        private void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;

                return;
            }

            var dict = new Dictionary<int, char>();

            for (var i = 0; i < Mask.Length; i++)
            {
                if (Mask[i] != 'X') dict.Add(i, Mask[i]);
            }

            _positions = dict;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;
            var text = entry.Text;

            if (string.IsNullOrWhiteSpace(text) || _positions == null) return;

            // Text is longer than the mask
            if (text.Length > _mask.Length)
            {
                // Removes only the last character, but assigning Text raises TextChanged again, so
                // a paste that overshoots by several characters is trimmed one character per pass.
                entry.Text = text.Remove(text.Length - 1);

                return;
            }

            // Apply all positions
            foreach (var position in _positions)
            {
                if (text.Length >= position.Key + 1)
                {
                    var value = position.Value.ToString();

                    // Example: mask "XXX-XXXX" gives {3:'-'}. Text "1234" has '4' at index 3, so
                    // '-' is inserted, giving "123-4". On the re-raised event, '-' already sits at
                    // index 3, so the text stays unchanged.
                    if (text.Substring(position.Key, 1) != value) text = text.Insert(position.Key, value);
                }
            }

            // Checking if the value of the entry has been changed
            if (entry.Text != text) entry.Text = text;
        }
    }

}
