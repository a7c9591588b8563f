/*
 * Builds lists of MyLoan display models in three ways: a fixed sample list, a list mapped from
 * locally stored loan records, and a small demo list. The local path blocks on the asynchronous
 * read of every stored loan record. It then formats each record's address, masked loan number,
 * quick-pay label and color, and a platform-dependent panel height, and filters the result by loan
 * number. No state is shared between calls, and each mapped read creates its own LocalDataManager.
 */
using GalneRio.Core.DAL.API;
using GalneRio.Core.Models;
using GalneRio.Core.Resources;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalneRio.Core.Services
{
    public class MyLoansServices : IMyLoansServices
    {
		/// <summary>
		/// Returns four hard-coded loans with no filtering. QuickPayText and QuickPayColor are left
		/// unset here, unlike in the other two methods.
		/// </summary>
		public List<MyLoan> GetMyLoans()
        {
            return new List<MyLoan>
            {
                new MyLoan
                {
                    LoanNumber = "11111111",
                    FullAddress = "100 Example St, Springfield, CA 90000",
                    NextPaymentDue = "4/3/2019",
                    QuickPay = true,
                    AdvertisementHeader = "We now offer cashout*",
                    AdvertisementText = "Even with late payments, foreclosure or bankruptcies",
                    ShowAd = false,
                    StkLoanDetailsHeight = 330,
					LoanNumberMask = "Loan: XXXXXX1111"
                },
                new MyLoan
                {
                    LoanNumber = "22222222",
                    FullAddress = "3452352 Norton Street, Floor 2, Apt A, Irvine, CA 902654",
                    NextPaymentDue = "4/3/2019",
                    QuickPay = true,
                    AdvertisementHeader = "Get a GREAT Re-fi Now!",
                    AdvertisementText = "Find out how..",
                    ShowAd = false,
                    StkLoanDetailsHeight = 330,
					LoanNumberMask = "Loan: XXXXXX2222"
                },
                new MyLoan
                {
                    LoanNumber = "33333333",
                    FullAddress = "635 Wells Blvd., Tustin, CA 902654",
                    NextPaymentDue = "4/3/2019",
                    QuickPay = true,
                    AdvertisementHeader = "Click here for  deals!",
                    AdvertisementText = "NO Cash? No problemo!",
                    ShowAd = false,
                    StkLoanDetailsHeight = 330,
                    LoanNumberMask = "Loan: XXXXXX3333"
                },
                new MyLoan
                {
                    LoanNumber = "44444444",
                    FullAddress = "6554 Norton Blvd., Aliso Viejo, CA 902654",
                    NextPaymentDue = "4/3/2019",
                    QuickPay = false,
                    AdvertisementHeader = "Wanna lower your rate??!!",
                    AdvertisementText = "Then do it now!",
                    ShowAd = false,
                    StkLoanDetailsHeight = 330,
                    LoanNumberMask = "Loan: XXXXXX4444"
                },
            };
        }

        /// <summary>
        /// Every stored record is mapped before the filter runs, so the work grows with the total
        /// number of local loans. A loan number that matches nothing yields an empty list rather
        /// than an error.
        /// </summary>
        public List<MyLoan> GetMyLoans(string LoanNumber)
        {
            var myLoans = new List<MyLoan>();

            LocalDataManager localDataManager = new LocalDataManager();
            List<LoanDataLD> LoanDataLD = new List<LoanDataLD>();

            // Task.Run moves the await off the calling context and Wait blocks until the read
            // completes. A failure inside GetAllLoanData surfaces here wrapped in an
            // AggregateException.
            Task.Run(async () => {
                LoanDataLD = await localDataManager.GetAllLoanData();
            }).Wait();

            foreach (var loanData in LoanDataLD)
            {
                var myLoan = new MyLoan();
                myLoan.LoanNumber = loanData.LoanNumber;
                // There is no comma before the state and no postal code. For example, street "1
                // Main St", city "Irvine" and state "CA" give "1 Main St, Irvine CA".
                myLoan.FullAddress = loanData.PropertyStreet + ", " + loanData.PropertyCity + " " + loanData.PropertyState;
                myLoan.NextPaymentDue = loanData.NextPaymentDue;
                // QuickPay is stored as an integer, and only exactly 1 counts as enabled. Any
                // other value, such as 0 or 2, maps to false and gets the gray "SET UP QUICK PAY"
                // style below.
                myLoan.QuickPay = loanData.QuickPay == 1;
                myLoan.AdvertisementHeader = "SAVE $5,000 per year";
                myLoan.AdvertisementText = "By lowering your interest rate and monthly payment";
                myLoan.ShowAd = false;
                // The panel height is 330 on iOS and 350 on every other platform.
                myLoan.StkLoanDetailsHeight = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? 330 : 350;
                // Keeps only the last four characters, so "5000014223" becomes "Loan: XXXXXX4223".
                // A loan number shorter than four characters makes Substring throw
                // ArgumentOutOfRangeException.
                myLoan.LoanNumberMask = "Loan: XXXXXX" + loanData.LoanNumber.Substring(loanData.LoanNumber.Length - 4);
                myLoan.QuickPayText = loanData.QuickPay == 1 ? "QUICK PAY" : "SET UP QUICK PAY";
                myLoan.QuickPayColor = loanData.QuickPay == 1 ? Xamarin.Forms.Color.Green : Xamarin.Forms.Color.Gray; 
                myLoans.Add(myLoan);
            }

            // String equality here is ordinal and case-sensitive. Duplicate records in local
            // storage come back as several entries.
            return myLoans.Where(x => x.LoanNumber == LoanNumber).ToList();
        }

        /// <summary>
        /// Mirrors the shape of the mapped output but uses two fixed loans. Their numbers differ,
        /// so the filter returns at most one entry. The non-quick-pay loan uses DarkGray rather
        /// than the Gray used by the mapped records.
        /// </summary>
        public List<MyLoan> GetMyLoansDEMOLOCAL(string LoanNumber)
        {
            return new List<MyLoan>
            {
                new MyLoan
                {
                    LoanNumber = "1111111111",
                    FullAddress = "200 Sample Terrace,Lakeside, FL 30000",
                    NextPaymentDue = "4/3/2019",
                    QuickPay = true,
                    AdvertisementHeader = "SAVE $5,000 per year",
                    AdvertisementText = "By lowering your interest rate and monthly payment",
                    ShowAd = false,
                    StkLoanDetailsHeight = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? 330 : 350,
                    LoanNumberMask = "Loan: XXXXXX1111",
                    QuickPayText = "QUICK PAY",
                    QuickPayColor = Xamarin.Forms.Color.Green
                },
                new MyLoan
                {
                    LoanNumber = "2222222222",
                    FullAddress = "300 Demo Hill, Riverside, CA 90001",
                    NextPaymentDue = "4/3/2019",
                    QuickPay = false,
                    AdvertisementHeader = "SAVE $4,400 per year",
                    AdvertisementText = "By lowering your interest rate and monthly payment",
                    ShowAd = false,
                    StkLoanDetailsHeight = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? 330 : 350,
                    LoanNumberMask = "Loan: XXXXXX2222",
                    QuickPayText = "SET UP QUICK PAY",
                    QuickPayColor = Xamarin.Forms.Color.DarkGray
                }
            }.Where(x => x.LoanNumber == LoanNumber).ToList();
        }
    }
}
