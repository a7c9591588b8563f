/*
 * Declares reading and setting the current culture through CultureInfo.
 */
namespace GalneRio.Core.Interfaces
{
    using System.Globalization;

    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
