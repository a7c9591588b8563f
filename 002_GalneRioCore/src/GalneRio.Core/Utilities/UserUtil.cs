using System;
using System.Diagnostics;
using System.Threading.Tasks;
using GalneRio.Core.Configuration;
using GalneRio.Core.DAL.API;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Interfaces;
using GalneRio.Core.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalneRio.Core.Utilities
{
    public static class UserUtil
    {
        #region Secure Storage Keys
        private const string USERNAME = "UserName";
        private const string PASSWORD = "Password";
        private const string TOKEN = "Token";
        private const string LOANNUMBER = "LoanNumber";
        #endregion

        private static readonly string SessionID = Guid.NewGuid().ToString();

        #region User Name
        /// <summary>
        ///     Get the user name kept in secure storage.
        /// </summary>
        /// <returns>User name or null.</returns>
        public static async Task<string> GetUserName()
        {
            return await GetStorageItem(USERNAME);
        }

        /// <summary>
        ///     Keep the user name in secure storage.
        /// </summary>
        public static void StoreUserName(string UserName)
        {
            StoreStorageItem(USERNAME, UserName);
        }

        /// <summary>
        ///     Remove the user name from secure storage.
        /// </summary>
        public static void RemoveUserName()
        {
            RemoveStorageItem(USERNAME);
        }
        #endregion

        #region Password
        /// <summary>
        ///     Get the password kept in secure storage.
        /// </summary>
        /// <returns>Password or null.</returns>
        public static async Task<string> GetPassword()
        {
            return await GetStorageItem(PASSWORD);
        }

        /// <summary>
        ///     Keep the password in secure storage.
        /// </summary>
        public static void StorePassword(string Password)
        {
            StoreStorageItem(PASSWORD, Password);
        }

        /// <summary>
        ///     Remove the password from secure storage.
        /// </summary>
        public static void RemovePassword()
        {
            RemoveStorageItem(PASSWORD);
        }
        #endregion

        #region Token
        /// <summary>
        ///     Get the access token of the current session.
        /// </summary>
        /// <returns>Token or null.</returns>
        public static async Task<string> GetToken()
        {
            return await GetStorageItem(TOKEN);
        }

        /// <summary>
        ///     Keep the access token of the current session.
        /// </summary>
        public static void StoreToken(string Token)
        {
            StoreStorageItem(TOKEN, Token);
        }
        #endregion

        #region Loan Number
        /// <summary>
        ///     Get the loan number the user is working on.
        /// </summary>
        /// <returns>Loan number or null.</returns>
        public static async Task<string> GetLoanNumber()
        {
            return await GetStorageItem(LOANNUMBER);
        }

        /// <summary>
        ///     Keep the loan number the user is working on.
        /// </summary>
        public static async Task StoreLoanNumber(string LoanNumber)
        {
            try
            {
                await SecureStorage.SetAsync(LOANNUMBER, LoanNumber);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("UserUtil.StoreLoanNumber Err=" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        ///     Remove what one session held (token and loan number).
        ///     The user name and password stay for the next sign in.
        /// </summary>
        public static Task RemoveStorageItems()
        {
            RemoveStorageItem(TOKEN);
            RemoveStorageItem(LOANNUMBER);
            return Task.CompletedTask;
        }

        #region Logging
        /// <summary>
        ///     Send a log entry to the server when the logging option is on.
        /// </summary>
        /// <param name="Source">Where the entry comes from (or the user name).</param>
        /// <param name="Level">Log level.</param>
        /// <param name="Message">Message to log.</param>
        public static async Task WriteLog(string Source, LogLevel Level, string Message)
        {
            try
            {
                Debug.WriteLine(string.Format("{0} [{1}] {2}: {3}", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"), Level, Source, Message));

                EnvConfig envConfig = ConfigurationManager.GetEnvConfig();
                if (envConfig == null || !envConfig.LoggingOption)
                {
                    return;
                }

                IAppVersionAndBuild appVersionAndBuild = DependencyService.Get<IAppVersionAndBuild>();

                LoggingMessage loggingMessage = new LoggingMessage
                {
                    UserName = await GetUserName(),
                    AppVersion = appVersionAndBuild == null ? string.Empty : appVersionAndBuild.GetVersionNumber(),
                    OS = Device.RuntimePlatform,
                    DeviceModel = string.Empty,
                    OSVersion = string.Empty,
                    Message = Source + ": " + Message,
                    SessionID = SessionID,
                    LoanNumber = await GetLoanNumber()
                };

                LoggingRequest loggingRequest = new LoggingRequest
                {
                    Level = Level,
                    Message = JsonConvert.SerializeObject(loggingMessage)
                };

                await APIManager.CreateLogEntry(loggingRequest);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("UserUtil.WriteLog Err=" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        ///     Show a long toast message.
        /// </summary>
        public static void LongAlert(string Message)
        {
            IMessage message = DependencyService.Get<IMessage>();
            if (message == null)
            {
                Debug.WriteLine("UserUtil.LongAlert: " + Message);
                return;
            }
            message.LongAlert(Message);
        }

        #region private functions
        private static async Task<string> GetStorageItem(string Key)
        {
            try
            {
                return await SecureStorage.GetAsync(Key);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("UserUtil.GetStorageItem(" + Key + ") Err=" + ex.Message);
                return null;
            }
        }

        private static void StoreStorageItem(string Key, string Value)
        {
            try
            {
                if (Value == null)
                {
                    SecureStorage.Remove(Key);
                    return;
                }
                SecureStorage.SetAsync(Key, Value).Wait();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("UserUtil.StoreStorageItem(" + Key + ") Err=" + ex.Message);
            }
        }

        private static void RemoveStorageItem(string Key)
        {
            try
            {
                SecureStorage.Remove(Key);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("UserUtil.RemoveStorageItem(" + Key + ") Err=" + ex.Message);
            }
        }
        #endregion
    }
}
