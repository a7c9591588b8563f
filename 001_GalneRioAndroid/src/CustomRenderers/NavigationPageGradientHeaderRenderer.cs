namespace GalneRio.Droid.CustomRenderer
{
	using Android.App;
	using Android.Content;
	using Android.Graphics.Drawables;
	using GalneRio.Core.Controls;
	using GalneRio.Droid.CustomRenderer;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;

	/*Must be public - needed to link renderer to the control at app startup
    this will make the application use custom renderer whenever the control is applied */
	public class NavigationPageGradientHeaderRenderer : NavigationRenderer
	{
		public NavigationPageGradientHeaderRenderer(Context context)
				: base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
		{
			base.OnElementChanged(e);

			// Only the first attach sets the bar; a reused renderer keeps the gradient it already
			// set.
			if (e.OldElement != null || this.Element == null)
			{
				return;
			}

			// The context must be MainActivity. RightLeft starts at the right edge, so RightColor
			// shows on the right and LeftColor on the left.
			NavigationPageGradientHeader navpage = (NavigationPageGradientHeader)this.Element;

			// this is a ViewGroup - so should be able to load
			((MainActivity)this.Context).SupportActionBar.SetBackgroundDrawable(new GradientDrawable(
								GradientDrawable.Orientation.RightLeft,
								new[]
							   {
									(int)navpage.RightColor.ToAndroid(), // start color
									(int)navpage.LeftColor.ToAndroid()    // end color
							   }));
		}
	}
}
