/*
 * Pairs a message with a LogLevel; an unset Level holds the enum's zero value.
 */
using GalneRio.Core.Enumerator;

namespace GalneRio.Core.Models
{
    public class LoggingRequest
    {
        public LogLevel Level { get; set; }
        public string Message { get; set; }
    }
}
