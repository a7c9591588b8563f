namespace GalneRio.Core.Models
{
    /// <summary>
    /// An alert to show to the user (see ErrorHandler.DisplayAlert)
    /// </summary>
    public class DisplayAlertMessage : ErrorObject
    {
    }
}
