/*
 * Three entries: a prompt at index 0, then two verification choices.
 */
namespace GalneRio.Core.Models
{
    class SecretQuestionsUN
	{
		public static readonly string[] secretquestions = new string[]{ "Select", "Loan Number", "Full SSN"};
	}
}
