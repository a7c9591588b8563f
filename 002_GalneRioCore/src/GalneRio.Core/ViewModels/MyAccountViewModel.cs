/*
 * Backs the account settings screen with bindable properties for the user name, the
 * password-change fields, email, security questions, the expandable sections and the Face/Touch ID
 * switch, each raising PropertyChanged so bound controls refresh. LoadData is expected to run
 * before saving, because password validation compares against the ExistingPassword it loads; it
 * also reads the token and the local user profile, then fills UserName and EmailAddress from the
 * account service. The save command validates and posts a password change when the password
 * section is open, then writes the Face/Touch ID choice to the local profile and reports the
 * outcome in an alert. The two expand commands close the other section when they run and set the
 * chevrons to match.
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
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using GalneRio.Core.DAL.API;
using GalneRio.Utilities;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using PCLCrypto;


namespace GalneRio.Core.ViewModels
{
    public class MyAccountViewModel : INotifyPropertyChanged
    {
        #region Declaration
        /// <summary>
        /// Filled by LoadData from UserUtil.GetToken.
        /// </summary>
        private string token = string.Empty;
        private readonly IMyAccountServices _services;
        private MyAccount myAccount;
        private string editText;
        private bool swtFaceTouchID;
        private bool enabled;
        private bool editEnabled;
        private bool isEmailExpanded;
        private bool saveenabled;
        private string userName;
        private string password;
        private string newPassword;
        private string confirmPassword;
        private string emailAddress;
        private string cellNumber;
        private string securityQuestion1;
        private string secretAnswer1;
        private bool securityAnswer1Enabled;
        private string securityQuestion2;
        private string secretAnswer2;
        private bool securityAnswer2Enabled;
        private string securityQuestion3;
        private string secretAnswer3;
        private bool securityAnswer3Enabled;
        private bool showSecurity;
        private bool chevronDown;
        private bool chevronUp;
        private bool chevronDownEmail;
        private bool chevronUpEmail;
        private bool isPasswordExpanded;
        private bool faceIDVisible;
        private Color bdrColor;

        private ICommand saveTapCommand;
        private ICommand sendCodeCommand;
        private ICommand cancelTapCommand;
        private ICommand expandPasswordTapCommand;
        private ICommand expandEmailTapCommand;
        private string _usernameErrorMessage = "";
        private string _passwordErrorMessage = "";
        private string _newPasswordErrorMessage = "";
        private string _passwordConfirmErrorMessage = "";

        private string _emailAddressErrorMessage = "";
        private string _cellNumberErrorMessage = "";
        
        /// <summary>
        /// Password from local storage, loaded by LoadData and replaced after a successful change;
        /// ValidatePassword checks both the typed current password and the new password against it.
        /// </summary>
        private string _existingPassword = "";

        /// <summary>
        /// Outcome of the last ValidatePwd or ValidateEmailAddress run: ClearValidation sets it
        /// true and any failing check sets it false. The IsValid property raises no change
        /// notification.
        /// </summary>
        private bool _isValid = false;
        #endregion

        #region Property
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Builds a new list from SecretQuestionsMA.secretquestions on every read, so edits to a
        /// returned list are not kept.
        /// </summary>
        public IList<string> SecretQuestions => SecretQuestionsMA.secretquestions.ToList<string>();

        public string EditText
        {
            get
            {
                return editText;
            }
            set
            {
                editText = value;
                OnPropertyChanged(nameof(EditText));
            }
        }



        public bool SwtFaceTouchID
        {
            get
            { return swtFaceTouchID; }
            set
            {
                swtFaceTouchID = value;
                OnPropertyChanged(nameof(SwtFaceTouchID));
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;

                // The security section is shown only while not in edit mode.
                ShowSecurity = !value;

                // Entering edit mode puts all three pickers back on the placeholder; because each
                // question setter skips its work for "Select...", the answers are not cleared and
                // no focus message is sent.
                if(enabled)
                {
                    SecurityQuestion1 = "Select...";
                    SecurityQuestion2 = "Select...";
                    SecurityQuestion3 = "Select...";
                }


                OnPropertyChanged(nameof(Enabled));
            }
        }

        public bool EditEnabled
        {
            get
            {
                return editEnabled;
            }
            set
            {
                editEnabled = value;
                OnPropertyChanged(nameof(EditEnabled));
            }
        }

        public bool IsEmailExpanded
        {
            get
            {
                return isEmailExpanded;
            }
            set
            {
                isEmailExpanded = value;
                OnPropertyChanged(nameof(IsEmailExpanded));
            }
        }

        public bool SaveEnabled
        {
            get
            {
                return saveenabled;
            }
            set
            {
                saveenabled = value;
                OnPropertyChanged(nameof(SaveEnabled));
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string NewPassword
        {
            get
            {
                return newPassword;
            }
            set
            {
                newPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }
            set
            {
                confirmPassword = value;
                OnPropertyChanged(nameof(ConfirmPassword));
            }
        }

        public string EmailAddress
        {
            get
            {
                return emailAddress;
            }
            set
            {
                emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        public string CellNumber
        {
            get
            {
                return cellNumber;
            }
            set
            {
                cellNumber = value;
                OnPropertyChanged(nameof(CellNumber));
            }
        }

        public string SecurityQuestion1
        {
            get
            {
                return securityQuestion1;
            }
            set
            {
                securityQuestion1 = value;
                // Picking any real question, even the same one again, clears the answer and sends
                // the message SetFocusA1 with the string sender "MyAccountPage"; a subscriber must
                // use string as the sender type to receive it.
                if (value != "Select...")
                {
                    SecretAnswer1 = string.Empty;
                    MessagingCenter.Send<string>("MyAccountPage", "SetFocusA1");

                }

                OnPropertyChanged(nameof(SecurityQuestion1));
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

        public string SecurityQuestion2
        {
            get
            {
                return securityQuestion2;
            }
            set
            {
                securityQuestion2 = value;
                // Same rule as SecurityQuestion1, clearing SecretAnswer2 and sending SetFocusA2.
                if (value != "Select...")
                {
                    SecretAnswer2 = string.Empty;
                    MessagingCenter.Send<string>("MyAccountPage", "SetFocusA2");

                }
                OnPropertyChanged(nameof(SecurityQuestion2));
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

        public string SecurityQuestion3
        {
            get
            {
                return securityQuestion3;
            }
            set
            {
                securityQuestion3 = value;
                // Same rule as SecurityQuestion1, clearing SecretAnswer3 and sending SetFocusA3.
                if (value != "Select...")
                {
                    SecretAnswer3 = string.Empty;
                    MessagingCenter.Send<string>("MyAccountPage", "SetFocusA3");

                }
                OnPropertyChanged(nameof(SecurityQuestion3));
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

        public bool ShowSecurity
        {
            get
            {
                return showSecurity;
            }
            set
            {
                showSecurity = value;
                OnPropertyChanged(nameof(ShowSecurity));
            }
        }

        public bool ChevronDown 
        {
            get
            {
                return chevronDown;
            }
            set
            {
                chevronDown = value;
                OnPropertyChanged(nameof(ChevronDown));
            }
        }

        public bool ChevronUp
        {
            get
            {
                return chevronUp;
            }
            set
            {
                chevronUp = value;
                OnPropertyChanged(nameof(ChevronUp));
            }
        }
        public bool ChevronDownEmail
        {
            get
            {
                return chevronDownEmail;
            }
            set
            {
                chevronDownEmail = value;
                OnPropertyChanged(nameof(ChevronDownEmail));
            }
        }

        public bool ChevronUpEmail
        {
            get
            {
                return chevronUpEmail;
            }
            set
            {
                chevronUpEmail = value;
                OnPropertyChanged(nameof(ChevronUpEmail));
            }
        }

        public bool IsPasswordExpanded
        {
            get
            {
                return isPasswordExpanded;
            }
            set
            {
                isPasswordExpanded = value;

                OnPropertyChanged(nameof(IsPasswordExpanded));
            }
        }

        public bool FaceIDVisible
        {
            get
            {
                return faceIDVisible;
            }
            set
            {
                faceIDVisible = value;
                OnPropertyChanged(nameof(FaceIDVisible));
            }
        }

        public Color BdrColor
        {
            get
            {
                // The getter ignores the stored field and derives the color from Enabled:
                // LightGray while editing, Transparent otherwise; the setter only stores and
                // notifies.
                if (Enabled)
                    return Color.LightGray;
                else
                    return Color.Transparent;
            }

            set
            {
                bdrColor = value;
                OnPropertyChanged(nameof(BdrColor));
            }
        }

        public INavigation Navigation { get; set; }

        public ICommand SaveTapCommand => saveTapCommand;
        public ICommand SendCodeCommand => sendCodeCommand;
        public ICommand CancelTapCommand => cancelTapCommand;
        public ICommand ExpandPasswordTapCommand => expandPasswordTapCommand;
        public ICommand ExpandEmailTapCommand => expandEmailTapCommand;


        public string UsernameErrorMessage
        {
            get { return _usernameErrorMessage; }

            set
            {
                // Notification is raised only when the text actually changes, unlike the plain
                // setters above, which raise on every assignment; the other error-message
                // properties and ExistingPassword follow the same rule.
                if (_usernameErrorMessage != value)
                {
                    _usernameErrorMessage = value;
                    OnPropertyChanged(nameof(UsernameErrorMessage));
                }
            }



        }

        public string PasswordErrorMessage
        {
            get { return _passwordErrorMessage; }

            set
            {
                if (_passwordErrorMessage != value)
                {
                    _passwordErrorMessage = value;
                    OnPropertyChanged(nameof(PasswordErrorMessage));
                }
            }



        }

        public string NewPasswordErrorMessage
        {
            get { return _newPasswordErrorMessage; }

            set
            {
                if (_newPasswordErrorMessage != value)
                {
                    _newPasswordErrorMessage = value;
                    OnPropertyChanged(nameof(NewPasswordErrorMessage));
                }
            }
        }

        public string PasswordConfirmErrorMessage
        {
            get { return _passwordConfirmErrorMessage; }

            set
            {
                if (_passwordConfirmErrorMessage != value)
                {
                    _passwordConfirmErrorMessage = value;
                    OnPropertyChanged(nameof(PasswordConfirmErrorMessage));
                }
            }
        }

        public string EmailAddressErrorMessage
        {
            get { return _emailAddressErrorMessage; }

            set
            {
                if (_emailAddressErrorMessage != value)
                {
                    _emailAddressErrorMessage = value;
                    OnPropertyChanged(nameof(EmailAddressErrorMessage));
                }
            }



        }

        public string CellNumberErrorMessage
        {
            get { return _cellNumberErrorMessage; }

            set
            {
                if (_cellNumberErrorMessage != value)
                {
                    _cellNumberErrorMessage = value;
                    OnPropertyChanged(nameof(CellNumberErrorMessage));
                }
            }
        }

        public string ExistingPassword
        {
            get { return _existingPassword; }

            set
            {
                if (_existingPassword != value)
                {
                    _existingPassword = value;
                    OnPropertyChanged(nameof(ExistingPassword));
                }
            }
        }

        public bool IsValid
        {
            get { return _isValid; }

            set { _isValid = value; }
        }

       

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the starting screen state: not editing, both sections collapsed with their down
        /// chevrons showing, security section shown and save disabled; EditEnabled ends false after
        /// its second assignment.
        /// </summary>
        public MyAccountViewModel(IMyAccountServices services)
        {
            EditText = "EDIT";
            SaveEnabled = false;
            EditEnabled = true;
            ShowSecurity = true;
            _services = services;
            BdrColor = Color.Transparent;
            SecurityAnswer1Enabled = false;
            EditEnabled = false;
            IsPasswordExpanded = false;
            IsEmailExpanded = false;
            ChevronUp = false;
            ChevronDown = !ChevronUp;
            ChevronUpEmail = false;
            ChevronDownEmail = !ChevronUpEmail;

            // Commands are created once here and exposed read-only through the matching
            // properties.
            saveTapCommand = new Command(async () => await SaveMyAccount());
            cancelTapCommand = new Command(async () => await Cancel());
            sendCodeCommand = new Command(async () => await SendCode());
            expandPasswordTapCommand = new Command(() => ExpandPassword());
            expandEmailTapCommand = new Command(() => ExpandEmail());

        }

        #endregion

        #region Private methods
        /// <summary>
        /// Raises PropertyChanged for the given name; does nothing while no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Awaits each source in turn: token and stored password from UserUtil, then the local user
        /// profile, then the remote account.
        /// </summary>
        public async Task LoadData()
        {
            token = await UserUtil.GetToken();

            ExistingPassword = await UserUtil.GetPassword();

            LocalDataManager localDataManager = new LocalDataManager();
            var userProfiles = await localDataManager.GetUserProfileLD();

            if(userProfiles != null)
            {
                // A non-null list is read with First, which throws InvalidOperationException on an
                // empty list. A flag of 1 turns the switch on and enables save; any other value,
                // or a null list, hides Face ID and disables save.
                if (userProfiles.First().FaceIDAuthenticate == 1)
                {
                    SwtFaceTouchID = true;
                    SaveEnabled = true;
                }
                else
                {
                    FaceIDVisible = false;
                    SaveEnabled = false;
                }
            }
            else
            {
                FaceIDVisible = false;
                SaveEnabled = false;
            }


            // A null account leaves UserName and EmailAddress unchanged; otherwise Password is
            // cleared so the current-password field starts empty, and a null or empty Email
            // becomes an empty string.
            MyAccountDTO myAccount = await _services.GetMyAccount();
            if (myAccount == null)
                return;
            UserName = myAccount.UserName;
            Password = string.Empty;
            EmailAddress = string.IsNullOrEmpty(myAccount.Email) ? string.Empty : myAccount.Email;
        }

        /// <summary>
        /// Both validators call ClearValidation first, so IsValid and the password, new-password
        /// and email messages reflect only this run.
        /// </summary>
        public bool ValidatePwd()
        {

            ClearValidation();

            ValidatePassword();
            return IsValid;
        }

        public bool ValidateEmailAddress()
        {

            ClearValidation();
            ValidateEmail();
            return IsValid;
        }

        /// <summary>
        /// UsernameErrorMessage, CellNumberErrorMessage and PasswordConfirmErrorMessage are left
        /// untouched.
        /// </summary>
        void ClearValidation()
        {
            IsValid = true;
            PasswordErrorMessage = string.Empty;
            EmailAddressErrorMessage = string.Empty;
            NewPasswordErrorMessage = string.Empty;
        }

        /// <summary>
        /// Writes a fresh profile record (UserID 1) carrying the Face ID flag: RefreshUserProfileLD
        /// is called before PopulateUserProfileLD, whose result is returned. When the profile list
        /// is null, nothing is written and 1 is returned. Example: FaceID 0 stores
        /// FaceIDAuthenticate 0, which LoadData later reads as switch off.
        /// </summary>
        async Task<int> ChangeUserProfile(int FaceID)

        {

            LocalDataManager localDataManager = new LocalDataManager();
            var userProfiles = await localDataManager.GetUserProfileLD();

            if (userProfiles != null)
            {
                UserProfileLD userProfile = new UserProfileLD();
                userProfile.UserID = 1;
                userProfile.FaceIDAuthenticate = FaceID;

                localDataManager.RefreshUserProfileLD();
                return await localDataManager.PopulateUserProfileLD(userProfile);
            }

            else
                return 1;
        }
        async Task SaveMyAccount()
        {
            // result starts false and only the two steps below can set it, so with the password
            // section closed and FaceIDVisible false the error alert is shown.
            bool result = false;




            try
            {
                // The password is posted only when ValidatePwd passes; a failed validation leaves
                // result false and its message in the bound error properties.
                if (IsPasswordExpanded)
                {
                    if (ValidatePwd())
                        result = await UpdatePassword();
                }

                // This step runs after the password step and its return value replaces result.
                if (FaceIDVisible)
                {
                    result = await UpdateFaceIDTouchID();
                }

                if (result) ErrorHandler.DisplayAlert(new ErrorObject("Save Account", TALDARENStringResource.MyAccountConfirm, "OK", "Cancel"));
                else ErrorHandler.DisplayAlert(new ErrorObject("Save Account", TALDARENStringResource.MyAccountSaveError, "OK", "Cancel"));
            }
            catch (Exception)
            {
                // An exception from either step ends here and shows the same error alert as a
                // failed save.
                ErrorHandler.DisplayAlert(new ErrorObject("Save Account", TALDARENStringResource.MyAccountSaveError, "OK", "Cancel"));
            }

        }

        /// <summary>
        /// Toggles the password section and closes the email section with its down chevron; save
        /// stays enabled while the password section is open or FaceIDVisible is true. Example: the
        /// first tap opens it (ChevronUp true, ChevronDown false, SaveEnabled true); the second
        /// closes it and SaveEnabled falls back to FaceIDVisible.
        /// </summary>
        void ExpandPassword()
        {
            IsPasswordExpanded = !IsPasswordExpanded;
            IsEmailExpanded = false;
            ChevronUpEmail = false;
            ChevronDownEmail = true;
            ChevronUp = IsPasswordExpanded;
            ChevronDown = !IsPasswordExpanded;
            SaveEnabled = (IsPasswordExpanded || FaceIDVisible);
        }

        /// <summary>
        /// Mirror of ExpandPassword for the email section; since it closes the password section,
        /// SaveEnabled here equals FaceIDVisible, so opening email alone does not enable save.
        /// </summary>
        void ExpandEmail()
        {
            IsEmailExpanded = !IsEmailExpanded;
            IsPasswordExpanded = false;
            ChevronUpEmail = IsEmailExpanded;
            ChevronDownEmail = !IsEmailExpanded;
            ChevronUp = false;
            ChevronDown = true;
            SaveEnabled = (IsPasswordExpanded || FaceIDVisible);
        }

        /// <summary>
        /// Switch on writes flag 1 to the local profile; switch off first removes the stored user
        /// name and password through UserUtil, then writes 0. Returns true once the write finishes
        /// without throwing; the int from ChangeUserProfile is not checked.
        /// </summary>
        async Task<bool> UpdateFaceIDTouchID()
        {
            if (SwtFaceTouchID == true)
            {
                await ChangeUserProfile(1);
            }
            else
            {
                // Remove SavedInfo
                GalneRio.Core.Utilities.UserUtil.RemoveUserName();
                GalneRio.Core.Utilities.UserUtil.RemovePassword();
                await ChangeUserProfile(0);
            }

            return true;
        }

        /// <summary>
        /// Sends ExistingPassword as the old password, which ValidatePwd has already required to
        /// equal the typed Password. A null or not-OK result returns false and keeps the old stored
        /// value.
        /// </summary>
        async Task<bool> UpdatePassword()
        {
            bool result = false;

            PasswordResult updateResult = await APIManager.UpdatePassword(new GalneRio.Core.Models.Password() { OldPassword = ExistingPassword, NewPassword = NewPassword });
            if (updateResult != null && updateResult.OK)
            {
                // The stored password and ExistingPassword are both replaced, so a later change in
                // the same session validates against the new password.
                UserUtil.RemovePassword();
                UserUtil.StorePassword(NewPassword);
                ExistingPassword = NewPassword;
                result = true;
            }


            return result;
        }

        /// <summary>
        /// Posts the email only when ValidateEmailAddress passes, with opt-in set and the id, name
        /// and IP fields empty.
        /// </summary>
        async Task UpdateEmail()
        {
            if (ValidateEmailAddress())
            {
                EmailResult updateResult = await APIManager.UpdateEmail(new EmailDTO()
                {
                    Email = EmailAddress,
                    GeneralEmailOptIn = true,
                    UserId = string.Empty,
                    UserName = string.Empty,
                    UpdatedByIp = string.Empty
                });
                if (updateResult != null && updateResult.OK)
                {
                    UserUtil.LongAlert(TALDARENStringResource.EmailUpdated);
                }
                else
                {
                    // The alert shows the server message, falling back to MyAccountSaveError when
                    // the result or its Message is null.
                    ErrorHandler.DisplayAlert(new ErrorObject("Email Update", updateResult?.Message?.ToString() ?? TALDARENStringResource.MyAccountSaveError, "OK", "Cancel"));
                }
            }
        }

        /// <summary>
        /// Only calls UserUtil.LongAlert with the SendCode text.
        /// </summary>
        async Task SendCode()
        {
            UserUtil.LongAlert(TALDARENStringResource.SendCode);
        }
        /// <summary>
        /// Pops through App.Navigation, not the Navigation property of this view model.
        /// </summary>
        async Task Cancel()
        {

            await App.Navigation.PopAsync();
        }

        /// <summary>
        /// Each Validate helper sets its message and clears IsValid on failure but never sets
        /// IsValid back to true; that reset belongs to ClearValidation.
        /// </summary>
        void ValidateUserName()
        {
            if (string.IsNullOrEmpty(UserName))
            {
                UsernameErrorMessage = "Please enter your Username";
                IsValid = false;
                return;
            }
            UsernameErrorMessage = string.Empty;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so one message shows at a
        /// time: current password present, new password present, new differs from stored, current
        /// equals stored, new equals confirmation, new at least 8 characters. Example: stored
        /// "abcd1234", current "abcd1234", new "abcd1234" fails the third check before the length
        /// check is reached.
        /// </summary>
        void ValidatePassword()
        {
            if (string.IsNullOrEmpty(Password))
            {
                PasswordErrorMessage = "Please enter your Password";
                IsValid = false;
                return;
            }
            PasswordErrorMessage = string.Empty;

            //New password not null 
            if (string.IsNullOrEmpty(NewPassword))
            {
                NewPasswordErrorMessage = "Please enter your New Password";
                IsValid = false;
                return;
            }
            NewPasswordErrorMessage = string.Empty;

            //new password does not match existing password
            if (ExistingPassword == NewPassword)
            {
                NewPasswordErrorMessage = "The new password matches your existing password ";
                IsValid = false;
                return;
            }
            PasswordErrorMessage = string.Empty;

            //current password entered matches existing password
            if (ExistingPassword != Password)
            {
                PasswordErrorMessage = "The password entered does not match your existing password ";
                IsValid = false;
                return;
            }
            PasswordErrorMessage = string.Empty;

            //new password matches confirm password
            if (NewPassword != ConfirmPassword)
            {
                NewPasswordErrorMessage = "The new password entered does not match the confirmation password ";
                IsValid = false;
                return;
            }
            PasswordErrorMessage = string.Empty;

            //password is min 8 char
            if (NewPassword.Length < 8)
            {
                NewPasswordErrorMessage = "Passwod must be at least 8 characters";
                IsValid = false;
                return;
            }
            PasswordErrorMessage = string.Empty;

        }

        /// <summary>
        /// Only requires a non-empty address; the format is not checked.
        /// </summary>
        void ValidateEmail()
        {
            if(string.IsNullOrEmpty(EmailAddress))
            {
                EmailAddressErrorMessage = "Please enter your Email";
                IsValid = false;
                return;
            }
            EmailAddressErrorMessage = string.Empty;
        }

        void ValidateCellPhone()
        {
            if(string.IsNullOrEmpty(CellNumber))
            {
                CellNumberErrorMessage = "Please enter your Cell Phone";
                IsValid = false;
                return;
            }
            CellNumberErrorMessage = string.Empty;
        }

        #endregion
    }
}
