/*
 * Passes the app version, sign-in, user-name check and log entry calls straight to APIManager and
 * returns its results unchanged.
 */
using GalneRio.Core.DAL.API;
using GalneRio.Core.Models;
using GalneRio.Core.Services.Login;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public class UserAccountServices : IUserAccountServices
    {
        public UserAccountServices()
        {
        }

        public async Task<AppVersion> GetAppVersion()
        {
            return await APIManager.GetAppVersion();
        }

        /// <summary>
        /// Returns whatever string APIManager.AuthenticateUser produces for the account.
        /// </summary>
        public async Task<string> AuthenticateUser(UserAccount useraccount)
        {
            return await APIManager.AuthenticateUser(useraccount);
        }

        public async Task<bool> ValidateUserName(string UserName)
        {
            return await APIManager.ValidateUserName(UserName);
        }

        public async Task<APIResponse> CreateLogEntry(LoggingRequest loggingRequest)
        {
            return await APIManager.CreateLogEntry(loggingRequest);
        }
    }
}
