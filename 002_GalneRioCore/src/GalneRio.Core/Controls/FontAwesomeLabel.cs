using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
    /// <summary>
    /// A label that draws its text with the FontAwesome font (the glyphs are in <see cref="Icon"/>)
    /// </summary>
    public class FontAwesomeLabel : Label
    {
        /// <summary>
        /// Name of the font file (Assets/Fonts/{Typeface}.otf on Android)
        /// </summary>
        public static string Typeface = "FontAwesome";
    }
}
