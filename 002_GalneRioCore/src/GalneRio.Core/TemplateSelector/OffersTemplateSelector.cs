/*
 * Chooses a data template by comparing each item, as a string, with "Xamarin.Forms". A match gets
 * XamarinFormsTemplate, and any other value gets DefaultTemplate.
 */
using Xamarin.Forms;

namespace GalneRio.Core.TemplateSelector
{
    public class OffersTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate XamarinFormsTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A non-string item throws InvalidCastException, while null casts cleanly and falls
            // through to DefaultTemplate.
            string resourceId = (string)item;


            if (resourceId == "Xamarin.Forms")
            {
                return XamarinFormsTemplate;
            }
            else
            {
                return DefaultTemplate;
            }
        }
    }
}
