/*
 * Checks email address syntax with a case-insensitive, time-limited regular expression, and strips
 * angle-bracket tags from text.
 */
using System;
using System.Text.RegularExpressions;

namespace GalneRio.Utilities
{
    public static class RegexUtilities
    {
        private static bool invalid;

        public static bool IsValidEmail(string strIn)
        {
            invalid = false;

            // Null or empty input fails before any matching.
            if (string.IsNullOrEmpty(strIn))
                return false;

            if (invalid)
                return false;

            try
            {
                return Regex.IsMatch(strIn,
                    @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                // A match running past 250 ms counts as invalid instead of throwing.
                return false;
            }
        }

        //Remove all HTML tags 
        public static string SanitizeString(string input)
        {
            // Null input throws here, so callers must pass a string.
            input = input.Trim();
            // Lazy matching stops each tag at its first '>', so "<b>x</b>" becomes "x".
            return Regex.Replace(input,
                @"<.*?>", // regex pattern to remove HTML tags 
                string.Empty);
        }
    }
}
