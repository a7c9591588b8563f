/*
 * Declares a single contract that returns a width measurement for a text string.
 */
namespace GalneRio.Core.Controls
{
    public interface CalculateTextWidth
    {
        double calculateWidth(string text);
    }
}
