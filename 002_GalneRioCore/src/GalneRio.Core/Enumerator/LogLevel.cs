/*
 * Orders log severities from Trace upward, ending with None.
 */
namespace GalneRio.Core.Enumerator
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical,
        None
    }
}
