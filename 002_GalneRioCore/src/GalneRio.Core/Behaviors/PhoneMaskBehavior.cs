/*
 * Reformats an Entry's text as a phone number when the Entry loses focus. Spaces, parentheses,
 * plus and minus signs are stripped first. Ten or eleven digits are then laid out as "(AAA)
 * BBB-CCCC", with any eleventh leading digit kept in front, and any other input empties the field.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace GalneRio.Core.Behaviors
{
    
    public class PhoneMaskBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Unfocused += Bindable_Unfocused;
            
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.Unfocused -= Bindable_Unfocused;
        }

        private void Bindable_Unfocused(object sender, FocusEventArgs e)
        {
            Entry entry = (Entry)sender;
            

            if (!string.IsNullOrEmpty(entry.Text))
            {
                // Clean Namber before format
                string text = Regex.Replace(entry.Text, @"[\s()+-]", "");
                // After stripping, only all-digit strings of length 10 or 11 pass; letters, dots,
                // or a 9-digit number clear the text.
                if (!Regex.IsMatch(text, "^[0-9]*$") || text.Length < 10 || text.Length > 11)
                {
                    // not numeric, or not a phone number
                    text = string.Empty;
                }
                else
                {
                    // an 11-digit number keeps its leading (country) digit before the area code
                    int start = text.Length - 10;
                    // Example: "1 (555) 123-4567" strips to "15551234567", start is 1, and the
                    // result is "1 (555) 123-4567"; "5551234567" gives start 0 and "(555)
                    // 123-4567".
                    text = (start > 0 ? text.Substring(0, start) + " " : "") + string.Format("({0}) {1}-{2}", text.Substring(start, 3), text.Substring(start + 3, 3), text.Substring(start + 6, 4));
                }

                entry.Text = text;
            }
        }
    }
}
