/*
 * Drives a page where the user picks three secret questions and types an answer to each. Questions
 * and answers start as placeholder text ("Select Question", "Select Answer #n"), and every answer
 * input starts disabled. Choosing a real question clears its answer, enables that answer and asks
 * the page through MessagingCenter to focus it. Each answer command then removes a leftover
 * placeholder. Continue moves on to the email-link page.
 */
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Services;
using GalneRio.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    public class NCEnsureSecretViewModel : INotifyPropertyChanged
    {
        #region Declaration
        private string token = string.Empty;
        private string secretQuestion1;
        private string secretQuestion2;
        private string secretQuestion3;
        private string secretAnswer1;
        private string secretAnswer2;
        private string secretAnswer3;
        /// <summary>
        /// These flags stay false until the matching question is chosen, and they gate UpdateSA1 to
        /// UpdateSA3.
        /// </summary>
        private bool securityAnswer1Enabled;
        private bool securityAnswer2Enabled;
        private bool securityAnswer3Enabled;
        private ICommand tapContinue;
        #endregion

        #region Property
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// ToList builds a new list on every read, so each binding gets its own copy of
        /// SecretQuestionsES.secretquestions.
        /// </summary>
        public IList<string> SecretQuestions => SecretQuestionsES.secretquestions.ToList<string>();

        public string SecretQuestion1
        {
            get
            {
                return secretQuestion1;
            }
            set
            {
                secretQuestion1 = value;
                // Any value except the placeholder counts as a choice, null included. For example,
                // picking a new question after typing "blue" resets SecretAnswer1 to empty, so the
                // old answer is lost.
                if (value != "Select Question")
                {
                    SecretAnswer1 = string.Empty;
                    SecurityAnswer1Enabled = true;
                    // The sender is the string "NCEnsureSecurityPage" with the message
                    // "SetFocusA1". The page must subscribe with a string sender and this name to
                    // move focus to the first answer box.
                    MessagingCenter.Send<string>("NCEnsureSecurityPage", "SetFocusA1");
                }
                OnPropertyChanged(nameof(SecretQuestion1));
            }
        }

        public string SecretQuestion2
        {
            get
            {
                return secretQuestion2;
            }
            set
            {
                secretQuestion2 = value;
                if (value != "Select Question")
                {
                    SecretAnswer2 = string.Empty;
                    SecurityAnswer2Enabled = true;
                    // This follows the same pattern as question 1 but clears, enables and focuses
                    // the second answer.
                    MessagingCenter.Send<string>("NCEnsureSecurityPage", "SetFocusA2");
                }
                OnPropertyChanged(nameof(SecretQuestion2));
            }
        }
        public string SecretQuestion3
        {
            get
            {
                return secretQuestion3;
            }
            set
            {
                secretQuestion3 = value;
                if (value != "Select Question")
                {
                    SecretAnswer3 = string.Empty;
                    SecurityAnswer3Enabled = true;
                    // For the third question, "SetFocusA3" targets the third answer box.
                    MessagingCenter.Send<string>("NCEnsureSecurityPage", "SetFocusA3");
                }
                OnPropertyChanged(nameof(SecretQuestion3));
            }
        }

        public string SecretAnswer1
        {
            get
            {
                return secretAnswer1;
            }
            set
            {
                secretAnswer1 = value;
                OnPropertyChanged(nameof(SecretAnswer1));
            }
        }

        public string SecretAnswer2
        {
            get
            {
                return secretAnswer2;
            }
            set
            {
                secretAnswer2 = value;
                OnPropertyChanged(nameof(SecretAnswer2));
            }
        }

        public string SecretAnswer3
        {
            get
            {
                return secretAnswer3;
            }
            set
            {
                secretAnswer3 = value;
                OnPropertyChanged(nameof(SecretAnswer3));
            }
        }

        /// <summary>
        /// Only the constructor sets this to false. After a question is chosen, nothing in this
        /// class disables the answer again.
        /// </summary>
        public bool SecurityAnswer1Enabled
        {
            get
            {
                return securityAnswer1Enabled;
            }
            set
            {
                securityAnswer1Enabled = value;
                OnPropertyChanged(nameof(SecurityAnswer1Enabled));
            }
        }

        public bool SecurityAnswer2Enabled
        {
            get
            {
                return securityAnswer2Enabled;
            }
            set
            {
                securityAnswer2Enabled = value;
                OnPropertyChanged(nameof(SecurityAnswer2Enabled));
            }
        }

        public bool SecurityAnswer3Enabled
        {
            get
            {
                return securityAnswer3Enabled;
            }
            set
            {
                securityAnswer3Enabled = value;
                OnPropertyChanged(nameof(SecurityAnswer3Enabled));
            }
        }
        public INavigation Navigation { get; set; }

        public ICommand TapContinue => tapContinue;
        public ICommand TxtSecurityAnswer1Command => txtSecurityAnswer1Command;
        public ICommand TxtSecurityAnswer2Command => txtSecurityAnswer2Command;
        public ICommand TxtSecurityAnswer3Command => txtSecurityAnswer3Command;

        /// <summary>
        /// These are assigned in the constructor; before that, the public command getters would
        /// return null.
        /// </summary>
        private ICommand txtSecurityAnswer1Command;
        private ICommand txtSecurityAnswer2Command;
        private ICommand txtSecurityAnswer3Command;

        #endregion

        #region Constructor

        public NCEnsureSecretViewModel(INavigation navigation)
        {
            Navigation = navigation;
            tapContinue = new Command(async () => await Continue());

            // The answers start disabled, so UpdateSA1 to UpdateSA3 do nothing until a question is
            // picked.
            SecurityAnswer1Enabled = false;
            SecurityAnswer2Enabled = false;
            SecurityAnswer3Enabled = false;

            txtSecurityAnswer1Command = new Command(() => UpdateSA1());
            txtSecurityAnswer2Command = new Command(() => UpdateSA2());
            txtSecurityAnswer3Command = new Command(() => UpdateSA3());

            // Setting each question to the placeholder skips the clear-and-enable branch. Each
            // answer therefore keeps its "Select Answer #n" text and stays disabled, and these
            // setters raise PropertyChanged before any view is bound.
            SecretQuestion1 = "Select Question";
            SecretAnswer1 = "Select Answer #1";
            SecretQuestion2 = "Select Question";
            SecretAnswer2 = "Select Answer #2";
            SecretQuestion3 = "Select Question";
            SecretAnswer3 = "Select Answer #3";
        }

        #endregion

        #region Private methods
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        void UpdateSA1()
        {
            // This clears the answer only when it is enabled and still holds the placeholder.
            // "Select Answer #1" becomes empty, while typed text such as "blue" is written back
            // unchanged, which raises PropertyChanged again.
            if(SecurityAnswer1Enabled)
                SecretAnswer1 = SecretAnswer1 == "Select Answer #1" ? string.Empty : SecretAnswer1;
        }

        void UpdateSA2()
        {
            // It does the same as UpdateSA1, but its placeholder is "Select Answer #2".
            if(SecurityAnswer2Enabled)
                SecretAnswer2 = SecretAnswer2 == "Select Answer #2" ? string.Empty : SecretAnswer2;
        }

        void UpdateSA3()
        {
            // It does the same for the third answer, with the placeholder "Select Answer #3".
            if(SecurityAnswer3Enabled)
                SecretAnswer3 = SecretAnswer3 == "Select Answer #3" ? string.Empty : SecretAnswer3;
        }

        public async Task Continue()
        {
            // Like the identity step, this pushes onto App.Navigation with animation off, here to
            // the email-link page.
            await App.Navigation.PushAsync(new Views.NCEmailLinkPage(), false);
        }
        #endregion
    }
}
