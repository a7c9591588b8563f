namespace GalneRio.Core.Controls
{
    /// <summary>
    /// Entry whose keyboard return key is set by <see cref="CustomEntry.ReturnType"/> (see CustomEntryRendererV2)
    /// </summary>
    public class CustomEntryV2 : CustomEntry
    {
    }
}
