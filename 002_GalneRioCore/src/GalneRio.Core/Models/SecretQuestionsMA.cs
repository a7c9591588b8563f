/*
 * Four entries, with a prompt at index 0; the trailing comma adds no element.
 */
namespace GalneRio.Core.Models
{
    class SecretQuestionsMA
	{
		public static readonly string[] secretquestions = new string[]{ "Select...", "What was your childhood nickname?",
			"In what year was your mother born?", "What was the name of your favourite pet?",};
	}
}
