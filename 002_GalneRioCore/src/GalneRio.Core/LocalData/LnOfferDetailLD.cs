/*
 * Defines the SQLite-net row for one loan offer as a flat set of columns that the ORM maps one to
 * one onto the LnOfferDetailLD table. Most money and rate values come in groups of five: an
 * unsuffixed value followed by variants numbered 1 to 4. Code that reads one option must take the
 * matching suffix from every group. The class holds data only, and no member here computes or
 * checks a value.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace GalneRio.LocalData
{
    /// <summary>
    /// The explicit table name keeps the stored table fixed even if the class is renamed.
    /// </summary>
    [Table("LnOfferDetailLD")]
    public class LnOfferDetailLD

    {

        /// <summary>
        /// With AutoIncrement, inserting a row whose ID is 0 lets SQLite assign the next key, and
        /// sqlite-net writes that key back into ID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// This is a plain string column with no index or unique constraint, so several rows may
        /// share a loan number.
        /// </summary>
        public string LoanNumber { get; set; }

        public string EncompassLoanNumber { get; set; }

        public string Lokey { get; set; }
        /// <summary>
        /// Nullable decimals stay null when no value is set, so a missing figure can be told apart
        /// from zero.
        /// </summary>
        public decimal? TotalScore { get; set; }

        public decimal? PandI { get; set; }
        public decimal? BalancePrincipal { get; set; }

        /// <summary>
        /// Unlike the decimals, the term is a plain int, so an unset term reads back as 0 rather
        /// than null; the same holds for NewTerm.
        /// </summary>
        public int OriginalTerm { get; set; }
        public DateTime? EndorsementDate { get; set; }

        public string TargetType { get; set; }

        /// <summary>
        /// The eligibility flags are non-nullable bools and default to false when not set.
        /// </summary>
        public bool IsEligible { get; set; }

        public bool IsEligibleNonPrime { get; set; }

        public decimal? NewRate { get; set; }

        public int NewTerm { get; set; }

        public decimal? NewBalancePrincipal { get; set; }

        /// <summary>
        /// This starts a group numbered 1 to 4 with no unsuffixed member, unlike the Apr, cash-out,
        /// Mip, savings, payment and Ufmip groups below.
        /// </summary>
        public decimal? MetricValue1 { get; set; }

        public decimal? MetricValue2 { get; set; }

        public decimal? MetricValue3 { get; set; }

        public decimal? MetricValue4 { get; set; }

        public decimal? Apr { get; set; }
        public decimal? Apr1 { get; set; }
        public decimal? Apr2 { get; set; }
        public decimal? Apr3 { get; set; }
        public decimal? Apr4 { get; set; }

        public decimal? MaxCashOutAmount { get; set; }
        public decimal? MaxCashOutAmount1 { get; set; }
        public decimal? MaxCashOutAmount2 { get; set; }
        public decimal? MaxCashOutAmount3 { get; set; }
        public decimal? MaxCashOutAmount4 { get; set; }

        public decimal? MonthlyMip { get; set; }

        public decimal? MonthlyMip1 { get; set; }

        public decimal? MonthlyMip2 { get; set; }

        public decimal? MonthlyMip3 { get; set; }

        public decimal? MonthlyMip4 { get; set; }

        public decimal? MonthlyMipfactor { get; set; }

        public decimal? MonthlyMipfactor1 { get; set; }

        public decimal? MonthlyMipfactor2 { get; set; }

        public decimal? MonthlyMipfactor3 { get; set; }

        public decimal? MonthlyMipfactor4 { get; set; }

        public decimal? MonthlySavings { get; set; }
        public decimal? MonthlySavings1 { get; set; }
        public decimal? MonthlySavings2 { get; set; }
        public decimal? MonthlySavings3 { get; set; }
        public decimal? MonthlySavings4 { get; set; }

        public decimal? NewPandI { get; set; }
        public decimal? NewPandI1 { get; set; }
        public decimal? NewPandI2 { get; set; }
        public decimal? NewPandI3 { get; set; }
        public decimal? NewPandI4 { get; set; }

        public decimal? Ufmip { get; set; }
        public decimal? Ufmip1 { get; set; }
        public decimal? Ufmip2 { get; set; }
        public decimal? Ufmip3 { get; set; }
        public decimal? Ufmip4 { get; set; }

        public decimal? Ufmipfactor { get; set; }
        public decimal? Ufmipfactor1 { get; set; }
        public decimal? Ufmipfactor2 { get; set; }
        public decimal? Ufmipfactor3 { get; set; }
        public decimal? Ufmipfactor4 { get; set; }

        /// <summary>
        /// The buy-down fields form a single set with no numbered variants.
        /// </summary>
        public decimal? BuyDownRate { get; set; }
        public decimal? BuyDownRateDay30Spread { get; set; }
        public decimal? BuyDownDay30SpreadPandI { get; set; }
        public decimal? Day30SpreadAdditionalSavings { get; set; }
        public decimal? BuyDownDay30SpreadCost { get; set; }
        
        /// <summary>
        /// The identifiers from here on are strings, and at the end the unsuffixed-plus-1-to-4
        /// pattern repeats only for the potential loan amount.
        /// </summary>
        public string OpportunityId{ get; set; }
        public string BorrowerId{ get; set; }
        public string CoBorrowerId{ get; set; }
        public string PropertyId{ get; set; }
        public decimal? PotentialNewLoanAmount{ get; set; }
        public decimal? PotentialInitialNewRateWeOffer{ get; set; }
        public decimal? PotentialInitialNewPayment{ get; set; }
        public decimal? PotentialInitialNewApr{ get; set; }
        public decimal? PotentialMonthlyChange{ get; set; }
        public decimal? PotentialNewLoanAmount1{ get; set; }
        public decimal? PotentialNewLoanAmount2{ get; set; }
        public decimal? PotentialNewLoanAmount3{ get; set; }
        public decimal? PotentialNewLoanAmount4{ get; set; }
}

}
