/*
 * Wraps each back-end call the app makes in a static method that reads its settings from
 * APIConfig.json, builds headers and a body, and hands the request to the inherited APIGateway
 * HttpGet, HttpPost or HttpPut helpers. A network method follows one path: GetRequestParameters
 * fills the base address, endpoint, timeout, retry count and content type; GetHeaderParameters
 * adds the configured static headers plus an optional Basic or Bearer authorization header; the
 * payload is set as the body; and the typed response is returned. Most network methods catch any
 * exception and return null, some also logging through UserUtil.WriteLog or raising an
 * ErrorHandler dialog, so callers must null-check results. A few methods read embedded JSON
 * resources instead of calling the server, and CreateLogEntry retries on a fixed logging endpoint
 * when the configured one fails. Bearer calls only carry an Authorization header once
 * UserUtil.GetToken yields a non-empty token.
 */
using GalneRio.Core.Configuration;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Utilities;
using GalneRio.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.IO;
using Xamarin.Essentials;
using GalneRio.Core.Models.Payment;

namespace GalneRio.Core.DAL.API
{
    /// <summary>
    /// The public surface is static; deriving from APIGateway lets the methods call HttpGet,
    /// HttpPost and HttpPut directly without creating an instance.
    /// </summary>
    public class APIManager : APIGateway
    {
        private const string _applicationOctetStreamMediaTypeName = "application/octet-stream";
        private const string HEADER_AUTHORIZATION_SEPARATOR = " ";
        private const string HEADER_URL_SEPARATOR = "/";
        private const int SUCCESS_CODE = 1;
        private const int FAIL_CODE = -1;

        /// <summary>
        /// Evaluated on every access, so each use of apiconfig goes through ConfigurationManager
        /// again for the "Services" section rather than holding a copy in this class.
        /// </summary>
        public static APIConfig apiconfig => ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services");
        public static string APIBaseAddress => apiconfig.BaseUrl;
        public static string APIAuthAddress => apiconfig.AuthUrl;
        /// <summary>
        /// Repeats the full configuration lookup and returns only its TimeOut part, so it always
        /// reflects the same source as apiconfig.
        /// </summary>
        public static TimeOut apiconfigTimeOut => ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services").TimeOut;
        /// <summary>
        /// Reads the "Environment" section of EnvConfig.json on each access; no method in this
        /// class uses it.
        /// </summary>
        public static EnvConfig GetEnvConfig => ConfigurationManager.GetConfigurationSettings<EnvConfig>("EnvConfig.json", "Environment");

        private int? SortByFormFieldId { get; set; }

