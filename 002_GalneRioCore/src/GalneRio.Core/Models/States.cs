using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    /// <summary>
    /// 51 codes: the fifty states plus DC. They are ordered by full name, not by code, so "IA"
    /// follows "IN".
    /// </summary>
    public static class States
    {
        /// <summary>
        /// US state codes (the state picker of the loan edit page)
        /// </summary>
        public static readonly IEnumerable<string> states = new List<string>
        {
            "AL", "AK", "AZ", "AR", "CA", "CO", "CT", "DE", "DC", "FL",
            "GA", "HI", "ID", "IL", "IN", "IA", "KS", "KY", "LA", "ME",
            "MD", "MA", "MI", "MN", "MS", "MO", "MT", "NE", "NV", "NH",
            "NJ", "NM", "NY", "NC", "ND", "OH", "OK", "OR", "PA", "RI",
            "SC", "SD", "TN", "TX", "UT", "VT", "VA", "WA", "WV", "WI",
            "WY"
        };
    }
}
