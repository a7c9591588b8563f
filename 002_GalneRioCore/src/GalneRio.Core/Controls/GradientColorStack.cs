/*
 * StackLayout that carries gradient settings as plain, non-bindable properties; nothing here draws
 * them.
 */
using Xamarin.Forms;

namespace GalneRio.Core.Controls
{
	public class GradientColorStack : StackLayout
	{
		public Color StartColor { get; set; }

		public Color EndColor { get; set; }

		public CornerRadius CornerRadius { get; set; }

		public string GradientOrientation { get; set; }

		public GradientType BackgroundType { get; set; }
	}
}