        /// <summary>
        /// issue a POST AuthenticateUser request and return an AuthenticateResponse
        /// </summary>
        /// <param name="useraccount"></param>
        /// <returns>access_token</returns>
        public static async Task<string> AuthenticateUser(UserAccount useraccount)
        {
            AuthenticateResponse authenticateResponse = new AuthenticateResponse();
            // The retry count from configuration is passed here, unlike most other calls, which
            // pass only the timeout.
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.Authenticate, apiconfig.TimeOut.secs, apiconfig.ReTries);
            try
            {

                // Basic authentication reads useraccount.User and useraccount.Password, so
                // useraccount must be non-null here or GetHeaderParameters throws a
                // NullReferenceException that the catch turns into a null result.
                requestParameters.headerParameters = GetHeaderParameters(useraccount, basicAuthentication: true);
                var body = new { User = useraccount.User, Password = useraccount.Password };
                // Reflection reads the same two values back from the first anonymous object, so
                // the body serializes with the property names User and Password, carrying the same
                // credentials as the Basic header.
                requestParameters.bodyParameters = new { User = body.GetType().GetProperty("User").GetValue(body, null), Password = body.GetType().GetProperty("Password").GetValue(body, null) };

                var response = await APIGateway.HttpPost<AuthenticateResponse>(requestParameters);

                // Only the token string leaves this method; a null deserialized response yields
                // null, the same result a failure gives, so callers cannot tell the two apart.
                return response == null ? null : response.access_token;

            }
            catch (Exception ex)
            {
                // The log line includes the user name followed directly by the exception message,
                // with no separator between them.
                UserUtil.WriteLog("AuthenticateUser", LogLevel.Critical, "AuthenticateUser " + useraccount.User + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Called with no arguments, GetHeaderParameters adds only the configured static headers,
        /// so this request carries no Basic or Bearer authorization.
        /// </summary>
        public static async Task<AppVersion> GetAppVersion()
        {
            AppVersion appVersion = new AppVersion();
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetAppVersion, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters();
                return await HttpGet<AppVersion>(requestParameters);
            }
            catch (Exception)
            {
                // On failure the user sees a server-error dialog tagged "AppVersion" and the
                // caller receives null; nothing is logged.
                ErrorHandler.GenericError(new ErrorObject("AppVersion", TALDARENStringResource.ServerError, "OK", "Cancel"));
                return null;
            }
        }

        /// <summary>
        /// validate a user name; currently always returns true
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public static async Task<bool> ValidateUserName(string UserName)
        {
            return true;
        }

        /// <summary>
        /// load the GetLoanSummaryTest data and return an LoanSummariesDto
        /// </summary>
        /// <returns></returns>
        public static LoanSummariesDto GetLoanSummaryTest()
        {
            LoanSummariesDto result = new LoanSummariesDto();
            var assembly = typeof(APIManager).GetTypeInfo().Assembly;
            // Reads a JSON file compiled into this assembly; if the resource name does not match,
            // the stream is null and the StreamReader constructor throws, which nothing here
            // catches.
            Stream stream = assembly.GetManifestResourceStream("GalneRio.Core.Configuration.LoanSummaryTest.json");
            using (var reader = new System.IO.StreamReader(stream))
            {
                // The whole file is read into memory and deserialized in one step; the
                // LoanSummariesDto created above is simply replaced.
                result = JsonConvert.DeserializeObject<LoanSummariesDto>(reader.ReadToEnd());
            }
            return result;
        }

        /// <summary>
        /// issue a GET GetLoanSummary request and return an LoanSummariesDto
        /// </summary>       
        /// <returns></returns>
        public static async Task<LoanSummariesDto> GetLoanSummary()
        {
            LoanSummariesDto loansummariesdto = new LoanSummariesDto();
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetLoanSummary, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                // Exceptions from the bearer-token lookup or the GET both land in the catch below.
                return await HttpGet<LoanSummariesDto>(requestParameters);
            }
            catch (Exception)
            {
                // Failure shows a dialog tagged "Loans" and returns null without writing a log
                // entry.
                ErrorHandler.GenericError(new ErrorObject("Loans", TALDARENStringResource.ServerError, "OK", "Cancel"));
                return null;
            }
        }

