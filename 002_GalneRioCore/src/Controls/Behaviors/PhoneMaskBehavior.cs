using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace GalneRio.Core.Behaviors
{
    public class PhoneMaskBehavior : Behavior<Entry>
    {
        #region Overrides

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            bindable.Unfocused += HandleUnfocused;

            base.OnAttachedTo(bindable);
        }

        #endregion

        #region Event Handlers

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
        }

        void HandleUnfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if(!string.IsNullOrEmpty(entry.Text))
            {
                string input = entry.Text;
                input = input.Replace("(","").Replace(")","").Replace("-","");
                var match = Regex.Match(input, @"^[0-9+-]*$");
                if (match.Success == false)
                {
                    // no match which means it's not numeric
                    entry.Text = string.Empty;
                    return;
                }

                if(input.Length < 10 || input.Length > 11)
                {
                    entry.Text = string.Empty;
                }
                else
                {
                    entry.Text = string.Format("({0}) {1}-{2}", input.Substring(0, 3), input.Substring(3, 3), input.Substring(6, 4));
                }
            }
        }

        #endregion
    }
}
