/*
 * Index 0 is a prompt, and indexes 1 to 3 name the three verification choices.
 */
namespace GalneRio.Core.Models
{
    class SecretQuestionsPW
    {
		public static readonly string[] secretquestions = new string[]{ "Select", "Loan Number", "Last 4 SSN" , "Security Questions"};
	}
}
