/*
 * Fetches and saves the user's account through APIManager.
 */
using GalneRio.Core.DAL.API;
using GalneRio.Core.Models;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public class MyAccountServices : IMyAccountServices
    {
        public MyAccountServices()
        {
        }

        public async Task<MyAccountDTO> GetMyAccount()
        {
            return await APIManager.GetAccountInfo();
        }

        public async Task<bool> SaveMyAccount(MyAccount myAccount)
        {
            APIResponse response = await APIManager.SaveMyAccount(myAccount);
            // True only when a response came back and its status is missing or has code "200".
            return response != null && (response.Status == null || response.Status.code == "200");
        }
    }
}
