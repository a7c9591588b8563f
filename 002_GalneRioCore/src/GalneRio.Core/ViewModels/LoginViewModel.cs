/*
 * Runs the login screen. The constructor first asks the server for the minimum app version and
 * blocks sign-in with an upgrade popup when the installed version is older. Otherwise it wires the
 * commands and message handlers, loads the stored profile and credentials, and on iOS may start a
 * Face ID or Touch ID prompt at once. Each sign-in route (typed credentials, the iOS Authenticated
 * event, the Android fingerprint toggle) goes through Authenticate, which gets a token and
 * rewrites the single stored profile row. It then goes through SignInLive, which downloads loan
 * summaries and offers into local tables and opens the loan page. HasSignedIn, UName and Pwd are
 * shared by these routes, and most UI changes are posted to the main thread.
 */
#region Usings
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using GalneRio.LocalData;
using GalneRio.Core.DAL.API;
using GalneRio.Views;
using Rg.Plugins.Popup.Extensions;
using GalneRio.Core.Services;
using GalneRio.Core.Views;
using GalneRio.Core.Models;
using GalneRio.Core.Configuration;
using GalneRio.Core.Utilities;
using GalneRio.Core.Interfaces;
using GalneRio.Core.Resources;
using GalneRio.DAL.LOCAL;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Helper;
using GalneRio.Core.Authentication;
using GalneRio.Utilities;
#endregion

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged by hand, through OnPropertyChanged, with each property's name written
    /// as a string literal, so renaming a bound property also means changing the string passed in
    /// its setter.
    /// </summary>
    public class LoginViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Built in AuthenticationLogic_Authenticated from the enum name plus "OK" or "FAIL"; for
        /// example BiometricTypes.FaceId with success false gives "FaceIdFAIL".
        /// </summary>
        private String AuthenticateResult;

        #region Fields
        /// <summary>
        /// Replaced by the list read from local storage during construction; the first row's
        /// FaceIDAuthenticate value of 1 marks that biometric sign-in was chosen earlier, and both
        /// the constructor and LaunchFaceIDTouchID test it.
        /// </summary>
        List<UserProfileLD> userProfileLDData;  // used only for IOS
        /// <summary>
        /// Assigned only in the iOS branch of the constructor, so it stays null on Android and
        /// whenever the upgrade popup path is taken; members that call it rely on running from
        /// iOS-only routes.
        /// </summary>
        private readonly IAuthenticationLogic authenticationLogic;  // used only for IOS  Face/Touch ID
        /// <summary>
        /// Also set only on iOS; its Completed event is handled once by MessageIOS_Completed, which
        /// unsubscribes itself.
        /// </summary>
        private readonly IMessage messageIOS;  // used only for IOS  Face/Touch ID
        /// <summary>
        /// True while biometric sign-in has not yet been accepted; SignIn uses it together with the
        /// toggle to decide whether to show the terms popup instead of signing in directly.
        /// </summary>
        private bool FirstTimeFaceID;
        /// <summary>
        /// Holds the last type reported by the BiometricsChecked event; LaunchFaceIDTouchID
        /// rechecks the device options only when this is FaceId.
        /// </summary>
        private BiometricTypes AuthenticateMethod;
        /// <summary>
        /// Result of ISFaceIDorTouchID from the constructor; false keeps every biometric branch in
        /// SignIn and LaunchFaceIDTouchID from running.
        /// </summary>
        private bool FaceIDorTouchEnabled;
        /// <summary>
        /// Reset to false at the start of each CheckForNewerRelease call and returned as that
        /// call's result.
        /// </summary>
        private bool IsNewerReleaseAvailable = false;

        /// <summary>
        /// Resolved again on every link tap rather than once, so a missing platform registration
        /// just makes the tap do nothing.
        /// </summary>
        private INativeBrowserService service;

        /// <summary>
        /// Created inside the constructor's background task on the non-upgrade path only;
        /// Authenticate and the two populate helpers build their own LocalDataManager instead of
        /// using this one.
        /// </summary>
        private LocalDataManager localDataManager;
        /// <summary>
        /// Recreated with the title "Login" at the start of each Authenticate call.
        /// </summary>
        private DisplayAlertMessage _displayAlertMessage;
        private ICommand forgotUNameTapCommand;
        private ICommand signInCommand;
        private ICommand signInTouchIDFaceID;
        private ICommand forgotPWDTapCommand;
        #endregion

        #region Properties
        //life cycle
        private bool HasSignedIn = false;
        /// <summary>
        /// Set from the constructor's automatic AuthenticateMe result; when true,
        /// LaunchFaceIDTouchID and AcceptTermsIOS skip asking for biometrics a second time.
        /// </summary>
        private bool HasCalledAuthenticateMe = false;
        /// <summary>
        /// Set by SignIn; combined with a stored user name that differs from the typed one, it
        /// makes SignIn remove the stored profile.
        /// </summary>
        private bool ManualSignIn = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads "APIConfig.json" again on every access; the three link handlers use its endpoint
        /// values as the addresses opened in the embedded browser.
        /// </summary>
        public static APIConfig apiconfig
        {
            get
            {
                return ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services");
            }
        }

        /// <summary>
        /// Label for the iOS biometric button, set by the constructor to the Touch ID or Face ID
        /// wording according to IsTouchID.
        /// </summary>
        private string signInIOSText;
        public string SignInIOSText
        {
            get { return signInIOSText; }
            set
            {
                signInIOSText = value;
                OnPropertyChanged("SignInIOSText");
            }
        }

        /// <summary>
        /// Loading overlay flag: Authenticate and SignInLive turn it on, and each of their error
        /// branches turns it off again along with re-enabling the login button.
        /// </summary>
        bool actLoadingVisible = false;
        public bool ActLoadingVisible
        {
            get { return actLoadingVisible; }
            set
            {
                actLoadingVisible = value;
                OnPropertyChanged("ActLoadingVisible");
            }
        }

        /// <summary>
        /// The user's choice of biometric sign-in on iOS; SignIn maps true to BiometricTypes.FaceId
        /// even on Touch ID devices, and false to Credentials.
        /// </summary>
        bool isFaceTouchIDToggled = false;
        public bool IsFaceTouchIDToggled
        {
            get { return isFaceTouchIDToggled; }
            set
            {
                isFaceTouchIDToggled = value;
                OnPropertyChanged("IsFaceTouchIDToggled");
            }
        }

        /// <summary>
        /// Notifies only on a real change, so repeated assignments of the same value do not refresh
        /// the binding.
        /// </summary>
        bool isDroidFingerPrintVisible = false;
        public bool IsDroidFingerPrintVisible
        {
            get { return isDroidFingerPrintVisible; }
            set
            {
                if (isDroidFingerPrintVisible != value)
                {
                    isDroidFingerPrintVisible = value;
                    OnPropertyChanged("IsDroidFingerPrintVisible");
                }
            }
        }

        /// <summary>
        /// The setter has a side effect: every real change calls DroidLoginWithFingerprint before
        /// notifying. For example, turning it on with a failed scan makes that method set it back
        /// to false, which re-enters the method on its "off" path and writes the profile with
        /// DroidFingerPrint 0.
        /// </summary>
        bool isDroidFingerPrintToggled = false;
        public bool IsDroidFingerPrintToggled
        {
            get { return isDroidFingerPrintToggled; }
            set
            {
                if (isDroidFingerPrintToggled != value)
                {
                    isDroidFingerPrintToggled = value;
                    DroidLoginWithFingerprint();
                    OnPropertyChanged("IsDroidFingerPrintToggled");
                }
            }
        }

        /// <summary>
        /// SignIn takes the fingerprint route on Android only when this and
        /// IsDroidFingerPrintToggled are both true; a failed scan sets it to true.
        /// </summary>
        bool isDroidFingerPrintEnabled = false;
        public bool IsDroidFingerPrintEnabled
        {
            get { return isDroidFingerPrintEnabled; }
            set
            {
                isDroidFingerPrintEnabled = value;
                OnPropertyChanged("IsDroidFingerPrintEnabled");
            }
        }

        /// <summary>
        /// Besides showing the set-up option, SignIn reads it: visible with the toggle off causes
        /// the stored profile to be deleted before signing in.
        /// </summary>
        bool isFaceIDSetUpVisible = false;
        public bool IsFaceIDSetUpVisible
        {
            get { return isFaceIDSetUpVisible; }
            set
            {
                isFaceIDSetUpVisible = value;
                OnPropertyChanged("IsFaceIDSetUpVisible");
            }
        }

        /// <summary>
        /// Shown on iOS only when biometrics are available, the stored profile chose them and a
        /// user name is stored.
        /// </summary>
        bool isSignInWithFaceIDVisible = false;
        public bool IsSignInWithFaceIDVisible
        {
            get { return isSignInWithFaceIDVisible; }
            set
            {
                isSignInWithFaceIDVisible = value;
                OnPropertyChanged("IsSignInWithFaceIDVisible");
            }
        }

        /// <summary>
        /// Set together with IsConnected as opposites: true/false when the reachability check fails
        /// in the constructor, false/true otherwise.
        /// </summary>
        bool noConnectivity = false;
        public bool NoConnectivity
        {
            get { return noConnectivity; }
            set
            {
                noConnectivity = value;
                OnPropertyChanged("NoConnectivity");
            }
        }

        bool isConnected;
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        /// <summary>
        /// Bound to the entry field; SignIn trims it, and SignInLive overwrites it with the
        /// "***"-stripped name it signs in with.
        /// </summary>
        string username;
        public String UserName
        {
            get { return username; }
            set
            {
                username = value;
                OnPropertyChanged("UserName");
            }
        }

        private bool showFaceIDSetUp = false;
        public bool ShowFaceIDSetUp
        {
            get { return showFaceIDSetUp; }
            set
            {
                showFaceIDSetUp = value;
                OnPropertyChanged("ShowFaceIDSetUp");
            }
        }

        /// <summary>
        /// Unlike most properties here, the setter skips notification when the value is unchanged,
        /// so SignIn's trim only notifies when whitespace was removed.
        /// </summary>
        string password;
        public String Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        public UserAccount useraccount { get; set; }
        /// <summary>
        /// Assigned only on the non-upgrade path of the constructor; the popups and final page
        /// switch use App.Navigation or the application's MainPage instead.
        /// </summary>
        public INavigation Navigation { get; set; }
        public ICommand ForgotUNameTapCommand { get { return forgotUNameTapCommand; } }

        /// <summary>
        /// Opens the new-customer link; created in the constructor only when no upgrade is
        /// required, like the other commands.
        /// </summary>
        public ICommand NewCustomerAccess_Clicked { protected set; get; }

        public ICommand DroidFingerprintLogin_Clicked { protected set; get; }

        /// <summary>
        /// Stored user name loaded at construction from UserUtil; the biometric routes sign in with
        /// this and Pwd instead of the typed fields, and AcceptTermsIOS overwrites it with the
        /// typed name.
        /// </summary>
        private string UName = string.Empty;
        /// <summary>
        /// Stored password loaded at construction; it is not reloaded after Authenticate stores a
        /// new one.
        /// </summary>
        private string Pwd = string.Empty;
        /// <summary>
        /// AppName, CurrentVersionNumber and ForcedVersion are filled by CheckForNewerRelease and
        /// handed to the upgrade popup.
        /// </summary>
        private string AppName = "";
        private string CurrentVersionNumber = "";
        private string ForcedVersion = "";
        /// <summary>
        /// Used only to check whether the profile table exists before the profile is read.
        /// </summary>
        private TALDARENLocalDB taldarenLocalDB = new TALDARENLocalDB();
        private string environment = ConfigurationManager.GetConfigurationSettings("environment");
        /// <summary>
        /// Passed to ExceptionAuthenticate, which uses it only to choose which of two log messages
        /// to write.
        /// </summary>
        private string token = string.Empty;

        public ICommand SignInCommand { get { return signInCommand; } }
        public ICommand SignInTouchIDFaceID { get { return signInTouchIDFaceID; } }
        public ICommand ForgotPWDTapCommand { get { return forgotPWDTapCommand; } }
        public ICommand LoginBtnClicked { protected set; get; }

        /// <summary>
        /// Filled from the platform version service in the constructor; equal values do not notify.
        /// </summary>
        string versionNumber;
        public String VersionNumber
        {
            get { return versionNumber; }
            set
            {
                if (versionNumber != value)
                {
                    versionNumber = value;
                    OnPropertyChanged("VersionNumber");
                }
            }
        }

        bool actSpinnerRunning = false;
        public bool ActSpinnerRunning
        {
            get { return actSpinnerRunning; }
            set
            {
                actSpinnerRunning = value;
                OnPropertyChanged("ActSpinnerRunning");
            }
        }

        bool isFaceTouchIDEnabled = false;
        public bool IsFaceTouchIDEnabled
        {
            get { return isFaceTouchIDEnabled; }
            set
            {
                isFaceTouchIDEnabled = value;
                OnPropertyChanged("IsFaceTouchIDEnabled");
            }
        }

        double btnLoginOpacity;
        public double BtnLoginOpacity
        {
            get { return btnLoginOpacity; }
            set
            {
                btnLoginOpacity = value;
                OnPropertyChanged("BtnLoginOpacity");
            }
        }

        string actSpinnerText;
        public string ActSpinnerText
        {
            get { return actSpinnerText; }
            set
            {
                actSpinnerText = value;
                OnPropertyChanged("ActSpinnerText");
            }
        }

        bool actSpinnerVisible;
        public bool ActSpinnerVisible
        {
            get { return actSpinnerVisible; }
            set
            {
                actSpinnerVisible = value;
                OnPropertyChanged("ActSpinnerVisible");
            }
        }

        Xamarin.Forms.Color btnLoginTextColor;
        public Xamarin.Forms.Color BtnLoginTextColor
        {
            get { return btnLoginTextColor; }
            set
            {
                btnLoginTextColor = value;
                OnPropertyChanged("BtnLoginTextColor");
            }
        }

        /// <summary>
        /// SignIn does nothing past clearing storage unless this is true, the forgot-name and
        /// forgot-password links are ignored while it is false, and a declined upgrade sets it to
        /// false so sign-in stays blocked.
        /// </summary>
        bool btnLoginEnabled;
        public bool BtnLoginEnabled
        {
            get { return btnLoginEnabled; }
            set
            {
                btnLoginEnabled = value;
                OnPropertyChanged("BtnLoginEnabled");
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// The source argument suppresses the automatic iOS biometric prompt when it is non-empty;
        /// otherwise construction blocks on the version check and on loading local data before
        /// returning.
        /// </summary>
        public LoginViewModel(INavigation navigation, string source)
        {
            try
            {
                #region Subscribe Messages to This
                // Each subscription is removed before being added so that building a new view
                // model for the page does not stack a second handler on the same "LoginPage"
                // subscriber and message.
                MessagingCenter.Unsubscribe<string>("LoginPage", "DeclineVersion");
                // On a declined upgrade, every biometric option is hidden and the login button
                // disabled after the alert is dismissed.
                MessagingCenter.Subscribe<string>("LoginPage", "DeclineVersion", (sender) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", "You have declined to upgrade and therefore will be unable to use the app", "OK", "Cancel"));
                        IsFaceIDSetUpVisible = false;
                        IsSignInWithFaceIDVisible = false;
                        IsFaceTouchIDEnabled = false;
                        BtnLoginEnabled = false;
                    });
                });

                MessagingCenter.Unsubscribe<string>("LoginPage", "DeclineFingerPrint");
                // Turning the fingerprint toggle off here also runs DroidLoginWithFingerprint
                // through the setter, which writes DroidFingerPrint 0 if the toggle had been on.
                MessagingCenter.Subscribe<string>("LoginPage", "DeclineFingerPrint", (sender) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsDroidFingerPrintToggled = false;
                        BtnLoginEnabled = true;
                    });
                });
                #endregion

                // Posted to the main thread rather than run inline, so these defaults may be
                // applied after the version check below has already started.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    BtnLoginEnabled = true;
                    NoConnectivity = false;
                    IsConnected = true;
                    IsFaceIDSetUpVisible = false;
                    IsSignInWithFaceIDVisible = false;
                    IsFaceTouchIDEnabled = false;
                    IsDroidFingerPrintVisible = false;
                    HasSignedIn = false;
                    HasCalledAuthenticateMe = false;
                    ManualSignIn = false;

                    VersionNumber = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();

                    Connectivity.CheckRemoteReachability();
                    // When the remote host is unreachable, the page shows the offline state, but
                    // construction continues.
                    if (Connectivity.CheckRemoteReachability() == false)
                    {
                        NoConnectivity = true;
                        IsConnected = false;
                    }
                });

                // Task.Run puts the version check on a pool thread, so its awaits do not need the
                // caller's synchronization context while .Result blocks; any exception arrives
                // wrapped and is caught by the outer catch.
                bool NewerVersion = Task.Run(async () => await CheckForNewerRelease()).Result;

                // When an upgrade is required the rest of setup is skipped: no commands, handlers,
                // local data or biometric events are wired, and only the popup is shown.
                if (NewerVersion)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        BtnLoginEnabled = false;
                        var popupPage = new PopUpNewVersion(AppName, CurrentVersionNumber, ForcedVersion);
                        await App.Navigation.PushPopupAsync(popupPage);
                    });
                }
                else
                {
                    #region Subscribe Messages to This
                    // Brings the iOS biometric prompt up through AcceptTermsIOS when
                    // "LoginWithBiometrics" is sent.
                    MessagingCenter.Unsubscribe<string>("LoginPage", "LoginWithBiometrics");
                    MessagingCenter.Subscribe<string>("LoginPage", "LoginWithBiometrics", async (sender) =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await AcceptTermsIOS();
                        });
                    });

                    // Lets another part of the app start the Android fingerprint sign-in by
                    // message instead of through the toggle.
                    MessagingCenter.Unsubscribe<string>("LoginPage", "DroidLoginWithFingerprint");
                    MessagingCenter.Subscribe<string>("LoginPage", "DroidLoginWithFingerprint", (sender) =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            DroidLoginWithFingerprint();
                        });
                    });

                    // Handles "DeclineTerms" by recording that biometrics are off and telling the
                    // user.
                    MessagingCenter.Unsubscribe<string>("LoginPage", "DeclineTerms");
                    MessagingCenter.Subscribe<string>("LoginPage", "DeclineTerms", async (sender) =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DeclineTermsIOS();
                        });
                    });
                    #endregion

                    Navigation = navigation;

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        BtnLoginEnabled = true;
                        ActLoadingVisible = false;
                    });

                    #region Wire Up Commands
                    // Commands are created here only, so on the upgrade path they stay null and
                    // bound buttons have no command.
                    NewCustomerAccess_Clicked = new Command(NewCustomerAccess);
                    forgotUNameTapCommand = new Command(() => OnForgotUNameTapped());
                    signInCommand = new Command(async () => await SignIn());
                    forgotPWDTapCommand = new Command(() => OnForgotPWDTapped());
                    signInTouchIDFaceID = new Command(() => LaunchFaceIDTouchID());
                    #endregion

                    // Starts as an empty list so the Count checks see zero rather than null if the
                    // load below throws before replacing it.
                    userProfileLDData = new List<UserProfileLD>();

                    // Waited on synchronously so the profile list and the stored user name and
                    // password are in place before the iOS block below reads them; the table is
                    // refreshed first when it does not exist yet.
                    Task.Run(async () =>
                    {
                        localDataManager = new LocalDataManager();
                        if (!await taldarenLocalDB.TableExists<UserProfileLD>("UserProfileLD"))
                            localDataManager.RefreshUserProfileLD();

                        userProfileLDData = await localDataManager.GetUserProfileLD();

                        UName = await UserUtil.GetUserName();
                        Pwd = await UserUtil.GetPassword();

                    }).Wait();

                    // Biometric events and the automatic prompt are wired on iOS only; Android
                    // uses the fingerprint toggle instead.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        messageIOS = DependencyService.Get<IMessage>(); // iOS specific

                        authenticationLogic = DependencyService.Get<IAuthenticationLogic>();
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            #region IOS Biometric Check Login Events

                            // MessageIOS_Completed and AuthenticationLogic_Authenticated each
                            // unsubscribe themselves after their first call, so each handles at
                            // most one event per view model.
                            messageIOS.Completed += MessageIOS_Completed;

                            authenticationLogic.Authenticated += AuthenticationLogic_Authenticated;

                            authenticationLogic.BiometricsChecked += AuthenticationLogic_BiometricsChecked;

                            // Biometric sign-in is offered only when all three hold: the device
                            // reports Face or Touch ID, the first stored profile row has
                            // FaceIDAuthenticate 1, and a non-empty user name is stored; any
                            // missing part falls to the set-up branch.
                            FaceIDorTouchEnabled = authenticationLogic.ISFaceIDorTouchID();
                            if (FaceIDorTouchEnabled && (userProfileLDData != null && userProfileLDData.Count > 0 && userProfileLDData.First().FaceIDAuthenticate == 1) && (UName != null && UName.Length > 0)) // Face/Touch is checked
                            {
                                IsFaceTouchIDToggled = true;
                                IsFaceTouchIDEnabled = false;
                                FirstTimeFaceID = false;
                                IsFaceIDSetUpVisible = false;
                                IsSignInWithFaceIDVisible = true;

                                if (authenticationLogic.IsTouchID())
                                {
                                    SignInIOSText = "Sign in with Touch ID";
                                }
                                else
                                {
                                    SignInIOSText = "Sign in with Face ID";
                                }
                                // An empty source prompts immediately; a success is recorded so
                                // later taps do not prompt again.
                                if (source == null || source.Length == 0) // Do not show Touch/FaceID if coming from Terms & Conditions or Version pages
                                {
                                    var Success = await authenticationLogic.AuthenticateMe();
                                    HasCalledAuthenticateMe = Success;
                                }
                            }
                            else
                            {
                                // Set-up branch: biometrics count as not yet accepted, the toggle
                                // is off but usable, and the set-up option appears only when the
                                // device supports biometrics.
                                FirstTimeFaceID = true;
                                IsFaceTouchIDToggled = false;
                                IsFaceTouchIDEnabled = true;
                                IsFaceIDSetUpVisible = FaceIDorTouchEnabled;
                                IsSignInWithFaceIDVisible = false;
                            }
                            #endregion
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures during construction are only logged, so the page keeps whatever state
                // was already applied.
                UserUtil.WriteLog(UserName, LogLevel.Critical, $"Err in LoginViewModel(): Err={ex.Message};InnerException: {ex.InnerException}; StackTrace: {ex.StackTrace}");
            }
        }



        /// <summary>
        /// Compares the installed version with the platform's minimum from the server. For example,
        /// installed "1.4.2" against minimum "1.5" gives CompareTo &lt; 0 and returns true. Version
        /// treats missing parts as lower, so installed "1.5" against "1.5.0" also returns true. A
        /// null server reply or an unparsable minimum returns false; an unparsable installed
        /// version throws.
        /// </summary>
        private async Task<bool> CheckForNewerRelease()
        {
            IsNewerReleaseAvailable = false;

            CurrentVersionNumber = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
            string CurrentBuildNumber = DependencyService.Get<IAppVersionAndBuild>().GetBuildNumber();
            AppName = DependencyService.Get<IAppVersionAndBuild>().GetAppName();

            AppVersion appver = await this.GetAppVersion();
            if (appver != null)
            {
                // Only a non-null reply updates ForcedVersion; otherwise it keeps its previous
                // value, which starts as an empty string and fails to parse below.
                ForcedVersion = (Device.RuntimePlatform == Device.iOS) ? appver.MinVersionIOS : appver.MinVersionAndroid;
            }

            if (Version.TryParse(ForcedVersion, out Version minimumVersion))
            {
                Version currentVersion = new Version(CurrentVersionNumber);

                if (currentVersion.CompareTo(minimumVersion) < 0)
                {
                    IsNewerReleaseAvailable = true;
                    return IsNewerReleaseAvailable;
                }
                else
                {
                    return IsNewerReleaseAvailable;
                }
            }
            else
            {
                return IsNewerReleaseAvailable;
            }
        }


        /// <summary>
        /// Creates a new UserAccountServices each call and returns its reply unchanged, possibly
        /// null.
        /// </summary>
        public async Task<AppVersion> GetAppVersion()
        {
            UserAccountServices userAccountServices = new UserAccountServices();
            AppVersion appVersion = await userAccountServices.GetAppVersion();
            return appVersion;
        }
        /// <summary>
        /// Bound to the iOS biometric button. When the last reported type was FaceId, the device
        /// options are checked again first. The prompt is then shown only when a stored profile
        /// chose biometrics, and only if the constructor's automatic prompt did not already
        /// succeed.
        /// </summary>
        private void LaunchFaceIDTouchID()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Need to relaunch Face/TouchI dif user taps logical Y to use Face/Touch ID
                if (AuthenticateMethod == BiometricTypes.FaceId)
                {
                    this.authenticationLogic.CheckBiometricOptions();
                }
                if (FaceIDorTouchEnabled && (userProfileLDData != null && userProfileLDData.Count > 0 && userProfileLDData.First().FaceIDAuthenticate == 1))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsFaceTouchIDToggled = true;
                        IsFaceTouchIDEnabled = false;

                        FirstTimeFaceID = false;
                        if (!HasCalledAuthenticateMe)
                        {
                            await authenticationLogic.AuthenticateMe();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Runs the whole manual sign-in on the main thread: it clears storage, trims the inputs,
        /// authenticates with the chosen method and, on a result above 0, continues to SignInLive.
        /// Exceptions anywhere inside go to ExceptionSignIn.
        /// </summary>
        private async Task SignIn()
        {
            try
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    // Runs before the login-enabled check, so storage is cleared even when the
                    // button is disabled and nothing else happens.
                    await UserUtil.RemoveStorageItems();

                    ManualSignIn = true;

                    if (UserName != null)
                        UserName = UserName.Trim();

                    if (Password != null)
                        Password = Password.Trim();

                    if (btnLoginEnabled)
                    {
                        if (UserName != null && UserName.Length > 3 && UserName.Substring(0, 3) == "***")
                        {
                            await UserUtil.WriteLog("LoginViewModel.SignIn()", LogLevel.Information, $"btnLoginEnabled == true. Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}");
                        }
                        else
                        {
                            await UserUtil.WriteLog("LoginViewModel.SignIn()", LogLevel.Information, $"btnLoginEnabled == true. Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}");
                        }

                        // Authenticate returns 1 on success and -1 on every failure, so only a
                        // positive result continues.
                        var authResult = 0;
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // The same choice decides what Authenticate stores: FaceId writes
                            // FaceIDAuthenticate 1, Credentials writes 0.
                            BiometricTypes biometric = (IsFaceTouchIDToggled ? BiometricTypes.FaceId : BiometricTypes.Credentials);
                            authResult = await Authenticate(biometric, UserName, Password);
                            if (authResult > 0)
                            {
                                // The first time biometrics are switched on, the terms popup is
                                // shown and SignInLive is not called on this path.
                                if (FaceIDorTouchEnabled && IsFaceTouchIDToggled && FirstTimeFaceID)
                                {
                                    // Popup T and C
                                    var popupPage = new PopUpTandC();
                                    await App.Navigation.PushPopupAsync(popupPage);
                                }
                                else
                                {
                                    // Example: stored name "user1", typed "user2" on a manual
                                    // sign-in, so the set-up option is shown again. Authenticate
                                    // has already written the profile row for this attempt by this
                                    // point, so the delete removes that row.
                                    if ((UName != null && ManualSignIn && UName != UserName) || (IsFaceIDSetUpVisible && !IsFaceTouchIDToggled))
                                    {
                                        IsFaceIDSetUpVisible = true;
                                        IsSignInWithFaceIDVisible = false;
                                        IsFaceTouchIDEnabled = false;

                                        // Delete the old profile so we can set it up again with Face/Touch ID turned off
                                        localDataManager.DeleteUserProfileLD();
                                    }
                                    await SignInLive(biometric, UserName, Password, "SignIn())");
                                }
                            }
                        }
                        else
                        {
                            // Android uses the fingerprint method only when the option is both
                            // enabled and toggled on; otherwise it signs in with plain
                            // credentials.
                            if (IsDroidFingerPrintEnabled && IsDroidFingerPrintToggled)
                            {
                                authResult = await Authenticate(BiometricTypes.DroidFingerPrint, UserName, Password);
                            }
                            else
                            {
                                authResult = await Authenticate(BiometricTypes.Credentials, UserName, Password);
                            }

                            if (authResult > 0)
                            {
                                if (IsDroidFingerPrintEnabled && IsDroidFingerPrintToggled)
                                {
                                    await SignInLive(BiometricTypes.DroidFingerPrint, UserName, Password, "SignIn(): Android1");
                                }
                                else
                                {
                                    await SignInLive(BiometricTypes.Credentials, UserName, Password, "SignIn(): Android2");
                                }
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ExceptionSignIn(ex);
            }
        }

        /// <summary>
        /// Logs the error with the password length only, then shows the generic login error and
        /// re-enables the button; the inner catch repeats the same recovery if that logging or
        /// dispatch throws.
        /// </summary>
        private void ExceptionSignIn(Exception e)
        {
            int passwordLength = 0;
            if (Password != null)
                passwordLength = Password.Length;

            try
            {
                UserUtil.WriteLog(UserName, LogLevel.Critical, $"(1)Err in Signin: Error in SignIn. Err={e.Message},PasswordLength={passwordLength}");

                Device.BeginInvokeOnMainThread(() =>
                {
                    ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.LoginError, "OK", "Cancel"));
                    ActLoadingVisible = false;
                    BtnLoginEnabled = true;
                });
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog(UserName, LogLevel.Critical, $"(3)Err in Signin: Exception in ExceptionSignIn. Err={ex.Message},Err in Signin. Err={e.Message},PasswordLength={passwordLength}");

                Device.BeginInvokeOnMainThread(() =>
                {
                    ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.LoginError, "OK", "Cancel"));
                    ActLoadingVisible = false;
                    BtnLoginEnabled = true;
                });
            }
        }

        /// <summary>
        /// Handles the first Completed event only, since it unsubscribes at once; it switches
        /// biometrics back off, marks them as not yet accepted and signs in with the typed
        /// credentials.
        /// </summary>
        private async void MessageIOS_Completed(bool isCompleted)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Remove event and Logical Y is not pressed
                messageIOS.Completed -= MessageIOS_Completed;

                IsFaceTouchIDToggled = false;
                IsFaceTouchIDEnabled = true;

                ActLoadingVisible = false;
                FirstTimeFaceID = true;

                await SignInLive(BiometricTypes.Credentials, UserName, Password, "MessageIOS_Completed");
            });
        }

        /// <summary>
        /// Records the reported type for LaunchFaceIDTouchID; a device reporting None has the
        /// set-up option hidden.
        /// </summary>
        private void AuthenticationLogic_BiometricsChecked(BiometricTypes biometricType)
        {
            AuthenticateMethod = biometricType;
            if (biometricType == BiometricTypes.None)
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsFaceIDSetUpVisible = false;
                });
        }

        /// <summary>
        /// On success, signs in with the stored UName and Pwd using the FaceId method, but only
        /// when both are non-null. On failure, it turns the toggle off and re-enables it. Either
        /// way it then unsubscribes, so later results are not handled by this view model.
        /// </summary>
        private async void AuthenticationLogic_Authenticated(BiometricTypes biometricType, bool success)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    this.AuthenticateResult = string.Concat(biometricType.ToString(), success ? "OK" : "FAIL");

                    ActLoadingVisible = true;
                    if (success)
                    {
                        if (UName != null && Pwd != null)
                            await SignInLive(BiometricTypes.FaceId, UName, Pwd, "AuthenticateionLogic_Authenticated");
                        FirstTimeFaceID = false;
                    }
                    else
                    {
                        IsFaceTouchIDToggled = false;
                        IsFaceTouchIDEnabled = true;
                        ActLoadingVisible = false;
                    }
                    authenticationLogic.Authenticated -= AuthenticationLogic_Authenticated;
                });
            }
            catch (Exception ex)
            {
                await UserUtil.WriteLog(UserName, LogLevel.Critical, $"Err in LoginViewModel.AuthenticationLogic_Authenticated: Err={ex.Message};InnerException: {ex.InnerException}; StackTrace: {ex.StackTrace}");
                Device.BeginInvokeOnMainThread(() =>
                {
                    ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.InvalidLogin, "OK", "Cancel"));
                    ActLoadingVisible = false;
                    BtnLoginEnabled = true;
                });
            }
        }

        /// <summary>
        /// Runs from the toggle setter and the "DroidLoginWithFingerprint" message. With the toggle
        /// off, it only writes DroidFingerPrint 0. Otherwise it asks the platform security service
        /// for a fingerprint. A failure turns the toggle back off, which re-enters this method. A
        /// success writes 1, authenticates with the stored credentials and signs in when the result
        /// is 1.
        /// </summary>
        public async void DroidLoginWithFingerprint()
        {
            if (!IsDroidFingerPrintToggled)
            {
                UpdateProfileDroid(0);
                return;
            }

            var AuthResult = await DependencyService.Get<ISecurity>().AuthenticateFingerprint();

            if (!AuthResult)         // Failed authentication
            {
                IsDroidFingerPrintEnabled = true;
                IsDroidFingerPrintToggled = false;
                return;
            }

            if (AuthResult)         // Finger print matches or there is no fingerprint set up on device
            {
                UpdateProfileDroid(1);
                // Uses UName and Pwd loaded at construction, not the entry fields, so a scan can
                // sign in without typing.
                var authenticated = await this.Authenticate(BiometricTypes.DroidFingerPrint, UName, Pwd);

                if (authenticated == 1)
                {
                    await SignInLive(BiometricTypes.DroidFingerPrint, UName, Pwd, "DroidLoginWithFingerPrint()");
                }
            }
        }

        /// <summary>
        /// Wraps the fingerprint plugin's AuthenticateAsync, showing the given reason text, and
        /// returns only whether the scan was accepted.
        /// </summary>
        private async Task<bool> AuthenticateFingerPrint(string reason)
        {
            var result = await Plugin.Fingerprint.CrossFingerprint.Current.AuthenticateAsync(reason);

            if (result.Authenticated == true)
            {
                return true;            // Face recognition or finger print succeeded.
            }
            else
            {
                // Face recognition and/or Finger print did not succeed
                return false;
            }
        }

        /// <summary>
        /// Checks, in order, reachability, an empty user name, an empty password and then the
        /// server result, returning -1 with an alert at the first failure. On success it stores the
        /// token and credentials and rewrites the profile row, then returns 1. The UserName and Pwd
        /// parameters hide the property and field with the same names inside this method.
        /// </summary>
        private async Task<int> Authenticate(BiometricTypes biometricTypes, string UserName, string Pwd)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ActLoadingVisible = true;
                });

                _displayAlertMessage = new DisplayAlertMessage();
                _displayAlertMessage.Title = "Login";

                Connectivity.CheckRemoteReachability();
                // A local manager hides the field, so this method works even when the constructor
                // never created one.
                var localDataManager = new LocalDataManager();
                if (Connectivity.CheckRemoteReachability() == false)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.NoConnectivity, "OK", ""));
                        BtnLoginEnabled = true;
                        ActLoadingVisible = false;
                    });

                    return await Task.FromResult(-1);
                }

                #region Validate User Name/Password
                if (string.IsNullOrEmpty(UserName))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        BtnLoginEnabled = true;
                        ActLoadingVisible = false;
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.NoUserName, "OK", ""));
                    });

                    return await Task.FromResult(-1);
                }

                if (string.IsNullOrEmpty(Pwd))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        BtnLoginEnabled = true;
                        ActLoadingVisible = false;
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.NoPassword, "OK", ""));
                    });

                    return await Task.FromResult(-1);
                }
                #endregion


                // Stores the name as given; only the copy sent to the server has "***" removed.
                // For example, "***user1" sends "user1" but stores "***user1".
                UserUtil.StoreUserName(UserName);

                var userAccount = new UserAccount();
                userAccount.User = UserName.Replace("***", "");
                userAccount.Password = Pwd;

                var _userAccountServices = new UserAccountServices();
                var result = "";
                result = await _userAccountServices.AuthenticateUser(userAccount);

                #region Validate result
                // A null or empty server reply counts as a rejected login.
                if ((result == null) || (result.Length == 0))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ActLoadingVisible = false;
                        BtnLoginEnabled = true;
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.InvalidLogin, "OK", ""));
                    });

                    return await Task.FromResult(-1);
                }
                #endregion

                // Removes every double quote from the reply, so a quoted value such as "\"abc\""
                // is stored as abc.
                result = result.Replace("\"", "");
                UserUtil.StoreToken(result);
                UserUtil.RemoveUserName();
                UserUtil.RemovePassword();
                UserUtil.StoreUserName(UserName);
                UserUtil.StorePassword(Pwd);

                //Store a records
                UserProfileLD userProfileLD = new UserProfileLD();
                // With UserID fixed at 1 and the table refreshed before the insert, the profile
                // table holds one row for the last signed-in user.
                userProfileLD.UserID = 1; //Always overwrite with one record

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // iOS records only the Face/Touch ID choice and Android only the fingerprint
                    // choice; the other flag is written as 0.
                    userProfileLD.FaceIDAuthenticate = (biometricTypes == BiometricTypes.Credentials ? 0 : 1);
                    userProfileLD.DroidFingerPrint = 0;
                }
                else
                {
                    userProfileLD.FaceIDAuthenticate = 0;
                    userProfileLD.DroidFingerPrint = (biometricTypes == BiometricTypes.DroidFingerPrint ? 1 : 0);
                }

                await UserUtil.WriteLog(UserName, LogLevel.Information, $"Logged In");
                localDataManager.RefreshUserProfileLD();
                await localDataManager.PopulateUserProfileLD(userProfileLD);
                await UserUtil.WriteLog(UserName, LogLevel.Information, $"PopulateUserProfileLD");
                return await Task.FromResult(1); // Success;
            }
            catch (Exception ex)
            {
                // Any exception becomes -1 with an alert, so callers treat it like a rejected
                // login.
                return await ExceptionAuthenticate(token, ex);
            }
        }

        /// <summary>
        /// Writes one of two critical log entries, chosen by whether the token is empty, then posts
        /// the generic error alert and re-enables the button. It returns -1 even when the logging
        /// itself throws.
        /// </summary>
        private async Task<int> ExceptionAuthenticate(string token, Exception e)
        {
            try
            {
                if ((token == null) || (token == string.Empty))
                {
                    UserUtil.WriteLog(UserName, LogLevel.Critical, $"(1)ExceptionAuthenticate: Error in Authenticate. Token is null or empty. Err={e.Message};InnerException: {e.InnerException}; StackTrace: {e.StackTrace}");
                }
                else
                {
                    UserUtil.WriteLog(UserName, LogLevel.Critical, $"(2)ExceptionAuthenticate: Error in Authenticate. Token is NOT null or empty. Err={e.Message};InnerException: {e.InnerException}; StackTrace: {e.StackTrace}");
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    ActLoadingVisible = false;
                    BtnLoginEnabled = true;
                    await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.LoginError, "OK", "Cancel"));
                });

                return -1;
            }
            catch (Exception ex)
            {
                await UserUtil.WriteLog(UserName, LogLevel.Critical, $"(3)ExceptionAuthenticate: Exception in ExceptionAuthenticate. Err={ex.Message},Err in Authenticate. Err={e.Message};InnerException: {e.InnerException}; StackTrace: {e.StackTrace}");

                Device.BeginInvokeOnMainThread(async () =>
                {
                    ActLoadingVisible = false;
                    BtnLoginEnabled = true;
                    await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.LoginError, "OK", "Cancel"));
                });

                return -1;
            }
        }

        /// <summary>
        /// Rewrites the single profile row with the given Face ID flag and returns the count from
        /// PopulateUserProfileLD; it uses the constructor's localDataManager field, so it relies on
        /// that field having been created.
        /// </summary>
        public async Task<int> UpdateProfile(int FaceIDAuthenticate)
        {
            UserProfileLD userProfileLD = new UserProfileLD();
            userProfileLD.UserID = 1;
            userProfileLD.FaceIDAuthenticate = FaceIDAuthenticate;
            localDataManager.RefreshUserProfileLD();
            return await localDataManager.PopulateUserProfileLD(userProfileLD);
        }

        /// <summary>
        /// Rewrites the single profile row for Android with FaceIDAuthenticate 0; being async void,
        /// its callers cannot await or observe the write.
        /// </summary>
        public async void UpdateProfileDroid(int DroidFingerPrint)
        {
            UserProfileLD userProfileLD = new UserProfileLD();
            userProfileLD.UserID = 1;
            userProfileLD.FaceIDAuthenticate = 0;
            userProfileLD.DroidFingerPrint = DroidFingerPrint;

            localDataManager.RefreshUserProfileLD();

            await localDataManager.PopulateUserProfileLD(userProfileLD);
        }

        private async Task<LoanSummariesDto> GetLoanSummary()
        {
            return await APIManager.GetLoanSummary();
        }

        /// <summary>
        /// Copies the typed name into UName so a later Authenticated success signs in as this user,
        /// then prompts only if the automatic prompt has not already succeeded.
        /// </summary>
        private async Task AcceptTermsIOS()
        {
            UName = UserName;
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!HasCalledAuthenticateMe)
                {
                    await authenticationLogic.AuthenticateMe();
                }
            });
        }

        /// <summary>
        /// Records FaceIDAuthenticate 0 first, then shows a short notice naming Touch ID or Face ID
        /// according to the device.
        /// </summary>
        private async Task DeclineTermsIOS()
        {
            await UpdateProfile(0);
            Device.BeginInvokeOnMainThread(async () =>
            {
                string FaceOrTouch = (authenticationLogic.IsTouchID() ? "Touch ID" : "Face ID");
                messageIOS.LongAlert("You are being signed in without " + FaceOrTouch);
            });
        }

        /// <summary>
        /// The final step of every sign-in route. It ensures a token exists, downloads and checks
        /// the loan summaries, then replaces the local loan and offer tables. After that it stores
        /// the first loan number, opens the loan page for that loan on the main thread, and starts
        /// session tracking. sSrc names the caller.
        /// </summary>
        public async Task SignInLive(BiometricTypes biometricTypes, string userName, string Pwd, string sSrc)
        {
            try
            {
                // A second call while one is running, or after one succeeded, returns without
                // doing anything.
                if (HasSignedIn)
                {
                    return;
                }
                HasSignedIn = true;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    ActLoadingVisible = true;
                });

                // The "***" prefix is removed before anything else uses the name, including the
                // demo check and logs below.
                UserName = userName.Replace("***", "");

                #region Get & Validate Token
                var token = "";
                token = await UserUtil.GetToken();
                // Reauthenticates only when no token is stored; a quoted reply is unquoted and
                // stored exactly as in Authenticate.
                if ((token == null) || (token.Length == 0))
                {
                    UserAccount userAccount = new UserAccount();
                    userAccount.User = UserName;
                    userAccount.Password = Pwd;
                    var _userAccountServices = new UserAccountServices();
                    token = await _userAccountServices.AuthenticateUser(userAccount);
                    if (token == null)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.InvalidLogin, "OK", "Cancel"));
                            ActLoadingVisible = false;
                            BtnLoginEnabled = true;
                        });
                        return;
                    }
                    token = token.Replace("\"", "");
                    UserUtil.StoreToken(token);
                }
                #endregion

                #region Get Loan list from Server
                string environment = ConfigurationManager.GetConfigurationSettings("environment");

                LoanSummariesDto loanSummaryDTO = null;
                // In the "DEMO" environment, the user name QUICKPAY100, matched in any letter
                // case, gets the canned summary from GetLoanSummaryTest instead of a server call.
                if (environment == "DEMO" && UserName.ToUpper() == "QUICKPAY100")
                {
                    loanSummaryDTO = APIManager.GetLoanSummaryTest();
                }
                else
                {
                    LoanSummariesDto loanSummaries = await GetLoanSummary();
                    loanSummaryDTO = loanSummaries;
                }

                if (UserName != null && UserName.Length > 3 && UserName.Substring(0, 3) == "***")
                {
                    await UserUtil.WriteLog($"In SignInLive - After APIManager.GetLoanSummary()", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                }
                else
                {
                    await UserUtil.WriteLog($"In SignInLive - After APIManager.GetLoanSummary()", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                }

                #region Validate Loan Data
                // The three checks (no summary, summary not fully loaded, no loans) each clear the
                // guard so the user can retry. Each also shows an error and, on iOS, turns a
                // switched-on biometric toggle back off so the next attempt uses credentials.
                if (loanSummaryDTO == null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ActLoadingVisible = false;
                        HasSignedIn = false;
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.FiServError, "OK", "Cancel"));
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            if (IsFaceTouchIDToggled)
                            {
                                IsFaceTouchIDToggled = false;
                                IsFaceTouchIDEnabled = true;
                            }
                        }
                    });
                    return;
                }

                if (loanSummaryDTO.IsFullyLoaded == false)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ActLoadingVisible = false;
                        HasSignedIn = false;
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.FiServError, "OK", "Cancel"));
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            if (IsFaceTouchIDToggled)
                            {
                                IsFaceTouchIDToggled = false;
                                IsFaceTouchIDEnabled = true;
                            }
                        }
                    });
                    return;
                }

                if (loanSummaryDTO.LoanSummaries.Count < 1)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ActLoadingVisible = false;
                        HasSignedIn = false;
                        await ErrorHandler.DisplayAlert(new ErrorObject("Login", TALDARENStringResource.NoLoans, "OK", "Cancel"));
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            if (IsFaceTouchIDToggled)
                            {
                                IsFaceTouchIDToggled = false;
                                IsFaceTouchIDEnabled = true;
                            }
                        }
                    });
                    return;
                }
                #endregion
                #endregion               
                {
                        if (UserName != null && UserName.Length > 3 && UserName.Substring(0, 3) == "***")
                        {
                            await UserUtil.WriteLog($"In SignInLive - Before RefreshLoanDataLD", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                        }
                        else
                        {
                            await UserUtil.WriteLog($"In SignInLive - Before RefreshLoanDataLD", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                        }
                        // Clears the loan table through the constructor's manager;
                        // PopulateLoansLOCAL then clears it again through its own before
                        // inserting.
                        localDataManager.RefreshLoanDataLD();

                        if (UserName != null && UserName.Length > 3 && UserName.Substring(0, 3) == "***")
                        {
                            await UserUtil.WriteLog($"In SignInLive - After RefreshLoanDataLD, Before PopulateLoansLOCAL", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                        }
                        else
                        {
                            await UserUtil.WriteLog($"In SignInLive - After RefreshLoanDataLD, Before PopulateLoansLOCAL", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                        }

                    // Blocks until every loan row is written so that GetAllLoanData below reads
                    // the new rows.
                    Task.Run(async () =>
                    {
                        await PopulateLoansLOCAL(loanSummaryDTO);
                    }).Wait();
                    
                    if (UserName != null && UserName.Length > 3 && UserName.Substring(0, 3) == "***")
                    {
                        await UserUtil.WriteLog($"In SignInLive - After PopulateLoansLOCAL", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                    }
                    else
                    {
                        await UserUtil.WriteLog($"In SignInLive - After PopulateLoansLOCAL", LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                    }
                
                    // Awaited, so SignInLive does not return until loans and offers are stored and
                    // the page switch has been queued.
                    await Device.InvokeOnMainThreadAsync(async () =>
                                {
                                    #region Get Loan offers
                                    List<LoanDataLD> loans = new List<LoanDataLD>();
                                    loans = await GetAllLoanData();
                                    List<string> loanlist = new List<string>();
                        // The first stored loan becomes the default; "0" is kept only until it is
                        // replaced, because an empty table returns early.
                        String LoanNumber = "0"; // use first loan as default.  Will be used to initialize main menu after signing in.
                        // No stored loans ends the sign-in silently: the overlay is hidden and the
                        // guard cleared, with no alert.
                        if (loans.Count > 0)
                            LoanNumber = loans[0].LoanNumber;
                        else
                        { // No Loans exist
                            ActLoadingVisible = false;
                            HasSignedIn = false;
                            return;
                        }

                        await UserUtil.StoreLoanNumber(LoanNumber);

                        // The offer table is cleared once before the loop, so offers for every
                        // loan build up in it rather than each loan replacing the previous one.
                        localDataManager.RefreshLoanOfferDetailLD();

                        foreach (LoanDataLD item in loans)
                        {
                            loanlist.Add(item.LoanNumber);

                            List<LoanOfferDetail> loanOfferDetail = null;
                            loanOfferDetail = await GetQualifyingOfferByLoanNumber(item.LoanNumber);

                            // A loan's offers are stored only when the list is non-empty and its
                            // first entry is non-null.
                            if (loanOfferDetail != null && loanOfferDetail.Count > 0 && loanOfferDetail[0] != null)
                            {
                                await PopulateLoanOfferDetailLOCAL(loanOfferDetail);
                            }
                        }

                        await GetLoanList();

                        if (UserName != null && UserName.Length > 3 && UserName.Substring(0, 3) == "***")
                        {
                            await UserUtil.WriteLog($"In SignInLive - Before going to MyLoanPage(): " + LoanNumber, LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                        }
                        else
                        {
                            await UserUtil.WriteLog($"In SignInLive - Before going to MyLoanPage(): " + LoanNumber, LogLevel.Information, $"Username: {UserName}, IsFaceTouchIDToggled: {IsFaceTouchIDToggled}, environment: {environment}");
                        }

                        // The QuickPay data for the default loan is fetched and passed to the new
                        // loan page, which becomes the Detail of the main BasePage.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IPaymentServices paymentServices = new PaymentServices();
                            QuickPayDTO quickpaydto = await paymentServices.GetQuickPay(LoanNumber);

                            (Xamarin.Forms.Application.Current.MainPage as BasePage).Detail = new NavigationPage(new MyLoanPage(quickpaydto));

                            ActLoadingVisible = false;
                        });
                        #endregion

                        // Session tracking starts only after the page switch has been posted.
                        await SessionManager.Instance.StartTrackSessionAsync();
                    });
                }
            }
            catch (Exception ex)
            {
                // Clearing the guard lets the user sign in again after an unexpected error.
                HasSignedIn = false;

                UserUtil.WriteLog("SignInLive Exception", LogLevel.Error, "Error msg: " + ex.Message);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ErrorHandler.DisplayAlert(new ErrorObject("Error", TALDARENStringResource.SignInLiveError, "OK", "Cancel"));
                });

                return;
            }
        }

        private async Task<List<LoanDataLD>> GetAllLoanData()
        {
            return await localDataManager.GetAllLoanData();
        }

        private async Task<List<LoanOfferDetail>> GetQualifyingOfferByLoanNumber(string loanNumber)
        {
            return await APIManager.GetQualifyOfferByLoanNumber(loanNumber);
        }

        /// <summary>
        /// Clears the loan table and inserts one row per summary, using a local manager. Missing
        /// address or detail blocks fall back to empty text, zero amounts, "Currently unavailable"
        /// or today's date. It returns -1 at the first insert that returns below 1, and 1 for an
        /// empty list.
        /// </summary>
        private async Task<int> PopulateLoansLOCAL(LoanSummariesDto loanSummariesDto)
        {
            LocalDataManager localDataManager = new LocalDataManager();
            localDataManager.RefreshLoanDataLD();
            int returnResult = 1; // Success
            // The summary-wide loaded flag is stored on every row as 1 or 0.
            int IsFullyLoaded = loanSummariesDto.IsFullyLoaded ? 1 : 0;
            
            foreach (var loanInfoDTO in loanSummariesDto.LoanSummaries)
            {
                var loanDataLD = new LoanDataLD();

                loanDataLD.LoanNumber = loanInfoDTO.Loannumber;

                loanDataLD.BorrowerFullName = loanInfoDTO.BorrowerFullName;
                loanDataLD.Attention = loanInfoDTO.PropertyAddress == null ? string.Empty : loanInfoDTO.PropertyAddress.Attention;
                loanDataLD.PropertyStreet = loanInfoDTO.PropertyAddress == null ? string.Empty : loanInfoDTO.PropertyAddress.StreetAddress;
                loanDataLD.PropertyCity = loanInfoDTO.PropertyAddress == null ? string.Empty : loanInfoDTO.PropertyAddress.City;
                loanDataLD.PropertyState = loanInfoDTO.PropertyAddress == null ? string.Empty : loanInfoDTO.PropertyAddress.State;
                loanDataLD.PropertyZipCode = loanInfoDTO.PropertyAddress == null ? string.Empty : loanInfoDTO.PropertyAddress.ZipCode;
                loanDataLD.HomePhone = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.PrimaryPhone;
                loanDataLD.WorkPhone = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.WorkPhone;
                loanDataLD.CellPhone = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.CellPhone;
                loanDataLD.Fax = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.FaxNumber;
                loanDataLD.NextPaymentDue = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.NextPaymentDue;
                loanDataLD.PreviousPaymentReceived = loanInfoDTO.LoanDetails == null ? 0.00M : Convert.ToDecimal(loanInfoDTO.LoanDetails.LastPaymentReceived);
                loanDataLD.PendingPayment = 0.00M;
                loanDataLD.TotalDue = loanInfoDTO.LoanDetails == null ? 0.00M : Convert.ToDecimal(loanInfoDTO.LoanDetails.TotalDue);
                loanDataLD.LienType = "15";
                loanDataLD.LoanTerm = string.Empty;
                loanDataLD.MailingStreet = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.MailingAddress.StreetAddress;
                loanDataLD.MailingCity = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.MailingAddress.City;
                loanDataLD.MailingState = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.MailingAddress.State;
                loanDataLD.MailingZipCode = loanInfoDTO.LoanDetails == null ? string.Empty : loanInfoDTO.LoanDetails.BorrowerInfo.MailingAddress.ZipCode;

                loanDataLD.OrigLoanAmount = loanInfoDTO.LoanDetails == null ? 0.00M : Convert.ToDecimal(loanInfoDTO.LoanDetails.OriginalLoanAmount);
                loanDataLD.UnpaidPrincipalBal = loanInfoDTO.LoanDetails == null ? 0.00M : Convert.ToDecimal(loanInfoDTO.LoanDetails.CurrentPrincipal);
                loanDataLD.EscrowBal = loanInfoDTO.LoanDetails == null ? 0.00M : Convert.ToDecimal(loanInfoDTO.LoanDetails.EscrowBalance);
                loanDataLD.LoanOrigDate = loanInfoDTO.LoanDetails == null ? "Currently unavailable" : loanInfoDTO.LoanDetails.LoanOriginationDate;
                loanDataLD.FirstPaymentDate = loanInfoDTO.LoanDetails == null ? "Currently unavailable" : loanInfoDTO.LoanDetails.FirstPaymentDate;
                loanDataLD.LoanMaturityDate = loanInfoDTO.LoanDetails == null ? DateTime.Today.ToString() : loanInfoDTO.LoanDetails.LoanMaturityDate;
                // The rate is stored as a fraction; for example 4.25 becomes 0.0425, and a missing
                // detail block gives 0.
                loanDataLD.CurrentInterestRate = loanInfoDTO.LoanDetails == null ? (float)0.00 : ((float)loanInfoDTO.LoanDetails.CurrentInterestRate / (float)100);
                // Only the Problem status sets this flag to 1; every other status stores 0.
                loanDataLD.ProblemLoan = (loanInfoDTO.Status == LoanStatus.Problem) ? 1 : 0;
                loanDataLD.IsFullyLoaded = IsFullyLoaded;
                loanDataLD.LastPaymentDate = loanInfoDTO.LoanDetails == null ? "Currently unavailable" : loanInfoDTO.LoanDetails.LastPaymentDate;
                returnResult = await localDataManager.PopulateLoansLD(loanDataLD);
                if (returnResult < 1)
                {
                    return -1;
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Inserts the offers for one loan without clearing the table, which SignInLive does once
        /// before calling this for each loan. It copies the top-level fields and packs the nested
        /// detail into one JSON text column, returning -1 at the first failed insert.
        /// </summary>
        private async Task<int> PopulateLoanOfferDetailLOCAL(List<LoanOfferDetail> loanOfferDetail)
        {
            LocalDataManager localDataManager = new LocalDataManager();
            int returnResult = 1; // Success

            foreach (LoanOfferDetail item in loanOfferDetail)
            {
                LoanOfferDetailLD loanOfferDetailLD = new LoanOfferDetailLD();

                loanOfferDetailLD.LoanTypeId = item.LoanTypeId;
                loanOfferDetailLD.LoanTypeDisclaimer = item.LoanTypeDisclaimer;
                loanOfferDetailLD.MarketingLoanTemplateTypeId = item.MarketingLoanTemplateTypeId;
                // The row's loan number comes from the nested detail object, not from the
                // top-level offer.
                loanOfferDetailLD.LoanNumber = item.LnOfferDetail.LoanNumber;
                loanOfferDetailLD.IsUserInterested = item.IsUserInterested;
                loanOfferDetailLD.UserRespondedDate = item.UserRespondedDate;
                loanOfferDetailLD.LODetail = item.LODetail;
                loanOfferDetailLD.BorrowerFirstName = item.BorrowerFirstName;
                loanOfferDetailLD.CRMOpportunityId = item.CRMOpportunityId;
                loanOfferDetailLD.ViewName = item.ViewName;
                // Stored as 1 or 0 because the local row keeps this flag as an integer.
                loanOfferDetailLD.IsUserActionNeeded = (item.IsUserActionNeeded) ? 1 : 0;

                var offerDetail = new LnOfferDetailLD();
                offerDetail.EncompassLoanNumber = item.LnOfferDetail.EncompassLoanNumber;
                offerDetail.TotalScore = item.LnOfferDetail.TotalScore;
                offerDetail.PandI = item.LnOfferDetail.PandI;
                offerDetail.BalancePrincipal = item.LnOfferDetail.BalancePrincipal;
                offerDetail.OriginalTerm = item.LnOfferDetail.OriginalTerm;
                offerDetail.EndorsementDate = item.LnOfferDetail.EndorsementDate;
                offerDetail.TargetType = item.LnOfferDetail.TargetType;
                offerDetail.IsEligible = item.LnOfferDetail.IsEligible;
                offerDetail.IsEligibleNonPrime = item.LnOfferDetail.IsEligibleNonPrime;
                offerDetail.NewRate = item.LnOfferDetail.NewRate;
                offerDetail.NewTerm = item.LnOfferDetail.NewTerm;
                offerDetail.NewBalancePrincipal = item.LnOfferDetail.NewBalancePrincipal;
                offerDetail.MetricValue1 = item.LnOfferDetail.MetricValue1;
                offerDetail.MetricValue2 = item.LnOfferDetail.MetricValue2;
                offerDetail.MetricValue3 = item.LnOfferDetail.MetricValue3;
                offerDetail.MetricValue4 = item.LnOfferDetail.MetricValue4;
                offerDetail.Apr = item.LnOfferDetail.Apr;
                offerDetail.Apr1 = item.LnOfferDetail.Apr1;
                offerDetail.Apr2 = item.LnOfferDetail.Apr2;
                offerDetail.Apr3 = item.LnOfferDetail.Apr3;
                offerDetail.Apr4 = item.LnOfferDetail.Apr4;
                offerDetail.MaxCashOutAmount = item.LnOfferDetail.MaxCashOutAmount;
                offerDetail.MaxCashOutAmount1 = item.LnOfferDetail.MaxCashOutAmount1;
                offerDetail.MaxCashOutAmount2 = item.LnOfferDetail.MaxCashOutAmount2;
                offerDetail.MaxCashOutAmount3 = item.LnOfferDetail.MaxCashOutAmount3;
                offerDetail.MaxCashOutAmount4 = item.LnOfferDetail.MaxCashOutAmount4;
                offerDetail.MonthlyMip = item.LnOfferDetail.MonthlyMip;
                offerDetail.MonthlyMip1 = item.LnOfferDetail.MonthlyMip1;
                offerDetail.MonthlyMip2 = item.LnOfferDetail.MonthlyMip2;
                offerDetail.MonthlyMip3 = item.LnOfferDetail.MonthlyMip3;
                offerDetail.MonthlyMip4 = item.LnOfferDetail.MonthlyMip4;
                offerDetail.MonthlyMipfactor = item.LnOfferDetail.MonthlyMipfactor;
                offerDetail.MonthlyMipfactor1 = item.LnOfferDetail.MonthlyMipfactor1;
                offerDetail.MonthlyMipfactor2 = item.LnOfferDetail.MonthlyMipfactor2;
                offerDetail.MonthlyMipfactor3 = item.LnOfferDetail.MonthlyMipfactor3;
                offerDetail.MonthlyMipfactor4 = item.LnOfferDetail.MonthlyMipfactor4;
                offerDetail.MonthlySavings = item.LnOfferDetail.MonthlySavings;
                offerDetail.MonthlySavings1 = item.LnOfferDetail.MonthlySavings1;
                offerDetail.MonthlySavings2 = item.LnOfferDetail.MonthlySavings2;
                offerDetail.MonthlySavings3 = item.LnOfferDetail.MonthlySavings3;
                offerDetail.MonthlySavings4 = item.LnOfferDetail.MonthlySavings4;
                offerDetail.NewPandI = item.LnOfferDetail.NewPandI;
                offerDetail.NewPandI1 = item.LnOfferDetail.NewPandI1;
                offerDetail.NewPandI2 = item.LnOfferDetail.NewPandI2;
                offerDetail.NewPandI3 = item.LnOfferDetail.NewPandI3;
                offerDetail.NewPandI4 = item.LnOfferDetail.NewPandI4;
                offerDetail.Ufmip = item.LnOfferDetail.Ufmip;
                offerDetail.Ufmip1 = item.LnOfferDetail.Ufmip1;
                offerDetail.Ufmip2 = item.LnOfferDetail.Ufmip2;
                offerDetail.Ufmip3 = item.LnOfferDetail.Ufmip3;
                offerDetail.Ufmip4 = item.LnOfferDetail.Ufmip4;
                offerDetail.Ufmipfactor = item.LnOfferDetail.Ufmipfactor;
                offerDetail.Ufmipfactor1 = item.LnOfferDetail.Ufmipfactor1;
                offerDetail.Ufmipfactor2 = item.LnOfferDetail.Ufmipfactor2;
                offerDetail.Ufmipfactor3 = item.LnOfferDetail.Ufmipfactor3;
                offerDetail.Ufmipfactor4 = item.LnOfferDetail.Ufmipfactor4;
                offerDetail.BuyDownRate = item.LnOfferDetail.BuyDownRate;
                offerDetail.BuyDownRateDay30Spread = item.LnOfferDetail.BuyDownRateDay30Spread;
                offerDetail.BuyDownDay30SpreadPandI = item.LnOfferDetail.BuyDownDay30SpreadPandI;
                offerDetail.Day30SpreadAdditionalSavings = item.LnOfferDetail.Day30SpreadAdditionalSavings;
                offerDetail.BuyDownDay30SpreadCost = item.LnOfferDetail.BuyDownDay30SpreadCost;
                offerDetail.OpportunityId = item.LnOfferDetail.OpportunityId;
                offerDetail.BorrowerId = item.LnOfferDetail.BorrowerId;
                offerDetail.CoBorrowerId = item.LnOfferDetail.CoBorrowerId;
                offerDetail.PropertyId = item.LnOfferDetail.PropertyId;
                offerDetail.PotentialNewLoanAmount = item.LnOfferDetail.PotentialNewLoanAmount;
                offerDetail.PotentialInitialNewRateWeOffer = item.LnOfferDetail.PotentialInitialNewRateWeOffer;
                offerDetail.PotentialInitialNewPayment = item.LnOfferDetail.PotentialInitialNewPayment;
                offerDetail.PotentialInitialNewApr = item.LnOfferDetail.PotentialInitialNewApr;
                offerDetail.PotentialMonthlyChange = item.LnOfferDetail.PotentialMonthlyChange;
                offerDetail.PotentialNewLoanAmount1 = item.LnOfferDetail.PotentialNewLoanAmount1;
                offerDetail.PotentialNewLoanAmount2 = item.LnOfferDetail.PotentialNewLoanAmount2;
                offerDetail.PotentialNewLoanAmount3 = item.LnOfferDetail.PotentialNewLoanAmount3;
                offerDetail.PotentialNewLoanAmount4 = item.LnOfferDetail.PotentialNewLoanAmount4;

                // The many numbered detail fields are kept as one indented JSON string rather than
                // as separate columns, so readers must deserialize it back into LnOfferDetailLD.
                loanOfferDetailLD.LnOfferDetailItemsBlobbed = Newtonsoft.Json.JsonConvert.SerializeObject(offerDetail, Newtonsoft.Json.Formatting.Indented);

                returnResult = await localDataManager.PopulateLoanOfferDetailLD(loanOfferDetailLD);
                if (returnResult < 1)
                {
                    return -1;
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Builds display labels from the stored loans: for example street "12 Main St" with loan
        /// "1234567890" gives "12 Main St Loan: XXXXXX7890". Loan numbers of four characters or
        /// fewer are skipped, and a null list returns null.
        /// </summary>
        private async Task<List<string>> GetLoanList()
        {
            var loans = new List<LoanDataLD>();
            loans = await this.GetAllLoanData();
            if (loans == null)
            {
                return null;
            }
            List<string> Loans = new List<string>();

            if (loans != null)
            {
                foreach (var item in loans)
                {
                    if (item.LoanNumber.Length > 4)
                    {
                        Loans.Add(item.PropertyStreet + " Loan: XXXXXX" + item.LoanNumber.Substring(item.LoanNumber.Length - 4));
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return Loans;
        }

        /// <summary>
        /// Unlike the forgot-name and forgot-password links, this one opens even while the login
        /// button is disabled.
        /// </summary>
        private void NewCustomerAccess()
        {
            service = DependencyService.Get<INativeBrowserService>();

            if (service == null)
            {
                return;
            }

            service.LaunchNativeEmbeddedBrowser(apiconfig.EndPoints.NewCustomerAccess);
        }

        /// <summary>
        /// Opens the forgot-user-name page only while the login button is enabled, and does nothing
        /// if no browser service is registered.
        /// </summary>
        private void OnForgotUNameTapped()
        {
            if (BtnLoginEnabled == true)
            {
                service = DependencyService.Get<INativeBrowserService>();

                if (service == null)
                {
                    return;
                }

                service.LaunchNativeEmbeddedBrowser(apiconfig.EndPoints.ForgotUserName);
            }
        }

        /// <summary>
        /// Same gating as the forgot-user-name link, opening the forgot-password endpoint instead.
        /// </summary>
        private void OnForgotPWDTapped()
        {
            if (BtnLoginEnabled == true)
            {
                service = DependencyService.Get<INativeBrowserService>();

                if (service == null)
                {
                    return;
                }

                service.LaunchNativeEmbeddedBrowser(apiconfig.EndPoints.ForgotPassword);
            }
        }

        /// <summary>
        /// Checks for subscribers before raising the event, since PropertyChanged is null until the
        /// first binding subscribes.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The compiler fills PropertyName with the calling member's name when it is left out, so a
        /// property setter can call this without a string literal.
        /// </summary>
        protected virtual void OnPropertyChanges([System.Runtime.CompilerServices.CallerMemberName] string PropertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        #endregion
    }
}
