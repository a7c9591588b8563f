/*
 * Keeps an Entry's text within MaxLength by removing the last character whenever a change pushes
 * it past the limit.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace GalneRio.Core.Behaviors
{
    public class EntryLengthValidator : Behavior<Entry>
    {
        /// <summary>
        /// Defaults to 0, and at 0 any typed text is trimmed away until the Entry is empty.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;

            if (entry.Text != null && entry.Text.Length > MaxLength)
            {
                string text = entry.Text;
                // Drops one character per event; the Text assignment re-raises TextChanged, so a
                // longer overshoot shrinks step by step.
                text = text.Remove(text.Length - 1);
                entry.Text = text;
            }
        }
    }
}
