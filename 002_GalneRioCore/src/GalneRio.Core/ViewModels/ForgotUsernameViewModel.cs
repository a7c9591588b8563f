using System;
using System.Linq;
using System.Windows.Input;
using GalneRio.Core.Models;
using Xamarin.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalneRio.Core.Controls;
using GalneRio.Core.Services;
using GalneRio.Core.Views;
using GalneRio.Core.Views.Authenticate;
using GalneRio.Core.Utilities;
using GalneRio.Core.Resources;
using GalneRio.Utilities;

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// View model for the forgot-username pages. It holds the email/text choice and two
    /// security-question pickers, each of which never offers the question chosen in the other.
    /// </summary>
    public class ForgotUsernameViewModel : INotifyPropertyChanged
    {
        string token = String.Empty;

        bool _forgotPwdEmail;
        bool _forgotPwdText;
        bool _isValid;
        bool _opt1QuesVisible;
        bool _opt2QuesVisible;
        string _secretQuestionForOpt1;
        string _secretQuestionForOpt2;
        // Update Email and Text RadioButtons
        public bool ForgotPwdEmail
        {
            get { return _forgotPwdEmail; }
            set
            {
                _forgotPwdEmail = value;
                OnPropertyChanged("ForgotPwdEmail");
            }
        }

        public bool ForgotPwdText
        {
            get { return _forgotPwdText; }
            set
            {
                _forgotPwdText = value;
                OnPropertyChanged("ForgotPwdText");
            }
        }
        /// <summary>
        /// Each read returns a new list copy, so callers may change it freely.
        /// </summary>
        public IList<string> SecretQuestions
        {
            get { return SecretQuestionsUN.secretquestions.ToList<string>(); }
        }

        // Validations
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                _isValid = value;
            }
        }

        public bool Opt1QuesVisible
        {
            get
            {
                return _opt1QuesVisible;
            }
            set
            {
                _opt1QuesVisible = value;
                OnPropertyChanged("Opt1QuesVisible");
            }
        }

        public bool Opt2QuesVisible
        {
            get
            {
                return _opt2QuesVisible;
            }
            set
            {
                _opt2QuesVisible = value;
                OnPropertyChanged("Opt2QuesVisible");
            }
        }

        public string SecretQuestionForOpt1
        {
            get { return _secretQuestionForOpt1; }
            set
            {
                _secretQuestionForOpt1 = value;
            }
        }

        public string SecretQuestionForOpt2
        {
            get { return _secretQuestionForOpt2; }
            set
            {
                _secretQuestionForOpt2 = value;
            }
        }
        public IList<string> SecretQuestionsOrig
        {

            get { return SecretQuestionsUN.secretquestions.ToList<string>(); }

        }


        IList<string> secretQuestionsOpt1;

        public IList<string> SecretQuestionsOpt1
        {
            // Reads SecretQuestions1, not the backing field, so the setter only raises the change.
            // SecretQuestions1 must be assigned before this setter runs, or bindings get the old
            // list.
            get { return SecretQuestions1.ToArray().ToList<string>(); }
            set
            {
                secretQuestionsOpt1 = value;
                this.OnPropertyChanged("SecretQuestionsOpt1");
            }

        }

        IList<string> secretQuestionsOpt2;
        public IList<string> SecretQuestionsOpt2
        {

            get { return SecretQuestions2.ToArray().ToList<string>(); }
            set
            {
                secretQuestionsOpt2 = value;
                this.OnPropertyChanged("SecretQuestionsOpt2");
            }

        }
        IList<string> SecretQuestions1;
        IList<string> SecretQuestions2;

        public INavigation Navigation { get; set; }
        public ForgotUsernameViewModel(INavigation navigation)
        {
            Navigation = navigation;
            signInTapCommand = new Command(async () => await SignIn());
            continueTapCommand = new Command(async () => await ForgotUsernamePt2());
            cancelTapCommand = new Command(async () => await Cancel());
            rbEmailTapCommand = new Command(ToggleRadioButtons);
            // Besides setting the pickers, these fill SecretQuestions2 and SecretQuestions1 with
            // the full list. Until then the SecretQuestionsOpt1/Opt2 getters fail on a null list,
            // so keep these ahead of any read of them.
            SecretQuestion1 = "Select";
            SecretQuestion2 = "Select";

            ForgotPwdEmail = false;
            ForgotPwdText = false;

        }

        #region Bindable Page 2 Controls



        // Used by both Opt1 and 2
     

        string userName;
        string secretQuestion1;
        string secretQuestion2;
        bool securityAnswer1Enabled;
        bool securityAnswer2Enabled;
        string secretAnswer1;
        string secretAnswer2;


        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }
        public string SecretQuestion1
        {
            get { return secretQuestion1; }
            set
            {
                // need this for picker setting
                if (value == null) return;
                secretQuestion1 = value;
                // Visible only for the exact text "Security Questions"; any other choice hides it.
                this.Opt1QuesVisible = (value == "Security Questions");
                SecretQuestionForOpt1 = "What was your high school mascot?";
                // Going back to "Select" frees this question, so the other picker gets the full
                // list again.
                if (value == "Select")
                {
                    SecretQuestions2 = this.SecretQuestionsOrig;
                    SecretQuestionsOpt2 = SecretQuestionsOrig;
                }
                if (value != "Select")
                {
                    // Any failure while syncing the other picker is swallowed, so the answer field
                    // below is still enabled and focused.
                    try
                    {
                        // Runs only while the other picker still offers this question. That list
                        // is rebuilt as the full list minus this choice, so both pickers can never
                        // hold the same question.
                        if (SecretQuestions2.Contains(value))
                        {
                            // tell other Opt Page to set proper picker value and
                            // deactivate secretQuestion1, else - we have a loop with list fixup in custompicker
                            SecretQuestionsOpt2 = SecretQuestionsOrig;
                            SecretQuestions2 = this.SecretQuestionsOrig;
                            // Saved before the list swap so the other picker can be told to
                            // reselect it and its value can be restored afterwards.
                            string OldValue = SecretQuestion2;
                            // SecretQuestionsOrig builds a new list on every read, so this Remove
                            // leaves the shared source list intact.
                            SecretQuestions2.Remove(value);
                            SecretQuestionsOpt2 = SecretQuestions2.ToArray<string>();
                            MessagingCenter.Send<string,string>("ForgotUserNameOptsPage", "SetPicker2", OldValue);
                            // Reassigning the other question runs its setter, which trims this
                            // picker's list in turn. This stops after one bounce: by then each
                            // list lacks the other's choice, so the Contains check fails. "Select"
                            // and null never bounce.
                            SecretQuestion2 = OldValue;
                        }

                    }
                    catch (Exception)
                    {
                    }
                    SecurityAnswer1Enabled = true;
                    MessagingCenter.Send<string>("ForgotUserNameOptsPage", "SetFocusA1");
                }
                // Raised last, after the other picker has been synced.
                this.OnPropertyChanged("SecretQuestion1");
            }
        }

        /// <summary>
        /// Mirror of SecretQuestion1 with the roles of the two pickers swapped.
        /// </summary>
        public string SecretQuestion2
        {
            get { return secretQuestion2; }
            set
            {
                // need this for picker setting
                if (value == null) return;
                secretQuestion2 = value;
                this.Opt2QuesVisible = (value == "Security Questions");
                SecretQuestionForOpt2 = "What was your high school mascot?";
                if (value == "Select")
                {
                    SecretQuestions1 = this.SecretQuestionsOrig;
                    SecretQuestionsOpt1 = SecretQuestionsOrig;
                }
                if (value != "Select")
                {
                    try
                    {
                        if (SecretQuestions1.Contains(value))
                        {
                            // tell other Opt Page to set proper picker value and
                            // deactivate secretQuestion1, else - we have a loop with list fixup in custompicker
                            SecretQuestionsOpt1 = SecretQuestionsOrig;
                            SecretQuestions1 = this.SecretQuestionsOrig;
                            string OldValue = SecretQuestion1;
                            SecretQuestions1.Remove(value);
                            SecretQuestionsOpt1 = SecretQuestions1.ToArray<string>();
                            MessagingCenter.Send<string,string>("ForgotUserNameOptsPage", "SetPicker1", OldValue);
                            SecretQuestion1 = OldValue;
                        }

                    }
                    catch (Exception)
                    {

                    }
                    SecurityAnswer2Enabled = true;
                    MessagingCenter.Send<string>("ForgotUserNameOptsPage", "SetFocusA2");
                }
                this.OnPropertyChanged("SecretQuestion2");
            }
        }

        public bool SecurityAnswer1Enabled
        {
            get { return securityAnswer1Enabled; }
            set { securityAnswer1Enabled = value; this.OnPropertyChanged("SecurityAnswer1Enabled"); }
        }

        public bool SecurityAnswer2Enabled
        {
            get { return securityAnswer2Enabled; }
            set { securityAnswer2Enabled = value; this.OnPropertyChanged("SecurityAnswer2Enabled"); }
        }




        public string SecretAnswer1
        {
            get { return secretAnswer1; }
            set
            {
                secretAnswer1 = value;
                this.OnPropertyChanged("SecretAnswer1");
            }
        }

        public string SecretAnswer2
        {
            get { return secretAnswer2; }
            set
            {
                secretAnswer2 = value;
                this.OnPropertyChanged("SecretAnswer2");
            }
        }
        #endregion

        // Displayed
        public string Opt1ErrorMessage
        {
            get { return _opt1ErrorMessage; }
            set
            {
                if (_opt1ErrorMessage != value)
                {
                    _opt1ErrorMessage = value;
                    OnPropertyChanged("Opt1ErrorMessage");
                }
            }
        }

        public string Opt2ErrorMessage
        {
            get { return _opt2ErrorMessage; }
            set
            {
                if (_opt2ErrorMessage != value)
                {
                    _opt2ErrorMessage = value;
                    OnPropertyChanged("Opt2ErrorMessage");
                }
            }
        }

        string _opt1ErrorMessage = "";
        string _opt2ErrorMessage = "";

        /// <summary>
        /// Both options are always checked, so one call fills both error messages. IsValid starts
        /// at true and ends false if either check fails.
        /// </summary>
        public bool Validate()
        {

            ClearValidation();
            ValidateOpt1();
            ValidateOpt2();
            return (IsValid);

        }

        private void ClearValidation()
        {
            // IsValid raises no change notification; callers use the value Validate returns.
            IsValid = true;
            Opt1ErrorMessage = string.Empty;
            Opt2ErrorMessage = string.Empty;
        }
        private void ValidateOpt1()
        {

            if (string.IsNullOrEmpty(SecretAnswer1) || SecretQuestion1 == "Select")
            {
                // "Select" takes precedence over an empty answer. With a question picked but no
                // answer, the message is the question text plus " is required".
                Opt1ErrorMessage = (SecretQuestion1 == "Select") ? "Please select an Option" : SecretQuestion1 + " is required";
                IsValid = false;
            }
            else
                Opt1ErrorMessage = String.Empty;
        }

        private void ValidateOpt2()
        {
            if (string.IsNullOrEmpty(SecretAnswer2) || SecretQuestion2 == "Select")
            {
                Opt2ErrorMessage = (SecretQuestion2 == "Select") ? "Please select an Option" : SecretQuestion2 + " is required";
                IsValid = false;
            }
            else
                Opt2ErrorMessage = String.Empty;
        }


        #region Bindable Commands
        public ICommand SignInTapCommand { get { return signInTapCommand; } }
        public ICommand RbEmailTapCommand { get { return rbEmailTapCommand; } }
        public ICommand ContinueTapCommand { get { return continueTapCommand; } }
        public ICommand CancelTapCommand { get { return cancelTapCommand; } }

        ICommand signInTapCommand;
        ICommand rbEmailTapCommand;
        ICommand continueTapCommand;
        ICommand cancelTapCommand;
        #endregion

        #region Tap Commands
        public async Task SignIn()
        {

            // At least one delivery radio button must be set; otherwise an alert is shown and no
            // navigation happens.
            if (!ForgotPwdEmail && !ForgotPwdText)
            {
                ErrorHandler.DisplayAlert(new ErrorObject("Forgot UserName", TALDARENStringResource.EmailTextError, "OK", "Cancel")); return;

            }
            await Navigation.PushAsync(new LoginPage(""), false);
            GalneRio.Core.Utilities.UserUtil.LongAlert(TALDARENStringResource.UserNameSent);
        }
        public async Task Cancel()
        {
            // Pops the app-wide navigation stack, not the Navigation passed to the constructor.
            await App.Navigation.PopAsync();
        }
        public async Task ForgotUsernamePt2()
        {
            // make sure all fields are correct
            if (Validate())
            {
                // go to next page
                await Navigation.PushAsync(new ForgotUserNameSendPage(), false);
            }
        }

        public void ToggleRadioButtons()
        {
            // Only ShowTextrb changes here: it becomes the opposite of ShowEmailrb, which this
            // method leaves as is.
            ShowTextrb = !ShowEmailrb;
        }

        bool showEmailrb;
        bool showTextrb;

        public bool ShowEmailrb
        {
            get { return showEmailrb; }
            set { showEmailrb = value;
                OnPropertyChanged("ShowEmailrb");
            }
        }
        public bool ShowTextrb
        {
            get { return showTextrb; }
            set { showTextrb = value;
                OnPropertyChanged("ShowTextrb");
            }
        }
        #endregion
        #region EventHandlers
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
