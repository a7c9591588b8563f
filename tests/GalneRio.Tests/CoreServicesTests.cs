/*
 * Tests the core services against local implementations: a temporary SQLite file, the embedded
 * configuration and resource files, stored credentials through UserUtil, the SessionManager timer,
 * and an HttpListener on a free loopback port that answers as the web API. All classes here share
 * the CoreServices collection and so run one after another, because they change process-wide
 * state. The stored user name decides which configuration environment is read, DependencyService
 * holds the ISQLite registration, and SessionManager.Instance is one shared object. The API tests
 * record every request the listener receives, so they can check method, path, Authorization header
 * and body after each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalneRio.Core.Configuration;
using GalneRio.Core.DAL.API;
using GalneRio.Core.DAL.LocalData.Interfaces;
using GalneRio.Core.Helper;
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.Core.Utilities;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace GalneRio.Tests
{
    // The app's SQLite file (the Android head provides ISQLite on the device).
    public class TempFileSQLite : ISQLite
    {
        /// <summary>
        /// Static, so it is computed once per run from a random GUID. Every connection in a run
        /// opens the same file, and separate runs get different files.
        /// </summary>
        static readonly string DatabasePath = Path.Combine(Path.GetTempPath(), "galnerio-tests-" + Guid.NewGuid().ToString("N") + ".db3");

        /// <summary>
        /// Each call opens a new async connection to that same path.
        /// </summary>
        public SQLiteAsyncConnection GetConnection()
        {
            return new SQLiteAsyncConnection(DatabasePath);
        }
    }

    /// <summary>
    /// Runs every class in the CoreServices collection serially, since they share stored
    /// credentials, DependencyService and SessionManager.Instance.
    /// </summary>
    [CollectionDefinition("CoreServices", DisableParallelization = true)]
    public class CoreServicesCollection
    {
    }

    [Collection("CoreServices")]
    public class ConfigurationAndResourcesTests
    {
        [Fact]
        public void EmbeddedSettingsAreRead_AndThreeStarsSwitchToDemo()
        {
            // Clears any stored user name first, because the environment read next depends on it.
            UserUtil.RemoveUserName();

            // With no user name the environment is DEMOLOCAL, and its services point at the
            // loopback address.
            Assert.Equal("DEMOLOCAL", ConfigurationManager.GetConfigurationSettings("environment"));
            APIConfig local = ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services");
            Assert.StartsWith("http://127.0.0.1:", local.BaseUrl);
            Assert.False(string.IsNullOrEmpty(local.EndPoints.Authenticate));
            Assert.Equal("Bearer", local.Authentication.BearerType);
            EnvConfig env = ConfigurationManager.GetEnvConfig();
            Assert.True(env.SessionTimeMins > 0);
            Assert.False(string.IsNullOrEmpty(env.Infrastructure.SQLiteDatabase));

            // A user name that starts with three stars switches the environment to DEMO.
            UserUtil.StoreUserName("***QUICKPAY100");
            try
            {
                Assert.Equal("DEMO", ConfigurationManager.GetConfigurationSettings("environment"));
                APIConfig demo = ConfigurationManager.GetConfigurationSettings<APIConfig>("APIConfig.json", "Services");
                // DEMO must use the same base URL as DEMOLOCAL.
                Assert.Equal(local.BaseUrl, demo.BaseUrl);
                Assert.NotNull(ConfigurationManager.GetEnvConfig());
            }
            finally
            {
                // Removed in finally so that a failed assertion does not leave later tests reading
                // DEMO.
                UserUtil.RemoveUserName();
            }
            Assert.Equal("DEMOLOCAL", ConfigurationManager.GetConfigurationSettings("environment"));
        }

        [Fact]
        public void StringResourcesAndImagesAreEmbedded()
        {
            // Reads the string table directly and through ResourceContainer; both must return the
            // same text.
            var resourceManager = new ResourceManager(ResourceContainer.ResourceId, typeof(ResourceContainer).Assembly);
            Assert.Equal("You must agree to the terms & conditions first.", resourceManager.GetString("AgreeToTerms"));
            Assert.Equal(resourceManager.GetString("NoLoans"), new ResourceContainer().GetString("NoLoans"));

            var assembly = typeof(UserUtil).Assembly;
            foreach (var name in new[] { "GalneRio.Core.Images.TALDARENLogoWhite.png", "GalneRio.Core.Images.icons.show_password.png", "GalneRio.Core.Images.LoanOverView.refi-ico.png" })
            {
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    Assert.NotNull(stream);
                    var header = new byte[8];
                    // Compares the first eight bytes with the PNG file signature, which shows each
                    // named resource is an embedded PNG and not merely present.
                    stream.Read(header, 0, 8);
                    Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, header);
                }
            }
        }
    }

    [Collection("CoreServices")]
    public class UserUtilTests
    {
        [Fact]
        public async Task RemoveStorageItems_ClearsTheSession_KeepsTheSignIn()
        {
            // Stores sign-in details and session data together so the test can show that
            // RemoveStorageItems clears only the session data.
            UserUtil.StoreUserName("jdoe");
            UserUtil.StorePassword("Secret#1");
            UserUtil.StoreToken("token-123");
            await UserUtil.StoreLoanNumber("5000014223");

            Assert.Equal("token-123", await UserUtil.GetToken());
            Assert.Equal("5000014223", await UserUtil.GetLoanNumber());

            await UserUtil.RemoveStorageItems();

            // The token and loan number are gone, while the user name and password remain for the
            // next sign-in.
            Assert.Null(await UserUtil.GetToken());
            Assert.Null(await UserUtil.GetLoanNumber());
            Assert.Equal("jdoe", await UserUtil.GetUserName());
            Assert.Equal("Secret#1", await UserUtil.GetPassword());

            // Cleared by hand because they stay in storage, and later tests expect no stored user.
            UserUtil.RemoveUserName();
            UserUtil.RemovePassword();
            Assert.Null(await UserUtil.GetUserName());
            Assert.Null(await UserUtil.GetPassword());
        }
    }

    [Collection("CoreServices")]
    public class LocalDataManagerTests
    {
        public LocalDataManagerTests()
        {
            // Makes LocalDataManager open the temporary database file.
            DependencyService.Register<ISQLite, TempFileSQLite>();
        }

        [Fact]
        public async Task LoansAndOffers_AreStoredAndReadBack()
        {
            var localDataManager = new LocalDataManager();
            // Run before storing anything; the two-loan assertion below depends on no older loans
            // being left in the shared file.
            localDataManager.RefreshLoanDataLD();
            localDataManager.RefreshLoanOfferDetailLD();

            await localDataManager.PopulateLoansLD(new LoanDataLD { LoanNumber = "1111111111", PropertyStreet = "123 Sample Lane", TotalDue = 2300m, CurrentInterestRate = 0.055746, QuickPay = 1 });
            await localDataManager.PopulateLoansLD(new LoanDataLD { LoanNumber = "2222222222", PropertyStreet = "456 Example Avenue", TotalDue = 1875.25m });
            // same key: replaced, not added
            await localDataManager.PopulateLoansLD(new LoanDataLD { LoanNumber = "1111111111", PropertyStreet = "123 Sample Lane", TotalDue = 2500.50m, CurrentInterestRate = 0.055746, QuickPay = 1 });

            // Read through a second LocalDataManager, which shows the rows live in the database
            // file rather than in the first instance.
            List<LoanDataLD> loans = await new LocalDataManager().GetAllLoanData();
            Assert.Equal(new[] { "1111111111", "2222222222" }, loans.Select(l => l.LoanNumber).OrderBy(n => n));

            LoanDataLD loan = await localDataManager.GetLoanDataLOCAL("1111111111");
            Assert.Equal("123 Sample Lane", loan.PropertyStreet);
            Assert.Equal(2500.50m, loan.TotalDue);
            // Doubles are compared to 6 decimal places.
            Assert.Equal(0.055746, loan.CurrentInterestRate, 6);
            Assert.Equal(1, loan.QuickPay);
            // The expiry equals the last modified time plus TimeToLive seconds; for example, 300
            // seconds after 10:00:00 gives 10:05:00.
            Assert.Equal(loan.LastModifiedDate.AddSeconds(loan.TimeToLive), loan.ExpireDate);

            var offer = new LnOfferDetailLD { LoanNumber = "2222222222", NewRate = 3.25m, MonthlySavings = 412.10m };
            // The offer items are stored as a JSON string in LnOfferDetailItemsBlobbed, and the
            // returned count of 1 is checked as the rows written.
            int stored = await localDataManager.PopulateLoanOfferDetailLD(new LoanOfferDetailLD
            {
                LoanNumber = "2222222222",
                LoanTypeId = 2,
                MarketingLoanTemplateTypeId = 3,
                BorrowerFirstName = "Jane",
                IsUserInterested = null,
                ViewName = "OfferView3Header",
                LnOfferDetailItemsBlobbed = JsonConvert.SerializeObject(offer)
            });
            Assert.Equal(1, stored);

            LoanOfferDetailLD readBack = await localDataManager.GetAllLoanOfferDetails("2222222222");
            Assert.Equal(3, readBack.MarketingLoanTemplateTypeId);
            Assert.Equal("Jane", readBack.BorrowerFirstName);
            Assert.Equal(412.10m, JsonConvert.DeserializeObject<LnOfferDetailLD>(readBack.LnOfferDetailItemsBlobbed).MonthlySavings);
            // A loan with no stored offer gives null rather than an empty object.
            Assert.Null(await localDataManager.GetAllLoanOfferDetails("1111111111"));
        }
    }

    [Collection("CoreServices")]
    public class SessionManagerTests
    {
        [Fact]
        public void Session_ExpiresAfterItsDuration_NotWhileExtended()
        {
            int expired = 0;
            // A 300 ms session is extended again and again for 900 ms, three times its length, so
            // an expiry during that loop would show that extending failed.
            SessionManager.Instance.SessionDuration = TimeSpan.FromMilliseconds(300);
            SessionManager.Instance.OnSessionExpired = (s, e) => expired++;

            // Waited on so that starting the tracking has finished before the extensions begin.
            SessionManager.Instance.StartTrackSessionAsync().Wait();
            var extending = DateTime.UtcNow.AddMilliseconds(900);
            while (DateTime.UtcNow < extending)
            {
                SessionManager.Instance.ExtendSession();
                Device.RunUntilIdle(50);
            }
            Assert.Equal(0, expired);

            // Gives the single expiry up to 5 s to arrive.
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (expired == 0 && DateTime.UtcNow < deadline)
            {
                Device.RunUntilIdle(50);
            }
            Assert.Equal(1, expired);

            // once expired, the session is no longer tracked
            Thread.Sleep(500);
            Device.RunUntilIdle(50);
            // After sleeping longer than the duration and pumping again, there must still be only
            // one expiry.
            Assert.Equal(1, expired);
        }
    }

    [Collection("CoreServices")]
    public class APIGatewayTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string baseAddress;
        /// <summary>
        /// Every request the listener receives, in arrival order; guarded by a lock because Serve
        /// adds to it from a pool thread.
        /// </summary>
        readonly List<(string Method, string Path, string Authorization, string Body)> received = new List<(string, string, string, string)>();

        public APIGatewayTests()
        {
            // Binding to port 0 lets the OS pick a free port; it is read back and released so
            // HttpListener can take it.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();

            baseAddress = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(baseAddress + "/");
            listener.Start();
            // Serve runs in the background for the life of this test instance, and Dispose ends
            // it.
            Task.Run(Serve);
        }

        /// <summary>
        /// Handles one request at a time until the listener stops; GetContextAsync throws once the
        /// listener is stopped or closed, which ends the loop. Each request is recorded before it
        /// is answered, so a test that has awaited its response will find the request in received.
        /// </summary>
        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }

                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (received) received.Add((context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Request.Headers["Authorization"], body));

                string answer;
                // Routes on the path without its query. GetLoanSummary answers 200 only for the
                // exact bearer token and 401 otherwise, with the same body either way.
                // Authenticate builds its token from the posted User field, and any other path
                // gets 500.
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/api/Loan/GetLoanSummary":
                        context.Response.StatusCode = context.Request.Headers["Authorization"] == "Bearer token-123" ? 200 : 401;
                        answer = "{\"BorrowerName\":\"Jane Doe\",\"IsFullyLoaded\":true,\"LoanSummaries\":[{\"Loannumber\":\"5000014223\"}]}";
                        break;
                    case "/api/Account/Authenticate":
                        var user = JObject.Parse(body);
                        context.Response.StatusCode = 200;
                        answer = "{\"access_token\":\"token-for-" + user["User"] + "\",\"expires_in\":3600}";
                        break;
                    default:
                        context.Response.StatusCode = 500;
                        answer = "{\"Message\":\"failure\"}";
                        break;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Builds parameters aimed at the local server: the Authorization header is added only when
        /// a token is given, the timeout is 10 and Retries is 1.
        /// </summary>
        APIRequestParameters Request(string actionUri, string token = null, object body = null)
        {
            var headers = new Dictionary<string, string> { { "Accept", "application/json" } };
            if (token != null)
            {
                headers.Add("Authorization", "Bearer " + token);
            }
            return new APIRequestParameters
            {
                baseAddress = baseAddress,
                actionUri = actionUri,
                headerParameters = headers,
                requestParameters = new Dictionary<string, string>(),
                bodyParameters = body,
                contentTypeHeader = "application/json",
                timeout = 10,
                Retries = 1
            };
        }

        [Fact]
        public async Task Get_WithBearerToken_ReturnsTheJson()
        {
            LoanSummariesDto summaries = await APIGateway.HttpGet<LoanSummariesDto>(Request("api/Loan/GetLoanSummary", "token-123"));

            Assert.Equal("Jane Doe", summaries.BorrowerName);
            Assert.Equal("5000014223", summaries.LoanSummaries.Single().Loannumber);
            Assert.Equal(("GET", "/api/Loan/GetLoanSummary", "Bearer token-123"), received.Select(r => (r.Method, r.Path, r.Authorization)).Single());
        }

        [Fact]
        public async Task Post_SendsTheBody_AsObjectJObjectOrString()
        {
            // The action URI is given with and without a leading slash, and the body as an
            // anonymous object, a JObject and an already serialized string. Each must reach the
            // server as JSON with a User field, because the server puts that value into the
            // returned token.
            var asObject = await APIGateway.HttpPost<AuthenticateResponse>(Request("/api/Account/Authenticate", body: new { User = "jdoe", Password = "pw" }));
            var asJObject = await APIGateway.HttpPost<AuthenticateResponse>(Request("api/Account/Authenticate", body: JObject.FromObject(new UserAccount { User = "asmith", Password = "pw" })));
            var asString = await APIGateway.HttpPut<AuthenticateResponse>(Request("api/Account/Authenticate", body: SerializationUtil.SerializeToJSON(new UserAccount { User = "bjones", Password = "pw" })));

            Assert.Equal(new[] { "token-for-jdoe", "token-for-asmith", "token-for-bjones" }, new[] { asObject.access_token, asJObject.access_token, asString.access_token });
            // The requests are recorded in call order, and HttpPut is sent as PUT.
            Assert.Equal(new[] { "POST", "POST", "PUT" }, received.Select(r => r.Method));
        }

        [Fact]
        public async Task Failures_GiveNull()
        {
            // A 401 gives null and is not retried, so only one request is recorded.
            Assert.Null(await APIGateway.HttpGet<LoanSummariesDto>(Request("api/Loan/GetLoanSummary", "wrong-token")));   // 401
            Assert.Single(received);

            // A 500 gives null after one retry, adding two requests: 1 + 2 = 3.
            Assert.Null(await APIGateway.HttpGet<LoanSummariesDto>(Request("api/Unknown")));                            // 500, retried once
            Assert.Equal(3, received.Count);

            // With the listener stopped the connection fails, and the gateway must return null
            // rather than throw.
            listener.Stop();
            Assert.Null(await APIGateway.HttpGet<LoanSummariesDto>(Request("api/Loan/GetLoanSummary", "token-123")));   // nobody listening
        }

        public void Dispose()
        {
            // Close releases the port and makes the pending GetContextAsync in Serve throw, which
            // ends its loop.
            listener.Close();
        }
    }
}
