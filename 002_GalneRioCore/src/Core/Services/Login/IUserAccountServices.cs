using GalneRio.Core.Models;
using System.Threading.Tasks;

namespace GalneRio.Core.Services.Login
{
    public interface IUserAccountServices
    {
        Task<string> AuthenticateUser();

        Task<bool> ValidateUserName();

        Task<APIResponse> CreateLogEntry(LoggingRequest loggingRequest);
    }
}
