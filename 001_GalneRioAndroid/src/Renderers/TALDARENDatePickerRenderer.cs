/*
 * Makes the Android date field sit flush in its Forms layout. On first attachment it removes the
 * field's background, zeroes its margins and clears the padding of both the field and the renderer
 * view.
 */
namespace GalneRio.Droid.Renderer
{
	using Android.App;
	using Android.Content;
	using Android.Graphics.Drawables;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using GalneRio.Droid.Renderer;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;

	public class TALDARENDatePickerRenderer : DatePickerRenderer
	{
		public TALDARENDatePickerRenderer()
			: base(Android.App.Application.Context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
		{
			base.OnElementChanged(e);
			if (e.OldElement == null)
			{
				Control.Background = null;
				// The copy keeps the field's width and height settings while the margins are set
				// to zero.
				ViewGroup.MarginLayoutParams margins = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
				margins.SetMargins(0, 0, 0, 0);
				LayoutParameters = margins;
				Control.LayoutParameters = margins;

				Control.SetPadding(0, 0, 0, 0);
				SetPadding(0, 0, 0, 0);
            }
		}
	}
}
