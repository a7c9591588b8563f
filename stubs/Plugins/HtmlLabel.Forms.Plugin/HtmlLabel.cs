// Stands in for Xam.Plugin.HtmlLabel's HtmlLabel (assembly HtmlLabel.Forms.Plugin, not served): a Label whose text is
// HTML; only the Label members are used, and nothing draws here.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
