/*
 * Lists three log message categories, with Fatal as the default zero value.
 */
namespace GalneRio.Core.Enumerator
{
    public enum LogMessageType
    {
        Fatal,
        Trace,
        Warning
    }
}
