/*
 * Response envelope: the Wallet plus the response code, error message and success flag.
 */
namespace GalneRio.Core.Models.Payment
{
    public class WalletDTO
    {
        public Wallet Wallet { get; set; }
        public int ResponseCode { get; set; }
        public object ErrorMessage { get; set; }
        public bool Succeded { get; set; }
    }
}