        /// <summary>
        /// issue a PUT SaveLoanEdit request
        /// </summary>       
        /// <returns></returns>
        public static async Task<APIResponse> SaveLoanEdit(LoanEdit loanEdit)
        {
            APIResponse apiresponse = new APIResponse();
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.SaveLoanEdit, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);                
                // The loan edit is serialized by SerializationUtil before being handed to HttpPut,
                // unlike the POST methods, which build a JObject.
                requestParameters.bodyParameters = SerializationUtil.SerializeToJSON(loanEdit);
                apiresponse = await HttpPut<APIResponse>(requestParameters);
            }
            catch (Exception ex)
            {
                // The user name is awaited inside the catch so the log entry is attributed to the
                // signed-in user rather than to the method name.
                UserUtil.WriteLog(await UserUtil.GetUserName(), LogLevel.Critical, "Error in APIManager: SaveLoanEdit. Error=" + ex.Message);
                return null;
            }
            return apiresponse;

        }

        /// <summary>
        /// issue a PUT SaveLoanEdit request and return an APIResponse
        /// </summary>       
        /// <returns></returns>
        public static async Task<APIResponse> SaveMyAccount(MyAccount myAccount)
        {
            APIResponse apiresponse = new APIResponse();
            // The same PUT flow as SaveLoanEdit, with a MyAccount payload.
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.SaveLoanEdit, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                requestParameters.bodyParameters = SerializationUtil.SerializeToJSON(myAccount);
                apiresponse = await HttpPut<APIResponse>(requestParameters);
            }
            catch (Exception)
            {
                // Any exception is swallowed without a log entry or dialog, so a null result is
                // the caller's only signal.
                return null;
            }
            return apiresponse;

        }

        /// <summary>
        /// test the loan document retrieval for debugging purposes only
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLoanTestData()
        {
            try
            {
                // Returns two fixed display strings, each a label with a ten-digit number in
                // parentheses, without contacting the server.
                return new List<string>
                {
                "96 West Palm Terrace (1111111111)",
                "2 Pelican Hill (2222222222)"
                };
            }
            catch (Exception)
            {
                ErrorHandler.GenericError(new ErrorObject("Loan", TALDARENStringResource.ServerError, "OK", "Cancel"));
                return null;
            }
        }

        /// <summary>
        /// issue a GET GetAccountInfo request and return an MyAccountDTO
        /// </summary>
        /// <returns></returns>
        public static async Task<MyAccountDTO> GetAccountInfo()
        {
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetAccountInfo, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                // Returns whatever HttpGet deserializes, which may itself be null; only exceptions
                // reach the catch.
                return await HttpGet<MyAccountDTO>(requestParameters);
            }
            catch (Exception ex)
            {
                // This method both logs and shows a dialog tagged "MyAccount" before returning
                // null.
                UserUtil.WriteLog("GetAccountInfo", LogLevel.Critical, "GetAccountInfo" + ex.Message);
                ErrorHandler.GenericError(new ErrorObject("MyAccount", TALDARENStringResource.ServerError, "OK", "Cancel"));
                return null;
            }
        }

        /// <summary>
        /// load the GetInitialPaymentInfoTest data and return an InitialPaymentDTO
        /// </summary>
        /// <returns></returns>
        public static InitialPaymentDTO GetInitialPaymentInfoTest()
        {
            InitialPaymentDTO result = new InitialPaymentDTO();
            var assembly = typeof(APIManager).GetTypeInfo().Assembly;
            // Same embedded-resource pattern as GetLoanSummaryTest, with the same failure if the
            // resource name is missing.
            Stream stream = assembly.GetManifestResourceStream("GalneRio.Core.Configuration.GetInitialPaymentInfoTest.json");
            using (var reader = new System.IO.StreamReader(stream))
            {
                result = JsonConvert.DeserializeObject<InitialPaymentDTO>(reader.ReadToEnd());
            }
            // The date from the file is overwritten with today's date at midnight, so the test
            // data always shows a current payment date.
            result.PaymentDate = DateTime.Today;
            return result;
        }
        /// <summary>
        /// issue a GET GetInitialPaymentInfo request and return an InitialPaymentDTO
        /// </summary>
        /// <returns></returns>
        public static async Task<InitialPaymentDTO> GetInitialPaymentInfo(string LoanNumber)
        {

            // The loan number is appended without URL encoding, e.g. LoanNumber "12345" gives the
            // endpoint followed by "?loanNumber=12345"; a null LoanNumber leaves "?loanNumber="
            // with nothing after it.
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetInitialPaymentInfo + "?loanNumber=" + LoanNumber, apiconfig.TimeOut.secs);

            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                return await HttpGet<InitialPaymentDTO>(requestParameters);
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("GetInitialPaymentInfo", LogLevel.Critical, "GetInitialPaymentInfo with LoanNumber = " + LoanNumber + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// issue a POST ValidatePaymentInfo request and return an ValidatePaymentResponse
        /// </summary>
        /// <returns></returns>
        public static async Task<ValidatePaymentResponse> ValidatePaymentInfo(ValidatePaymentInfo validatePaymentInfo)
        {
            ValidatePaymentResponse validatePaymentResponse = new ValidatePaymentResponse();
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.ValidatePaymentInfo, apiconfig.TimeOut.secs, apiconfig.ReTries);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);

                // Serializing to text and parsing back yields a JObject whose property names
                // follow Newtonsoft's default naming for ValidatePaymentInfo; the JObject assigned
                // two lines down is the body HttpPost receives.
                JObject data = JObject.Parse(JsonConvert.SerializeObject(validatePaymentInfo, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                // The pre-built empty response is replaced by whatever HttpPost returns, which can
                // be null.
                validatePaymentResponse = await HttpPost<ValidatePaymentResponse>(requestParameters);
            }
            catch (Exception ex)
            {
                // Logs under the method name and returns null; no dialog is shown, so the calling
                // page must handle the null itself.
                UserUtil.WriteLog("ValidatePaymentInfo", LogLevel.Critical, "ValidatePaymentInfo" + ex.Message);
                return null;
            }
            return validatePaymentResponse;
        }

        /// <summary>
        /// issue a POST InsertUserPayment request and return an InsertUserPaymentResult
        /// </summary>
        /// <returns></returns>
        public static async Task<InsertUserPaymentResult> InsertUserPayment(InsertUserPaymentDTO insertUserPaymentDTO)
        {
            InsertUserPaymentResult insertUserPaymentResponse = new InsertUserPaymentResult();
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.InsertUserPayment, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                JObject data = JObject.Parse(JsonConvert.SerializeObject(insertUserPaymentDTO, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                insertUserPaymentResponse = await HttpPost<InsertUserPaymentResult>(requestParameters);
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("InsertUserPayment", LogLevel.Critical, "InsertUserPayment" + ex.Message);
                return null;
            }
            return insertUserPaymentResponse;
        }
        /// <summary>
        /// Posts the caller's MarketingLoanOfferUser as a JObject body with a bearer header and
        /// returns the deserialized LoanOfferUserResponse, or null when any step throws.
        /// </summary>
        public static async Task<LoanOfferUserResponse> UpdateMarketingLoanOfferUserResponse(MarketingLoanOfferUser marketingLoanOfferUser)
        {
            // Left unassigned because every path either sets it from HttpPost or returns from the
            // catch.
            LoanOfferUserResponse loanOfferUserResponse;
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.UpdateMarketingLoanOfferUserResponse, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                JObject data = JObject.Parse(JsonConvert.SerializeObject(marketingLoanOfferUser, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                loanOfferUserResponse = await HttpPost<LoanOfferUserResponse>(requestParameters);
            }
            catch (Exception ex)
            {
                // The log message names the method and appends the exception text directly.
                UserUtil.WriteLog("UpdateMarketingLoanOfferUserResponse", LogLevel.Critical, "UpdateMarketingLoanOfferUserRespons" + ex.Message);
                return null;
            }
            return loanOfferUserResponse;
        }

        /// <summary>
        /// issue a GET GetPaymentHistory request and return an IList<LoanActivities>
        /// </summary>
        /// <returns></returns>
        public static async Task<IList<LoanActivities>> GetPaymentHistory(string LoanNumber)
        {

            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetPaymentHistory + "?loanNumber=" + LoanNumber, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                // The server wraps the activity list in a LoanActivity object; only its
                // LoanActivities list is handed back.
                var loanActivity = await HttpGet<LoanActivity>(requestParameters);
                if (loanActivity is null)
                {
                    return null;
                }
                // A non-null wrapper with a null LoanActivities list also produces null, so
                // callers see null in three cases: a null wrapper, a null list, or an exception.
                return loanActivity.LoanActivities;
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("GetPaymentHistory", LogLevel.Critical, "GetPaymentHistory with LoanNumber = " + LoanNumber + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// issue a GET GetUserWalletList request and return an WalletResult
        /// </summary>
        /// <returns></returns>
        public static async Task<WalletResult> GetUserWalletList(string LoanNumber)
        {

            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetUserWalletList + "?loanNumber=" + LoanNumber, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                // Uses the same "?loanNumber=" query shape as GetPaymentHistory, with the raw loan
                // number appended.
                return await HttpGet<WalletResult>(requestParameters);
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("GetPaymentHistory", LogLevel.Critical, "GetPaymentHistory with LoanNumber = " + LoanNumber + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Sends one loan number as a single-element list in a POST body and returns the qualifying
        /// offers as a list, or null on any exception.
        /// </summary>
        public static async Task<List<LoanOfferDetail>> GetQualifyOfferByLoanNumber(string LoanNumber)
        {

            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetQualifyOfferByLoanNumber, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);

                // The anonymous object wraps the number in a one-item list, so the body serializes
                // as {"LoanNumbers":["12345"]} for loan "12345".
                var loanNumbers = new { LoanNumbers = new List<string>() { LoanNumber } };
                // Reflection copies the same list reference into a second anonymous object; the
                // serialized body is unchanged by this step.
                var loanOfferRequest = new { LoanNumbers = loanNumbers.GetType().GetProperty("LoanNumbers").GetValue(loanNumbers, null) };
                requestParameters.bodyParameters = loanOfferRequest;

                return await HttpPost<List<LoanOfferDetail>>(requestParameters);
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("GetQualifyOfferByLoanNumber", LogLevel.Critical, "GetQualifyOfferByLoanNumber with LoanNumber = " + LoanNumber + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// load the GetQuickPayTest data and return an QuickPayDTO
        /// </summary>
        /// <returns></returns>
        public static QuickPayDTO GetQuickPayTest()
        {
            QuickPayDTO result = new QuickPayDTO();
            var assembly = typeof(APIManager).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream("GalneRio.Core.Configuration.QuickPayTest.json");
            using (var reader = new System.IO.StreamReader(stream))
            {
                result = JsonConvert.DeserializeObject<QuickPayDTO>(reader.ReadToEnd());
            }
            return result;

        }
        /// <summary>
        /// issue a GET GetQuickPay request and return an QuickPayDTO
        /// </summary>
        /// <returns></returns>
        public static async Task<QuickPayDTO> GetQuickPay(string LoanNumber)
        {

            // Same query pattern as the other loan lookups: the endpoint plus "?loanNumber=" and
            // the raw number.
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetQuickPay + "?loanNumber=" + LoanNumber, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                return await HttpGet<QuickPayDTO>(requestParameters);
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("GetQuickPay", LogLevel.Critical, "GetQuickPay with LoanNumber = " + LoanNumber + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// issue a POST MakeQuickPay request and return an QuickPayResponse
        /// </summary>
        /// <returns></returns>
        public static async Task<QuickPayResponse> MakeQuickPay(string LoanNumber)
        {
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.MakeQuickPay, apiconfig.TimeOut.secs);

            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                // The body property is lower-case loanNumber, so loan "12345" serializes as
                // {"loanNumber":"12345"}.
                var quickPayLoanNumber = new { loanNumber = LoanNumber };
                JObject data = JObject.Parse(JsonConvert.SerializeObject(quickPayLoanNumber, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                return await HttpPost<QuickPayResponse>(requestParameters);
            }
            catch (Exception ex)
            {
                // The dialog is raised before the log entry is written, so a failure both alerts
                // the user and logs before null is returned.
                ErrorHandler.GenericError(new ErrorObject("MakeQuickPay", TALDARENStringResource.ServerError, "OK", "Cancel"));
                UserUtil.WriteLog("MakeQuickPay", LogLevel.Critical, "MakeQuickPay" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Posts a full MakeQuickPayRequest to the same MakeQuickPay endpoint instead of a bare
        /// loan number; errors are handled the same way, with a dialog and a log entry, but tagged
        /// "MakeQuickPay2".
        /// </summary>
        public static async Task<QuickPayResponse> MakeQuickPay2(MakeQuickPayRequest makeQuickPayRequest)
        {
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.MakeQuickPay, apiconfig.TimeOut.secs);

            try
            {

                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);

                // The whole request object becomes the JObject body, so its serialized property
                // names must match what the endpoint expects.
                JObject data = JObject.Parse(JsonConvert.SerializeObject(makeQuickPayRequest, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                return await HttpPost<QuickPayResponse>(requestParameters);
            }
            catch (Exception ex)
            {
                ErrorHandler.GenericError(new ErrorObject("MakeQuickPay2", TALDARENStringResource.ServerError, "OK", "Cancel"));
                UserUtil.WriteLog("MakeQuickPay2", LogLevel.Critical, "MakeQuickPay2" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// issue a GET GetUserWallet request and return an WalletDTO
        /// </summary>
        /// <returns></returns>
        public static async Task<WalletDTO> GetUserWallet(int? WalletID)
        {

            // A null WalletID concatenates as an empty string, so the query ends in "?WalletId="
            // with no value; WalletID 7 gives "?WalletId=7".
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.GetUserWallet + "?WalletId=" + WalletID, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                return await HttpGet<WalletDTO>(requestParameters);
            }
            catch (Exception)
            {
                ErrorHandler.GenericError(new ErrorObject("GetUserWallet", TALDARENStringResource.ServerError, "OK", "Cancel"));
                return null;
            }
        }
        /// <summary>
        /// issue a GET ValidateRoutingNumber request and return an RoutingNumberResult
        /// </summary>
        /// <returns></returns>
        public static async Task<RoutingNumberResult> ValidateRoutingNumber(string RoutingNumber)
        {

            // The routing number is appended raw after "?RoutingNumber=", e.g. "011000015" gives
            // "?RoutingNumber=011000015".
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.ValidateRoutingNumber + "?RoutingNumber=" + RoutingNumber, apiconfig.TimeOut.secs);
            try
            {

                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                return await HttpGet<RoutingNumberResult>(requestParameters);
            }
            catch (Exception)
            {
                // Failure shows a dialog and returns null without logging.
                ErrorHandler.GenericError(new ErrorObject("ValidateRoutingNumber", TALDARENStringResource.ServerError, "OK", "Cancel"));
                return null;
            }
        }
        /// <summary>
        /// issue a POST InsertPayment request and return an InsertUserPaymentResult
        /// </summary>
        /// <returns></returns>
        public static async Task<InsertUserPaymentResult> InsertPayment(InsertUserPaymentDTO insertPaymentDTO)
        {
            InsertUserPaymentResult response = new InsertUserPaymentResult();

            // Targets the same InsertUserPayment endpoint as InsertUserPayment, with the same DTO
            // type.
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.InsertUserPayment, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);

                JObject data = JObject.Parse(JsonConvert.SerializeObject(insertPaymentDTO, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                // HttpPost's result, which may be null, replaces the pre-built empty result.
                response = await HttpPost<InsertUserPaymentResult>(requestParameters);
            }
            catch (Exception ex)
            {
                // Unlike InsertUserPayment, the failure is logged under the current user name.
                UserUtil.WriteLog(await UserUtil.GetUserName(), LogLevel.Critical, "Error in APIManager: InsertPayment. Error=" + ex.Message);
                return null;
            }

            return response;
        }


        /// <summary>
        /// issue a POST CreateLogEntry request and return an APIResponse
        /// </summary>
        /// <returns></returns>
        public static async Task<APIResponse> CreateLogEntry(LoggingRequest loggingRequest)
        {
            // Starts as an empty APIResponse; a failure leaves it in place, so this method returns
            // that empty object rather than null when the configured call throws.
            APIResponse response = new APIResponse();

            try
            {                
                // Building the request inside the try means a configuration failure also routes to
                // the fallback endpoint.
                APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.CreateLogEntry, apiconfig.TimeOut.secs);
                // No bearer header is added, but GetHeaderParameters still fetches the token
                // synchronously before returning.
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: false);
                JObject data = JObject.Parse(JsonConvert.SerializeObject(loggingRequest, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                response = await HttpPost<APIResponse>(requestParameters);
            }
            catch (Exception ex)
            {
                // Rewrites the caller's own LoggingRequest, prefixing a MM/dd/yyyy HH:mm:ss
                // timestamp: exception "timeout" and original message "boom" become
                // "<timestamp>;CreateLogEntry2: timeout; Original Error Message: boom".
                loggingRequest.Message = String.Format(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + ";CreateLogEntry2: {0}; Original Error Message: {1}", ex.Message, loggingRequest.Message);
                // The fallback result is awaited but discarded, so the caller cannot tell whether
                // the fallback post succeeded.
                await CreateFallbackLogEntry(loggingRequest);
            }

            // On success this is HttpPost's result; after a failure it is still the empty object
            // created at the top.
            return response;
        }

        /// <summary>
        /// Posts the log entry to a fixed endpoint that does not depend on APIConfig.json, so
        /// logging can still be attempted when configuration or the primary call fails.
        /// </summary>
        static async Task<APIResponse> CreateFallbackLogEntry(LoggingRequest loggingRequest)
        {
            APIResponse response = new APIResponse();

            try
            {
                // All settings come from GetFallbackLogRequestParameters, not from apiconfig.
                APIRequestParameters requestParameters = GetFallbackLogRequestParameters();
                // Only an Accept header is sent: no configured static headers and no
                // authorization.
                requestParameters.headerParameters = new Dictionary<string, string>
                {
                    {"Accept", "application/json"}
                };

                JObject data = JObject.Parse(JsonConvert.SerializeObject(loggingRequest, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;

                // Returns whatever HttpPost yields, which may be null.
                response = await HttpPost<APIResponse>(requestParameters);
                return response;
            }
            catch (Exception)
            {
                // A failure here is swallowed with no further logging, which stops the error path
                // from looping back into logging.
                return null;
            }
        }

        /// <summary>
        /// Fixed request settings for the fallback log call: its own base address and full action
        /// URI, timeout 240, 3 retries, JSON content type.
        /// </summary>
        private static APIRequestParameters GetFallbackLogRequestParameters()
        {
            return new APIRequestParameters
            {
                requestParameters = new Dictionary<string, string>(),
                baseAddress = "https://stg-api.lender.example",
                actionUri = "https://stg-api.lender.example/api/Logging/CreateLogEntry",
                timeout = 240,
                Retries = 3,
                contentTypeHeader = "application/json"
            };
        }

        /// <summary>
        /// issue a POST UpdatePassword request and return an PasswordResult
        /// </summary>
        /// <returns></returns>
        public static async Task<PasswordResult> UpdatePassword(Password password)
        {
            PasswordResult response = new PasswordResult();

            // Uses the configured UpdatePassword endpoint and timeout with the shared retry count.
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.UpdatePassword, apiconfig.TimeOut.secs);
            try
            {

                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);
                // The Password object is serialized through a JObject, as in the other POST
                // methods; the JObject assigned last is the body that is sent.
                JObject data = JObject.Parse(JsonConvert.SerializeObject(password, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                response = await HttpPost<PasswordResult>(requestParameters);

            }
            catch (Exception ex)
            {
                // Failure is logged under the current user name; the exception text is included
                // but the password object is not.
                UserUtil.WriteLog(await UserUtil.GetUserName(), LogLevel.Critical, "Error in APIManager: UpdatePassword. Error=" + ex.Message);
                return null;
            }

            return response;
        }

        /// <summary>
        /// issue a POST UpdateEmail request and return an EmailResult
        /// </summary>
        /// <returns></returns>
        public static async Task<EmailResult> UpdateEmail(EmailDTO emailDTO)
        {
            EmailResult response = new EmailResult();

            // Same request pattern as UpdatePassword, for the configured UpdateEmail endpoint.
            APIRequestParameters requestParameters = GetRequestParameters(apiconfig.BaseUrl, apiconfig.EndPoints.UpdateEmail, apiconfig.TimeOut.secs);
            try
            {
                requestParameters.headerParameters = GetHeaderParameters(bearerAuthentication: true);

                JObject data = JObject.Parse(JsonConvert.SerializeObject(emailDTO, Newtonsoft.Json.Formatting.Indented));
                requestParameters.bodyParameters = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                requestParameters.bodyParameters = data;
                // The deserialized EmailResult, possibly null, replaces the pre-built empty
                // result.
                response = await HttpPost<EmailResult>(requestParameters);
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog(await UserUtil.GetUserName(), LogLevel.Critical, "Error in APIManager: UpdateEmail. Error=" + ex.Message);
                return null;
            }
            return response;
        }


        #region helper methods

        /// <summary>
        /// Builds a new header dictionary per call: the configured static headers first, then
        /// Authorization as Basic when basicAuthentication is set with a non-null useraccount, or
        /// Bearer when bearerAuthentication is set and a token exists.
        /// </summary>
        private static Dictionary<string, string> GetHeaderParameters(UserAccount useraccount = null, bool basicAuthentication = false, bool bearerAuthentication = false)
        {
            //static header
            Dictionary<string, string> headerParameters = new Dictionary<string, string>();
            // The static header list comes from configuration on each call; a null list throws on
            // the Count access below.
            List<HeaderParameter> collection = apiconfig.HeaderParameters;
            string token = string.Empty;
            for (int i = 0; i < collection.Count; i++)
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so the configured
                // list must not repeat a key or contain the authorization key used below.
                headerParameters.Add(collection[i].key, collection[i].value);
             }

            //adding basic token                
            if (basicAuthentication && apiconfig.Authentication != null)
            {
                // Requires a non-null useraccount whenever basicAuthentication is true; otherwise
                // this line throws a NullReferenceException.
                string username = useraccount.User;
                string password = useraccount.Password;
                // Credentials are joined as "user:password" before encoding, e.g. user "ann" with
                // password "pw" encodes "ann:pw".
                string base64encodedString = Base64Encoder.Base64Encode(username + ":" + password);
                // The header value is the configured BasicType, one space, then the encoded
                // string.
                headerParameters.Add(apiconfig.Authentication.Key, apiconfig.Authentication.BasicType + " " + base64encodedString);
            }

            //adding bearer token 
            Task.Run(async () =>
            {
                // The token is fetched even when bearerAuthentication is false, so every call
                // through this method waits on UserUtil.GetToken.
                token = await UserUtil.GetToken(); 
                // An empty or null token silently omits the Authorization header, and the request
                // goes out unauthenticated.
                if (bearerAuthentication && !String.IsNullOrEmpty(token))
                {                    
                    // If both basicAuthentication and bearerAuthentication were true with a token
                    // present, this Add would throw because the Basic header already used the same
                    // key.
                    headerParameters.Add(apiconfig.Authentication.Key, apiconfig.Authentication.BearerType + " " + token);
                }
            }).Wait();

            // Returned only after Wait completes, so the dictionary is fully built; exceptions
            // inside the task surface here wrapped in an AggregateException.
            return headerParameters;
        }

        /// <summary>
        /// Builds the shared request settings for one call: a new empty query dictionary, the given
        /// actionUri and timeout, and the base address, retry count and content type from
        /// apiconfig.
        /// </summary>
        private static APIRequestParameters GetRequestParameters(string baseAddress = null, string actionUri = null, int timeout = 0, int retries = 0)
        {
            APIRequestParameters request = new APIRequestParameters
            {
                requestParameters = new Dictionary<string, string>(),
                baseAddress = apiconfig.BaseUrl,
                actionUri = actionUri,
                timeout = timeout,
                Retries = apiconfig.ReTries,
                contentTypeHeader = apiconfig.ContentType
            };
            return request;
        }

        /// <summary>
        /// True only when the response is non-null, its Status is null or has code "200", and its
        /// ToString result is non-empty; e.g. a Status code of "500" yields false.
        /// </summary>
        private static bool ValidateAPIResponse(APIResponse apiResponse)
        {
            bool _ValidStatusCode = false;
            bool _ResponseNotNull = false;
            // A missing Status object counts as a valid status code.
            if (apiResponse != null && apiResponse.Status == null)  //Status can be null - Not part of the current API inerface
            {
                _ValidStatusCode = true;
            }
            if (apiResponse != null && apiResponse.Status != null)
            {
                if (apiResponse.Status.code == "200")
                {
                    _ValidStatusCode = true;
                }
            }
            // The emptiness test uses the length of the object's ToString result, not a specific
            // response field.
            if (apiResponse != null && apiResponse.ToString().Length > 0 )
            {
                _ResponseNotNull = true;
            }
            // Both flags must be set; a null response leaves both false.
            return _ValidStatusCode && _ResponseNotNull;
        }

        /// <summary>
        /// Combines the inner status check and the non-empty check; the inner check runs first and
        /// may raise an error dialog even when the body check would fail.
        /// </summary>
        private static bool ValidateAuthResponse(APIResponse authenticateResponse)
        {
            bool _ValidStatusCode = ValidateInnerStatusCode(authenticateResponse);
            bool _ResponseNotNull = ValidateResponseBodyNotEmpty(authenticateResponse);
            return _ValidStatusCode && _ResponseNotNull;
        }

        /// <summary>
        /// Null counts as empty; otherwise the result depends only on the ToString length.
        /// </summary>
        private static bool ValidateResponseBodyNotEmpty(APIResponse authenticateResponse)
        {
            if (authenticateResponse == null)
            {
                return false;
            }
            if (authenticateResponse.ToString().Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null Status passes; otherwise the inner code string must equal
        /// HttpStatusCode.OK.ToString(), which is the enum name "OK", so a code of "OK" passes
        /// while any other value shows a dialog naming the code and returns false.
        /// </summary>
        private static bool ValidateInnerStatusCode(APIResponse authenticateResponse)
        {
            if (authenticateResponse.Status != null)
            {
                string innerStatusCode = GetInnerStatusCode(authenticateResponse);
                if (innerStatusCode != HttpStatusCode.OK.ToString())
                {
                    ErrorHandler.GenericError(new ErrorObject("Internal Status Code Error", "Internal Status Code: " + innerStatusCode, "OK", "Cancel"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns Status.code for a non-null response and throws for a null one.
        /// </summary>
        private static string GetInnerStatusCode(APIResponse apiresponse)
        {
            if (apiresponse != null)
            {
                return apiresponse.Status.code;
            }
            else
            {
                throw new Exception("APIResponse is null or empty");
            }
        }

        /// <summary>
        /// Holds a Where dictionary of filter values plus optional Skip and Take counts for a
        /// records search.
        /// </summary>
        private class OrganizationFormRecordsSearchParameters
        {
            public Dictionary<string, object> Where { get; set; }
            public int? Skip { get; set; }
            public int? Take { get; set; }
        }

        #endregion
    }
}
