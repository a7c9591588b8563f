/*
 * One log entry's text plus its context (user, app version, device, OS, session and loan), all as
 * unchecked strings.
 */
namespace GalneRio.Core.Models
{
    public class LoggingMessage
    {
        public string UserName { get; set; }
        public string AppVersion { get; set; }
        public string OS { get; set; }
        public string DeviceModel { get; set; }
        public string OSVersion { get; set; }
        public string Message { get; set; }
        public string SessionID { get; set; }
        public string LoanNumber { get; set; }

    }

}
