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
                string text = Regex.Replace(entry.Text, "[^0-9]", "");
                if (!string.IsNullOrEmpty(text))
                {
                    text = text.Length > 10 ? text.Substring(0, 10) : text;
                    text = string.Format("{0:(###) ###-####}", double.Parse(text));
                }

                ((Entry)sender).Text = text;
            }
        }
    }
}
