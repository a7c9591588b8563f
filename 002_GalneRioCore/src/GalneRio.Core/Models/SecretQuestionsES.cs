/*
 * An internal list whose first entry is a prompt, so the actual security questions start at index
 * 1.
 */
namespace GalneRio.Core.Models
{
    class SecretQuestionsES
	{
		public static readonly string[] secretquestions = new string[]{ "Select Question", "What was your childhood nickname?",
			"In what year was your mother born?", "What was the name of your favourite pet?"};
	}
}
