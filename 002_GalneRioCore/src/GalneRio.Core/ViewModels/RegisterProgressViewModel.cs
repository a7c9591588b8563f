/*
 * Exposes the registration step as RegisterStatus and derives ConfirmIdentityColor from it, so
 * setting the status also refreshes the color that views bind to.
 */
using System.ComponentModel;
using System.Windows.Input;
using GalneRio.Core.Models;
using GalneRio.Core.Utilities;
using GalneRio.Core.Views;
using GalneRio.Utilities;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class RegisterProgressViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        DisplayAlertMessage _displayAlertMessage;
        string registerStatus;
        private ICommand changeProgressCommand;
        Color confirmIdentityColor;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public INavigation Navigation { get; set; }

        /// <summary>
        /// After notifying for the status, the setter assigns ConfirmIdentityColor, which raises
        /// its own change with the color for the new status.
        /// </summary>
        public string RegisterStatus { get { return registerStatus; } set { registerStatus = value; OnPropertyChanged(nameof(RegisterStatus)); ConfirmIdentityColor = GetConfirmIdentityColor(value); } }

        public ICommand ChangeProgressCommand { get { return changeProgressCommand; } }
        public Color ConfirmIdentityColor
        {
            get { return confirmIdentityColor; }
            set
            {
                // The assigned value is discarded and the color is always recomputed from
                // RegisterStatus, so assigning it directly only re-raises the notification.
                confirmIdentityColor = GetConfirmIdentityColor(RegisterStatus);
                OnPropertyChanged(nameof(ConfirmIdentityColor));
            }
        }

        private string token = string.Empty;

        public RegisterProgressViewModel(INavigation navigation) => Navigation = navigation;

        private Color GetConfirmIdentityColor(string registerStatus)
        {
            // This is an exact, case-sensitive match, and any other status, including null or
            // empty, yields the second color.
            if (registerStatus == "ConfirmIdentity")
            {
                return Color.FromHex("#F7901D");// Orange
            }
            else
            {
                return Color.FromHex("#ffb347");  // Light Orange
            }

        }
    }
}
