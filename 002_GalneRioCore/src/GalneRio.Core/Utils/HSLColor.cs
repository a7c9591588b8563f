namespace GalneRio.Core.Utils
{
    /// <summary>
    /// A colour given by hue, saturation and luminosity (each 0 to 1)
    /// </summary>
    public class HSLColor
    {
        public double Hue { get; set; }
        public double Saturation { get; set; }
        public double Luminosity { get; set; }
    }
}
