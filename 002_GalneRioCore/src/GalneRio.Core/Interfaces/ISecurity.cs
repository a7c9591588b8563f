/*
 * Declares fingerprint authentication plus saving, deleting and asynchronously reading stored
 * credentials; saving reports success as a bool.
 */
using System.Threading.Tasks;
using GalneRio.Core.Models;

namespace GalneRio.Core.Interfaces
{
	public interface ISecurity
	{
		Task<bool> AuthenticateFingerprint();
		bool SaveCredentials(string userName, string password);
		void DeleteCredentials();
        Task<Credentials> GetCredentials();
	}
}
