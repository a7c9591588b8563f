/*
 * Settings shapes for the app. APIConfig gathers what a web API client needs: base and auth
 * addresses, the endpoint paths in EndPoints, header pairs, credentials, the timeout, the
 * time-to-live and the retry count. EnvConfig gathers app-wide switches plus the Infrastructure
 * names for the local database, log file and version. None of the types has logic, and every
 * property starts at its type's default: an unset bool is false, an int is 0, and a string or
 * nested object is null.
 */
using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    /// <summary>
    /// Each property holds one endpoint address or path as a string. Nothing here joins it to
    /// APIConfig.BaseUrl or checks its format, so whatever combines them decides how the two parts
    /// fit together.
    /// </summary>
    public class EndPoints
    {
        public string CreateLogEntry { get; set; }
        public string Authenticate { get; set; }
        public string GetAppVersion { get; set; }
        public string GetLoanSummary { get; set; }
        public string ValidateUserName { get; set; }
        public string SaveLoanEdit { get; set; }
        public string GetAccountInfo { get; set; }
        public string GetInitialPaymentInfo { get; set; }
        public string ValidatePaymentInfo { get; set; }
        public string InsertUserPayment { get; set; }
        public string ValidateRoutingNumber { get; set; }
        public string UpdateEmail { get; set; }
        public string UpdatePassword { get; set; }
        public string GetPaymentHistory { get; set; }
        public string GetUserWalletList { get; set; }
        public string GetQuickPay { get; set; }
        public string MakeQuickPay { get; set; }
        public string GetUserWallet { get; set; }
        public string GetQualifyOfferByLoanNumber { get; set; }
        public string UpdateMarketingLoanOfferUserResponse { get; set; }
        public string FAQPage { get; set; }
        public string NewCustomerAccess { get; set; }
        public string ForgotPassword { get; set; }
        public string ForgotUserName { get; set; }
        public string ReadyToReFinancePage { get; set; }
        public string ReadyToBuyPage { get; set; }
        public string TermsandConditionsPage { get; set; }
        public string GetLoans { get; set; }
        public string GetLoanInfo { get; set; }
        public string UploadLoanInfo { get; set; }
    }
    /// <summary>
    /// One header as a key/value pair. APIConfig keeps these in a List, so the same key can appear
    /// more than once, unlike the header dictionary in APIRequestParameters.
    /// </summary>
    public class HeaderParameter
    {
        public string key { get; set; }
        public string value { get; set; }
    }
    public class AuthBodyParameters
    {
        public string User { get; set; }
        public string Password { get; set; }
    }
    public class RequestParameters
    {

    }
    /// <summary>
    /// A separate type from the Authentication nested inside APIRequest, although it has the same
    /// members; an unqualified Authentication in this namespace means this one.
    /// </summary>
    public class Authentication
    {
        public string Key { get; set; }
        public string BasicType { get; set; }
        public string BearerType { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
    /// <summary>
    /// Seconds wrapped in an object, so a missing TimeOut leaves APIConfig.TimeOut null, while a
    /// present one with no secs gives 0.
    /// </summary>
    public class TimeOut
    {
        public int secs { get; set; }
    }

    public class TimeToLive
    {
        public int secs { get; set; }
    }
    public class APIConfig
    {
        public string BaseUrl { get; set; }
        public string AuthUrl { get; set; }
        public string ContentType { get; set; }
        public string getAccessTokenUrl { get; set; }
        public EndPoints EndPoints { get; set; }
        public List<HeaderParameter> HeaderParameters { get; set; }
        public AuthBodyParameters AuthBodyParameters { get; set; }
        public RequestParameters RequestParameters { get; set; }
        public Authentication Authentication { get; set; }
        public TimeOut TimeOut { get; set; }
        public TimeToLive TimeToLive { get; set; }
        /// <summary>
        /// Plain int, so an unset value is 0 rather than null.
        /// </summary>
        public int ReTries { get; set; }
    }

    public class EnvConfig
    {
        public bool DebugOption { get; set; }
        public bool ReportingEnabled { get; set; }
        public bool ApplicationForceUpgrade { get; set; }
        public bool MaintenanceOption { get; set; }
        public string MaintenanceMessage { get; set; }
        public bool CachingOption { get; set; }
        public bool LoggingOption { get; set; }
        public string LatestAppVersion { get; set; }
        public string LatestAppVersionURL { get; set; }
        public int SessionTimeMins { get; set; }
        public Infrastructure Infrastructure { get; set; }

    }
    public class Infrastructure
    {
        public string SQLiteDatabase { get; set; }
        public string LogFileName { get; set; }
        public string VersionNumber { get; set; }
    }
}
