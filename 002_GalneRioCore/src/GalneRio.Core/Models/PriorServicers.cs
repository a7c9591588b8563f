/*
 * An internal list of five prior servicer names, fixed at type initialization.
 */
namespace GalneRio.Core.Models
{
    class PriorServicers
	{
        public static readonly string[] priorservicers = new string[]{ "Bank of America","Chase Manhattan",
		     "1st National Bank", "Credit Suisse", "Wells Fargo"};   
	}
}
