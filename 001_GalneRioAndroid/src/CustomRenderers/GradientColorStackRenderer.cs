namespace GalneRio.Droid.CustomRenderer
{
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.Runtime;
	using Android.Support.V4.View;
	using Android.Views;
	using GalneRio.Core.Controls;
	using GalneRio.Droid.CustomRenderer;
	using Rg.Plugins.Popup.Droid.Renderers;
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;
	using Color = Xamarin.Forms.Color;
	using Drawable = Android.Graphics.Drawables.Drawable;

	/*Must be public - needed to link renderer to the control at app startup
    this will make the application use custom renderer whenever the control is applied */
	public class GradientColorStackRenderer : VisualElementRenderer<StackLayout>
	{
		public GradientColorStackRenderer()
			: base(Android.App.Application.Context)
		{
		}

		Color StartColor { get; set; }

		Color EndColor { get; set; }

		CornerRadius CornerRadius { get; set; }

		string GradientOrientation { get; set; }

		/// <summary>
		/// Draws a hairline rounded-rectangle outline of the given size; cornerRadius is in dp and
		/// is converted to pixels for both axes.
		/// </summary>
		Canvas DrawOutline(Canvas canvas, int width, int height, float cornerRadius)
		{
			using (var paint = new Paint { AntiAlias = true })
			{
				using (var path = new Android.Graphics.Path())
				{
					using (Android.Graphics.Path.Direction direction = Android.Graphics.Path.Direction.Cw)
					{
						using (Paint.Style style = Paint.Style.Stroke)
						{
							using (var rect = new RectF(0, 0, width, height))
							{
								float radiusX = Forms.Context.ToPixels(cornerRadius);
								float radiusY = Forms.Context.ToPixels(cornerRadius);

								path.AddRoundRect(rect, radiusX, radiusY, direction);

								// A stroke width of 0 draws a one-pixel hairline at any density.
								paint.StrokeWidth = 0;
								paint.SetStyle(style);

								canvas.DrawPath(path, paint);

								return canvas;
							}
						}
					}
				}
			}
		}

		protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
		{
			base.OnElementChanged(e);

			// Set up only on first attach; a renderer moved to another element, or detached, keeps
			// its current background.
			if (e.OldElement != null || this.Element == null)
			{
				return;
			}


			// Any failure here, such as an element that is not a GradientColorStack, leaves the
			// layout's default background.
			try
			{
				var selectedElement = e.NewElement as GradientColorStack;

				StartColor = selectedElement.StartColor;
				EndColor = selectedElement.EndColor;
				// Only the exact string "Vertical" gives top-to-bottom; any other value, null
				// included, gives a left-to-right gradient.
				GradientOrientation = selectedElement.GradientOrientation;
				CornerRadius = 6;

				//Create a GradientDrawable. This will allow us to create a <shape type="rectangle">
				var gradient = new GradientDrawable(GradientOrientation == "Vertical" ? GradientDrawable.Orientation.TopBottom : GradientDrawable.Orientation.LeftRight,
							new[]
						   {
								StartColor.ToAndroid().ToArgb(), // start color
								EndColor.ToAndroid().ToArgb()    // end color
						   });
				//Set the GradientDrawable as the background of this layout.
				ViewCompat.SetBackground(this, gradient);
			}
			catch (Exception)
			{
			}
		}


	}
}
