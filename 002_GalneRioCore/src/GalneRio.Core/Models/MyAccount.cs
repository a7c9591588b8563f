namespace GalneRio.Core.Models
{
    /// <summary>
    /// The account as the user saves it (same shape as the MyAccountDTO the server returns)
    /// </summary>
    public class MyAccount : MyAccountDTO
    {
    }
}
