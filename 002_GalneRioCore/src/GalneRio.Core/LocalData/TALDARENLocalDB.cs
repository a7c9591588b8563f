/*
 * Wraps two sqlite-net async connections: database, obtained from the platform ISQLite service,
 * and databasem, a new in-memory database, with Insert and Query methods whose M suffix selects
 * databasem. Each wrapper catches exceptions, writes a Critical log through UserUtil and returns a
 * sentinel instead of throwing: -1 from insert-or-replace, 0 from plain insert, null from queries
 * and false from TableExists. ConditionallyDropTables rebuilds the four in-memory tables, and
 * LocalDataManager goes through these wrappers for its reads and writes.
 */
using System;
using System.Collections.Generic;
using GalneRio.Core.Configuration;
using GalneRio.Core.DAL.LocalData.Interfaces;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Utilities;
using GalneRio.DAL.LOCAL;
using SQLite;
using SQLiteNetExtensions.Exceptions;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace GalneRio.LocalData
{
    public class TALDARENLocalDB : ICMSLocalDB
    {
        protected const int DATABASE_SUCCESS_CODE = 1;
        protected const int DATABASE_FAIL_CODE = -1;
        protected const int DEFAULT_TIME_TO_LIVE = 10000;

        protected const string SELECT = "SELECT * ";
        protected const string DELETE = "DELETE";

        #region Environment
        private string environment;
        private const string QA = "QA";
        private const string PRODUCTION = "Production";
        private const string STAGING = "Staging";
        private const string DEMOLOCAL = "DEMOLOCAL";
        private const string DEMO = "DEMO";
        #endregion

        /// <summary>
        /// Platform connection used by the non-M wrappers, by TableExists and for the user profile
        /// table.
        /// </summary>
        public SQLiteAsyncConnection database { get; set; }

        /// <summary>
        /// In-memory connection for the cached loan, offer, payment and version tables; its
        /// contents last only as long as the connection does.
        /// </summary>
        public SQLiteAsyncConnection databasem { get; set; }

        #region ctor
        public TALDARENLocalDB()
        {
            // This read sits outside the try, so an exception from it would escape the
            // constructor.
            environment = ConfigurationManager.GetConfigurationSettings("environment");

            try
            {
                // DependencyService.Get returns null when no ISQLite implementation is registered,
                // and the call then throws into the catch below; since databasem is assigned
                // second, that leaves both connections null and later calls fail into their own
                // catches.
                database  = DependencyService.Get<ISQLite>().GetConnection();
                // The second argument is sqlite-net's storeDateTimeAsTicks, so DateTime fields
                // such as ExpireDate are stored as tick counts.
                databasem = new SQLiteAsyncConnection(":memory:", true);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.TALDARENLocalDB", LogLevel.Critical,
                    "Err in TALDARENLocalDB() Err=" + err.Message);
            }
        }
        #endregion

        #region Drop Local Database

        /// <summary>
        /// Drop the in-memory tables when required and create them again.
        /// </summary>
        public async void ConditionallyDropTables()
        {
            // ShouldDropTables returns an already completed true, so this await does not yield and
            // the drop path always runs; being async void, the method cannot be awaited, but
            // without a yielding await it finishes before returning.
            var shouldDropTables = await ShouldDropTables();

            if (shouldDropTables)
            {
                // Each drop has its own try, so one failure, such as a null databasem, is logged
                // and the remaining tables are still dropped.
                try
                {
                    databasem.DropTableAsync<LoanDataLD>().Wait();
                }
                catch (Exception err)
                {
                    UserUtil.WriteLog("TALDARENLocalDB.ConditionallyDropTables-LoanDataLD", LogLevel.Critical, "Err in ConditionallyDropTables()-LoanDataLD Err=" + err.Message);
                }
                try
                {
                    databasem.DropTableAsync<LoanOfferDetailLD>().Wait();
                }
                catch (Exception err)
                {
                    UserUtil.WriteLog("TALDARENLocalDB.ConditionallyDropTables-LoanOfferDetailLD", LogLevel.Critical, "Err in ConditionallyDropTables()-LoanOfferDetailLD Err=" + err.Message);
                }
                try
                {
                    databasem.DropTableAsync<PaymentDataLD>().Wait();
                }
                catch (Exception err)
                {
                    UserUtil.WriteLog("TALDARENLocalDB.ConditionallyDropTables-PaymentDataLD", LogLevel.Critical, "Err in ConditionallyDropTables()-PaymentDataLD Err=" + err.Message);
                }
                try
                {
                    databasem.DropTableAsync<VersionLD>().Wait();
                }
                catch (Exception err)
                {
                    UserUtil.WriteLog("TALDARENLocalDB.ConditionallyDropTables-VersionLD", LogLevel.Critical, "Err in ConditionallyDropTables()-VersionLD Err=" + err.Message);
                }


                // Recreating after all the drops brings the tables back empty with the current
                // mappings; CreateLocalTables only blocks on Wait(), so it completes before
                // UpdateVersionDB runs.
                CreateLocalTables();
                UpdateVersionDB();
            }
        }


        /// <summary>
        /// Creates the four in-memory tables, each in its own try so one failure does not stop the
        /// rest; it is marked async void yet contains no await, so it runs to completion
        /// synchronously.
        /// </summary>
        private async void CreateLocalTables()
        {
            #region Table Create Local Tables
            try
            {
                databasem.CreateTableAsync<LoanDataLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.CreateLocalTables-LoanDataLD", LogLevel.Critical, "Err in CreateLocalTables()-LoanDataLD Err=" + err.Message);
            }
            try
            {
                databasem.CreateTableAsync<LoanOfferDetailLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.CreateLocalTables-LoanOfferDetailLD", LogLevel.Critical, "Err in CreateLocalTables()-LoanOfferDetailLD Err=" + err.Message);
            }
            try
            {
                databasem.CreateTableAsync<PaymentDataLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.CreateLocalTables-PaymentDataLD", LogLevel.Critical, "Err in CreateLocalTables()-PaymentDataLD Err=" + err.Message);
            }
            try
            {
                databasem.CreateTableAsync<VersionLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.CreateLocalTables-VersionLD", LogLevel.Critical, "Err in CreateLocalTables()-VersionLD Err=" + err.Message);
            }
            #endregion
        }

        /// <summary>
        /// Check if the table exists.
        /// </summary>
        /// <returns>true = table exists; false = table doesn't exists.</returns>
        public async Task<bool> TableExists<T>(string tablename)
            where T : new()
        {
            bool TableExistsFlag = true;
            // Only the platform connection's sqlite_master is searched, because QueryAsync uses
            // database, so tables on databasem are not found; = compares names case-sensitively.
            var query = "SELECT * FROM sqlite_master WHERE type='table' AND name=?";

            try
            {
                // T only shapes the mapped rows, and the row count alone decides the result:
                // TableExists<UserProfileLD>("UserProfileLD") returns true when one row comes back
                // and false for none.
                var queryResultCount = await QueryAsync<T>(query, tablename);
                if (queryResultCount.Count < 1)
                {
                    TableExistsFlag = false;
                }
                else
                {
                    TableExistsFlag = true;
                }
            }
            catch (Exception err)
            {
                // QueryAsync returns null on failure, so the Count access above throws and also
                // ends here, reporting the table as missing.
                UserUtil.WriteLog("TALDARENLocalDB.TableExists", LogLevel.Critical, "Err in TableExists Err=" + err.Message);
                TableExistsFlag = false;
            }

            return TableExistsFlag;
        }

        /// <summary>
        /// Insert query is specifically used to insert new records into a table.
        /// </summary>
        /// <param name="item">
        ///   Dont need to specify the type T when using the SQLiteAsyncConnection class 
        ///   just pass an object into the Insert method.
        /// </param>
        public async Task<int> InsertMAsync<T>(object item)
            where T : new()
        {
            int SQLResult = 0;

            try
            {
                // InsertAsync picks the table from item's runtime type, not from T; the result is
                // the number of rows inserted, or 0 when an exception was logged.
                SQLResult = await databasem.InsertAsync(item);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.InsertMAsync<T>", LogLevel.Critical, "Err in InsertAsync<T> Err=" + err.Message);
            }

            return SQLResult;
        }


        /// <summary>
        /// Insert or Replace query is specifically used to insert new records into a table or update pre-existing items.
        /// </summary>
        /// <param name="item">
        ///   Dont need to specify the type T when using the SQLiteAsyncConnection class 
        ///   just pass an object into the Insert method.
        /// </param>
        public async Task<int> InsertOrReplaceAsync<T>(object item)
            where T : new()
        {
            try
            {
                // INSERT OR REPLACE deletes a row that conflicts on a key and writes item in its
                // place, so unset fields of item replace the old row's values rather than keeping
                // them.
                return await database.InsertOrReplaceAsync(item);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.InsertOrReplaceAsync<T>)", LogLevel.Critical, "Err in InsertOrReplaceAsync<T> Err=" + err.Message);
                 return DATABASE_FAIL_CODE;
            }
        }


        /// <summary>
        /// Insert or Replace query is specifically used to insert new records into a table or update pre-existing items.
        /// </summary>
        /// <param name="item">
        ///   Dont need to specify the type T when using the SQLiteAsyncConnection class 
        ///   just pass an object into the Insert method.
        /// </param>
        public async Task<int> InsertOrReplaceMAsync<T>(object item)
            where T : new()
        {
            try
            {
                // Same as InsertOrReplaceAsync but on databasem, where LocalDataManager writes
                // loan and payment rows.
                return await databasem.InsertOrReplaceAsync(item);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.InsertOrReplaceAsync<T>)", LogLevel.Critical, "Err in InsertOrReplaceAsync<T> Err=" + err.Message);
                return DATABASE_FAIL_CODE;
            }
        }

        /// <summary>
        /// Null rather than an empty list signals a failed query, so callers must tell a failed
        /// read apart from one that found no rows.
        /// </summary>
        public async Task<List<T>> QueryAsync<T>(string Query)
            where T : new()
        {
            try
            {
                return await database.QueryAsync<T>(Query);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.QueryAsync<T>)", LogLevel.Critical, "Err in QueryAsync<T> Query=" + Query + "; Err=" + err.Message);
                return null;
            }
        }

        /// <summary>
        /// args bind in order to the ? placeholders, e.g. "... WHERE LoanNumber = ?" with "123"; a
        /// call with no args picks the overload above.
        /// </summary>
        public async Task<List<T>> QueryAsync<T>(string Query, params object[] args)
            where T : new()
        {
            try
            {
                return await database.QueryAsync<T>(Query, args);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.QueryAsync<T>)", LogLevel.Critical, "Err in QueryAsync<T> Query=" + Query + "; Err=" + err.Message);
                return null;
            }
        }

        /// <summary>
        /// In-memory counterpart of QueryAsync, with the same null result on failure.
        /// </summary>
        public async Task<List<T>> QueryMAsync<T>(string Query)
            where T : new()
        {
            try
            {
                return await databasem.QueryAsync<T>(Query);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.QueryAsync<T>)", LogLevel.Critical, "Err in QueryAsync<T> Query=" + Query + "; Err=" + err.Message);
                return null;
            }
        }

        /// <summary>
        /// Parameterized in-memory query, used by LocalDataManager's lookups by loan number.
        /// </summary>
        public async Task<List<T>> QueryMAsync<T>(string Query, params object[] args)
            where T : new()
        {
            try
            {
                return await databasem.QueryAsync<T>(Query, args);
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("TALDARENLocalDB.QueryAsync<T>)", LogLevel.Critical, "Err in QueryAsync<T> Query=" + Query + "; Err=" + err.Message);
                return null;
            }
        }

        /// <summary>
        /// Populates Local DEMO data
        /// </summary>
        private async Task<bool> PopulateDEMOLOCALData()
        {
            // A new LocalDataManager brings its own TALDARENLocalDB, so the seeded rows go through
            // that instance's connections, not this one's.
            LocalDataManager LDM = new LocalDataManager();

            // Seeding runs on a thread-pool thread, so the blocking Wait() calls inside
            // RefreshUserProfileLD do not hold up the caller; awaiting the task keeps the method
            // from returning early.
            await Task.Run(async () =>
            {
                LoanDataLD loanData = new LoanDataLD();
                loanData.LoanNumber = "1111111111";
                loanData.NextPaymentDue = "4/4/2019";
                loanData.TotalDue = 2300;
                loanData.PreviousPaymentReceived = 2500;
                loanData.PendingPayment = 0;
                loanData.LienType = "First Mortgage";
                loanData.LoanTerm = "30yrs";
                loanData.PropertyStreet = "123 Sample Lane";
                loanData.PropertyCity = "Palm Beach";
                loanData.PropertyState = "FL";
                loanData.PropertyZipCode = "33480";
                loanData.MailingStreet = "123 Sample Lane";
                loanData.MailingCity = "Palm Beach";
                loanData.MailingState = "CA";
                loanData.MailingZipCode = "33480";
                loanData.OrigLoanAmount = 125000;
                loanData.UnpaidPrincipalBal = 125000;
                loanData.EscrowBal = 125000;
                loanData.LoanOrigDate = "09/27/18";
                loanData.FirstPaymentDate = "09/27/18";
                loanData.LoanMaturityDate = "05/10";
                loanData.CurrentInterestRate = .0557460;
                // PopulateLoansLD fills TimeToLive, Sync and the date fields, so they are left
                // unset here; its result code is discarded.
                await LDM.PopulateLoansLD(loanData);

                loanData = new LoanDataLD();
                loanData.LoanNumber = "2222222222";
                loanData.NextPaymentDue = "4/4/2019";
                loanData.TotalDue = 2300;
                loanData.PreviousPaymentReceived = 2500;
                loanData.PendingPayment = 0;
                loanData.LienType = "First Mortgage";
                loanData.LoanTerm = "30yrs";
                loanData.PropertyStreet = "456 Example Avenue";
                loanData.PropertyCity = "Newport Beach";
                loanData.PropertyState = "CA";
                loanData.PropertyZipCode = "92657";
                loanData.MailingStreet = "456 Example Avenue";
                loanData.MailingCity = "Newport Beach";
                loanData.MailingState = "CA";
                loanData.MailingZipCode = "92657";
                loanData.OrigLoanAmount = 125000;
                loanData.UnpaidPrincipalBal = 125000;
                loanData.EscrowBal = 125000;
                loanData.LoanOrigDate = "09/27/18";
                loanData.FirstPaymentDate = "09/27/18";
                loanData.LoanMaturityDate = "05/10";
                loanData.CurrentInterestRate = .0557460;
                await LDM.PopulateLoansLD(loanData);

               var loanGetResult = await LDM.GetLoanDataLOCAL("1111111111");
               


                // Used for the local secure unlocking mechanism.
                UserProfileLD userProfileLD = new UserProfileLD();
                userProfileLD.UserID = 1;
                userProfileLD.FaceIDAuthenticate = 1;

                // The profile table is dropped and recreated first, so after the insert this
                // profile is its only row.
                LDM.RefreshUserProfileLD();
                await LDM.PopulateUserProfileLD(userProfileLD);
                 await LDM.GetUserProfileLD();
            }
            );

            // Returns true whatever the inserts reported, since their result codes are not
            // checked.
            return true;
        }
        #endregion

        /// <summary>
        /// Check if the tables needs to be dropped.
        /// </summary>
        private async Task<bool> ShouldDropTables()
        {
            // Returns true with no check, so ConditionallyDropTables rebuilds the in-memory tables
            // on every call.
            return true;
        }

        private async void UpdateVersionDB()
        {
        }

    }
}
