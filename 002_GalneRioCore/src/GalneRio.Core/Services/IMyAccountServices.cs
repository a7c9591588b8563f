/*
 * Declares async reading of account data and saving of account changes, with success reported as a
 * bool.
 */
using GalneRio.Core.Models;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public interface IMyAccountServices
    {
        Task<MyAccountDTO> GetMyAccount();

        Task<bool> SaveMyAccount(MyAccount myAccount);
    }
}
