using Xamarin.Forms;

namespace GalneRio.Core.Views
{
    public partial class PayVerificationPage : ContentPage
    {
    }
}
