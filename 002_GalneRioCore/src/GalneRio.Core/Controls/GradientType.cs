namespace GalneRio.Core.Controls
{
    /// <summary>
    /// Preset colours of a <see cref="GradientColorStack"/>
    /// </summary>
    public enum GradientType
    {
        None,
        Yellow,
        Blue,
        Green
    }
}
