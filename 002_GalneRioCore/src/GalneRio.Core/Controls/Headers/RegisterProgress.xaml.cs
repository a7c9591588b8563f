/*
 * Shows a three-step registration progress header in which each step has a circle, an inner circle
 * and a label. Assigning RegisterStatus stores the string and at once recolours and shows or hides
 * those elements. The current step gets one colour, finished steps a second and pending steps a
 * third.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalneRio.Core.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterProgress : ContentView
    {
        string registerStatus;
        public string RegisterStatus
        {
            get { return registerStatus; }
            // The visuals are reapplied on every assignment, even when the value is unchanged, and
            // no property-change notification is raised.
            set { registerStatus = value; changeStatus(value); }
        }
        /// <summary>
        /// Values assigned to RegisterStatus must match these strings exactly, case included. Any
        /// other value, including null, matches no case and leaves the previous visuals as they
        /// were.
        /// </summary>
        const string CONFIRMIDENTITY = "ConfirmIdentity";
        const string ENSURESECURITY = "EnsureSecurity";
        const string EMAILLINK = "EmailLink";


        public RegisterProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every case sets the colours of all three circles and labels. Visibility is set only
        /// where listed, so an element not named keeps what an earlier state or the XAML gave it.
        /// </summary>
        void changeStatus(string status)
        {
            switch(status)
            {
                case CONFIRMIDENTITY:
                    Circle1.TextColor = Color.FromHex("#0088CE");
                    Circle2.TextColor = Color.FromHex("#9A9A9A");
                    Circle3.TextColor = Color.FromHex("#9A9A9A");
                    // Step 1 swaps its outer circle for the inner one, marking it as the active
                    // step.
                    Circle1.IsVisible = false;
                    InnerCircle1.IsVisible = true;
                    InnerCircle2.IsVisible = false;
                    InnerCircle3.IsVisible = false;
                    
                    //lbls
                    InnerCircle1.TextColor = Color.FromHex("#0088CE");
                    lblConfirmIdentity.TextColor = Color.FromHex("#0088CE");
                    lblEnsureSecurity.TextColor = Color.FromHex("#9A9A9A");
                    lblEmailLink.TextColor = Color.FromHex("#9A9A9A");
               break;
                case ENSURESECURITY:
                    Circle1.TextColor = Color.FromHex("#57B947");
                    Circle2.TextColor = Color.FromHex("#0088CE");
                    Circle3.TextColor = Color.FromHex("#9A9A9A");
                    InnerCircle1.IsVisible = true;
                    InnerCircle2.IsVisible = true;
                    Circle1.IsVisible = false;
                    Circle2.IsVisible = false;
                    InnerCircle3.IsVisible = false;
                      
                    // Step 1 takes the finished colour and step 2 the current colour.
                    InnerCircle1.TextColor = Color.FromHex("#57B947");
                    InnerCircle2.TextColor = Color.FromHex("#0088CE");
                    lblConfirmIdentity.TextColor = Color.FromHex("#57B947");
                    lblEnsureSecurity.TextColor = Color.FromHex("#0088CE");
                    lblEmailLink.TextColor = Color.FromHex("#9A9A9A");
                break;
                case EMAILLINK:
                    // No inner-circle colours are set here, so InnerCircle1 and InnerCircle2 keep
                    // the colours from an earlier state.
                    Circle1.TextColor = Color.FromHex("#57B947");
                    Circle2.TextColor = Color.FromHex("#57B947");
                    Circle3.TextColor = Color.FromHex("#0088CE");
                    InnerCircle1.IsVisible = true;
                    InnerCircle2.IsVisible = true;
                    InnerCircle3.IsVisible = true;
                    
                    lblConfirmIdentity.TextColor = Color.FromHex("#57B947");
                    lblEnsureSecurity.TextColor = Color.FromHex("#57B947");
                    lblEmailLink.TextColor = Color.FromHex("#0088CE");
                break;
            }
        }
    }
}
