/*
 * Loads a font file from the app's assets and applies it to the Android text view behind a Forms
 * label, once, when the renderer first attaches to an element.
 */
namespace GalneRio.Droid.CustomRenderer
{
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using GalneRio.Core.Controls;
	using GalneRio.Droid.CustomRenderer;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;

	public class FontAwesomeLabelRenderer : LabelRenderer
	{
		public FontAwesomeLabelRenderer()
			: base(Android.App.Application.Context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			if (e.OldElement == null)
			{
				// The asset path is built as Fonts/ plus FontAwesomeLabel.Typeface plus .otf, so a
				// Typeface value of Icons would load Fonts/Icons.otf.
				this.Control.Typeface = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "Fonts/" + FontAwesomeLabel.Typeface + ".otf");
			}
		}
	}
}
