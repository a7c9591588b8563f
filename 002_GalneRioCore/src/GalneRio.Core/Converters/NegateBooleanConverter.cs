using GalneRio.Core.Helper;

namespace GalneRio.Core.Converters
{
    /// <summary>
    /// bool -> !bool (x:Key="inverter" in the thank-you popups)
    /// </summary>
    public class NegateBooleanConverter : InverseBoolConverter
    {
    }
}
