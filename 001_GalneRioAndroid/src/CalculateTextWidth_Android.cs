/*
 * Measures how wide a string will draw, using the paint of a throwaway TextView, and returns that
 * width in scale-independent units. Dividing by the scaled density means the result follows the
 * user's font-size setting as well as screen density.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Xamarin.Forms;
using GalneRio.Core.Controls;
using GalneRio.Droid;
using Android.Content.Res;
using Android.Text;
using Plugin.CurrentActivity;

namespace GalneRio.Droid
{
    public class CalculateTextWidth_Android : CalculateTextWidth
    {
		public CalculateTextWidth_Android() {}

        public double calculateWidth(string text)
        {
            Rect bounds = new Rect();
            TextView textView = new TextView(Forms.Context);
            Paint paint = textView.Paint;
            // This measures the tight pixel box around the glyphs themselves. An empty string
            // gives a width of zero, and text must not be null because text.Length is read for the
            // end index.
            paint.GetTextBounds(text, 0, text.Length, bounds); 

            int width = bounds.Width();

            DisplayMetrics displayMetrics = CrossCurrentActivity.Current.Activity.ApplicationContext.Resources.DisplayMetrics;

            // Pixels become scale-independent units here. For example, 60 pixels at a scaled
            // density of 2.0 returns 30.
            return width / displayMetrics.ScaledDensity;
        }
    }
}
