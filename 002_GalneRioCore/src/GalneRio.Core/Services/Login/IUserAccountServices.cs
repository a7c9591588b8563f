/*
 * Declares async login-related calls: app version lookup, user authentication returning a string,
 * user name validation and log entry creation.
 */
using GalneRio.Core.Models;
using System.Threading.Tasks;

namespace GalneRio.Core.Services.Login
{
    public interface IUserAccountServices
    {
        Task<AppVersion> GetAppVersion();

        Task<string> AuthenticateUser(UserAccount useraccount);

        Task<bool> ValidateUserName(string UserName);

        Task<APIResponse> CreateLogEntry(LoggingRequest loggingRequest);
    }
}
