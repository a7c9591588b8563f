/*
 * Code-behind for a XAML resource dictionary; InitializeComponent loads its entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Test.Mobile.Resources
{
    public partial class CommonResourceDictionary : ResourceDictionary
    {
        public CommonResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
