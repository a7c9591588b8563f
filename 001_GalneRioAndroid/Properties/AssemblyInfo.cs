using GalneRio.Core.Controls;
using GalneRio.Droid;
using GalneRio.Droid.CustomRenderer;
using GalneRio.Droid.Renderer;
using Xamarin.Forms;

[assembly: Dependency(typeof(CalculateTextWidth_Android))]

[assembly: ExportRenderer(typeof(GradientColorStack), typeof(GradientColorStackRenderer))]
[assembly: ExportRenderer(typeof(NavigationPageGradientHeader), typeof(NavigationPageGradientHeaderRenderer))]
[assembly: ExportRenderer(typeof(FontAwesomeLabel), typeof(FontAwesomeLabelRenderer))]
[assembly: ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]
[assembly: ExportRenderer(typeof(CustomEntryV2), typeof(CustomEntryRendererV2))]
[assembly: ExportRenderer(typeof(DatePicker), typeof(TALDARENDatePickerRenderer))]
