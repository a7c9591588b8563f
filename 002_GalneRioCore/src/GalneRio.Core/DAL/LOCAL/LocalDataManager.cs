/*
 * Stages loan, loan offer, payment and user profile records in local SQLite tables and reads them
 * back, passing every statement to a TALDARENLocalDB instance owned by each manager. The loan,
 * offer and payment Populate methods stamp cache timing fields, then write the record and return
 * the connection's result or -1. The Get methods run fixed SELECT text, and the Refresh methods
 * drop and recreate a table synchronously to empty it. Loan, offer and payment tables use the
 * in-memory connection, while user profiles use the platform connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Utilities;
using GalneRio.LocalData;
using SQLite;

namespace GalneRio.DAL.LOCAL
{
    public class LocalDataManager
    {
        protected const int DATABASE_SUCCESS_CODE = 1;
        /// <summary>
        /// Failures come back as -1, which callers can tell apart from a row count because counts
        /// are never negative.
        /// </summary>
        protected const int DATABASE_FAIL_CODE = -1;
        /// <summary>
        /// Cache lifetime in seconds, added to LastModifiedDate to give ExpireDate: 10000 s is 2 h
        /// 46 min 40 s, so a row stamped 12:00:00 expires at 14:46:40.
        /// </summary>
        protected const int DEFAULT_TIME_TO_LIVE = 10000;

        protected const string LoanDataLD = "LoanDataLD";
        protected const string PaymentDataLD = "PaymentDataLD";
        protected const string VersionLD = "VersionLD";

        public SQLiteAsyncConnection database { get; set; }

        /// <summary>
        /// Each manager creates its own TALDARENLocalDB, whose constructor resolves the platform
        /// connection and opens a new in-memory one.
        /// </summary>
        private TALDARENLocalDB taldarenLocalDB = new TALDARENLocalDB();

        #region ctor
        public LocalDataManager()
        {

        }
        #endregion

        #region private functions

        /// <summary>
        ///     Populate a LoansLD Local View.
        /// </summary>
        /// <returns>Result of the database operation.</returns>
        public async Task<int> PopulateLoansLD(LoanDataLD loanDataLD)
        {
            #region Setup SQLite Fields
            // TimeToLive and LastModifiedDate must be set before ExpireDate, which is computed
            // from both; Sync is reset to 0 on every populate, replacements included.
            loanDataLD.TimeToLive = DEFAULT_TIME_TO_LIVE;
            loanDataLD.Sync = 0;
            // Replacing a row overwrites CreatedDate too, and the two DateTime.Now reads can
            // differ by a few ticks.
            loanDataLD.CreatedDate = DateTime.Now;
            loanDataLD.LastModifiedDate = DateTime.Now;
            loanDataLD.ExpireDate = loanDataLD.LastModifiedDate.AddSeconds(loanDataLD.TimeToLive);
            #endregion
            try
            {
                // A row that conflicts on a key is replaced; InsertOrReplaceMAsync already logs
                // its own failures and returns -1, so this catch sees only exceptions raised
                // outside it.
                return await taldarenLocalDB.InsertOrReplaceMAsync<LoanDataLD>(loanDataLD);
            }
            catch (Exception ex)
            {
                return DATABASE_FAIL_CODE;
            }
        }

        /// <summary>
        ///     Populate a LoanOfferDetailLD Local View.
        /// </summary>
        /// <returns>Result of the database operation.</returns>
        public async Task<int> PopulateLoanOfferDetailLD(LoanOfferDetailLD loanOfferDetailLD)
        {
            #region Setup SQLite Fields
            loanOfferDetailLD.TimeToLive = DEFAULT_TIME_TO_LIVE;
            loanOfferDetailLD.Sync = 0;
            loanOfferDetailLD.CreatedDate = DateTime.Now;
            loanOfferDetailLD.LastModifiedDate = DateTime.Now;
            loanOfferDetailLD.ExpireDate = loanOfferDetailLD.LastModifiedDate.AddSeconds(loanOfferDetailLD.TimeToLive);
            #endregion
            try
            {
                // This is a plain insert, not insert-or-replace, so an offer that conflicts on a
                // key is not overwritten; InsertMAsync logs that failure and returns 0, not -1.
                return await taldarenLocalDB.InsertMAsync<LoanOfferDetailLD>(loanOfferDetailLD);
            }
            catch (Exception ex)
            {
                return DATABASE_FAIL_CODE;
            }
        }

        /// <summary>
        ///     Populate a Payment Local View.
        /// </summary>
        /// <returns>Result of the database operation.</returns>
        public async Task<int> PopulatePaymentDataLD(PaymentDataLD paymentDataLD)
        {
            #region Setup SQLite Fields
            paymentDataLD.TimeToLive = DEFAULT_TIME_TO_LIVE;
            paymentDataLD.Sync = 0;
            paymentDataLD.CreatedDate = DateTime.Now;
            paymentDataLD.LastModifiedDate = DateTime.Now;
            paymentDataLD.ExpireDate = paymentDataLD.LastModifiedDate.AddSeconds(paymentDataLD.TimeToLive);
            #endregion

            try
            {
                return await taldarenLocalDB.InsertOrReplaceMAsync<PaymentDataLD>(paymentDataLD);
            }
            catch (Exception ex)
            {
                return DATABASE_FAIL_CODE;
            }
        }

        /// <summary>
        ///     Populate the UserProfileLD local view.
        /// </summary>
        /// <returns>Task DB operation.</returns>
        public async Task<int> PopulateUserProfileLD(UserProfileLD userProfileLD)
        {
            // No timing fields are stamped here; the profile is written as given to the platform
            // connection rather than the in-memory one.
            try
            {
                return await taldarenLocalDB.InsertOrReplaceAsync<UserProfileLD>(userProfileLD);
            }
            catch (Exception ex)
            {
                return DATABASE_FAIL_CODE;
            }
        }

        /// <summary>
        ///     Get the user profiles from the local database.
        /// </summary>
        /// <returns>List of UserProfileLD.</returns>
        public async Task<List<UserProfileLD>> GetUserProfileLD()
        {
            // QueryAsync returns null instead of an empty list when the query fails, for example
            // after DeleteUserProfileLD has dropped the table.
            var query = @"SELECT * FROM [UserProfileLD]";

            return await taldarenLocalDB.QueryAsync<UserProfileLD>(query);
        }

        /// <summary>
        ///     Get All Loan Data from local database in memory.
        /// </summary>
        /// <returns>List of LoanDataLD.</returns>
        public async Task<List<LoanDataLD>> GetAllLoanData()
        {
            var query = @"SELECT * FROM [LoanDataLD]";

            return await taldarenLocalDB.QueryMAsync<LoanDataLD>(query);
        }

        /// <summary>
        ///     Get Loan Offer Detail Data from local database in memory.
        /// </summary>
        /// <returns>LoanOfferDetailLD.</returns>
        public async Task<LoanOfferDetailLD> GetAllLoanOfferDetails()
        {
            // Reads the whole table but keeps only the first row, in SQLite's unspecified order;
            // returns null when the table is empty.
            var query = @"SELECT * FROM [LoanOfferDetailLD]";

            var result = await taldarenLocalDB.QueryMAsync<LoanOfferDetailLD>(query);

            return result.FirstOrDefault();
        }

        /// <summary>
        ///     Get Loan Offer Detail Data from local database in memory.
        /// </summary>
        /// <returns>LoanOfferDetailLD.</returns>
        public async Task<LoanOfferDetailLD> GetAllLoanOfferDetails(string LoanNumber)
        {
            // LoanNumber is bound to the ? placeholder as a parameter, not spliced into the SQL;
            // if several rows share the number, only the first is returned.
            var query = @"SELECT * FROM [LoanOfferDetailLD] WHERE LoanNumber = ?";

            var result = await taldarenLocalDB.QueryMAsync<LoanOfferDetailLD>(query, LoanNumber);

            return result.FirstOrDefault();
        }

        /// <summary>
        ///     Get Loan Specific Detail Data from local database in memory.
        /// </summary>
        /// <returns>Loans: LoanDataLD.</returns>
        public async Task<LoanDataLD> GetLoanDataLOCAL(string LoanNumber)
        {
            var query = @"SELECT * FROM [LoanDataLD] WHERE LoanNumber = ?";

            var result = await taldarenLocalDB.QueryMAsync<LoanDataLD>(query, LoanNumber);

            return result.FirstOrDefault();
        }

        /// <summary>
        ///     Find the values of none or many entries whose key contains the given key.
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="keyPart"></param>
        public static string[] FindValuesWhereKeyContains(Dictionary<string, object> dictionary, string keyPart)
        {
            // string.Contains is ordinal and case-sensitive: for { "LoanA": 5, "loanB": 7 } and
            // keyPart "Loan" the result is ["5"]; an empty keyPart matches every key, and no match
            // gives an empty array.
            try
            {
                return dictionary.Where(q => q.Key.Contains(keyPart)).Select(q => q.Value.ToString()).ToArray();
            }
            catch (Exception err)
            {
                // A null dictionary, a null keyPart or a null value makes the whole call return
                // null rather than a partial array.
                return null;
            }
        }

        /// <summary>
        ///     Refresh Loan Data
        /// </summary>
        public void RefreshLoanDataLD()
        {
            // Dropping then creating empties the table and rebuilds it from the current LoanDataLD
            // mapping; Wait() blocks until both finish, and a failed drop skips the create because
            // both share one try.
            try
            {
                taldarenLocalDB.databasem.DropTableAsync<LoanDataLD>().Wait();
                taldarenLocalDB.databasem.CreateTableAsync<LoanDataLD>().Wait();
            }
            catch (Exception err)
            {
                // err is normally the AggregateException thrown by Wait(), with the SQLite error
                // as its InnerException.
                UserUtil.WriteLog("LocalDataManager.RefreshLoanDataLD()", LogLevel.Critical,
                    "Err in LocalDataManager.RefreshLoanDataLD() Err=" + err.Message);
            }
        }

        /// <summary>
        ///     Refresh Loan Offer Detail Data
        /// </summary>
        public void RefreshLoanOfferDetailLD()
        {
            try
            {
                // Needed before re-adding an offer with the same key, since
                // PopulateLoanOfferDetailLD does not replace existing rows.
                taldarenLocalDB.databasem.DropTableAsync<LoanOfferDetailLD>().Wait();
                taldarenLocalDB.databasem.CreateTableAsync<LoanOfferDetailLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("LocalDataManager.RefreshLoanOfferDetailLD()", LogLevel.Critical,
                    "Err in LocalDataManager.RefreshLoanOfferDetailLD() Err=" + err.Message);
            }
        }

        /// <summary>
        ///     Refresh Payment Data
        /// </summary>
        public void RefreshPaymentLD()
        {
            try
            {
                taldarenLocalDB.databasem.DropTableAsync<PaymentDataLD>().Wait();
                taldarenLocalDB.databasem.CreateTableAsync<PaymentDataLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("LocalDataManager.RefreshPaymentLD()", LogLevel.Critical,
                    "Err in LocalDataManager.RefreshPaymentLD() Err=" + err.Message);
            }
        }

        /// <summary>
        ///     Refresh Version Data
        /// </summary>
        public void RefreshVersionLD()
        {
            try
            {
                taldarenLocalDB.databasem.DropTableAsync<VersionLD>().Wait();
                taldarenLocalDB.databasem.CreateTableAsync<VersionLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("LocalDataManager.RefreshVersionLD()", LogLevel.Critical,
                    "Err in LocalDataManager.RefreshVersionLD() Err=" + err.Message);
            }
        }

        /// <summary>
        ///     Refresh UserProfile Data
        /// </summary>
        public void RefreshUserProfileLD()
        {
            try
            {
                // DROP Table to wipe out all authorization data to secure the application
                taldarenLocalDB.database.DropTableAsync<UserProfileLD>().Wait();
                // Recreating right after the drop on the platform connection leaves an empty table
                // ready for PopulateUserProfileLD.
                taldarenLocalDB.database.CreateTableAsync<UserProfileLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("LocalDataManager.RefreshUserProfileLD()", LogLevel.Critical,
                    "Err in LocalDataManager.RefreshUserProfileLD() Err=" + err.Message);
            }
        }

        /// <summary>
        ///     Delete the UserProfile table.
        /// </summary>
        public void DeleteUserProfileLD()
        {
            // The table is not recreated, so profile inserts return -1 and GetUserProfileLD
            // returns null until RefreshUserProfileLD creates it again.
            try
            {
                // DROP Table to wipe out all authorization data to secure the application
                taldarenLocalDB.database.DropTableAsync<UserProfileLD>().Wait();
            }
            catch (Exception err)
            {
                UserUtil.WriteLog("LocalDataManager.DeleteUserProfileLD()", LogLevel.Critical,
                    "Err in LocalDataManager.DeleteUserProfileLD() Err=" + err.Message);
            }
        }
        #endregion
    }
}
