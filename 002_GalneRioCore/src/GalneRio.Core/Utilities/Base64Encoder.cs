/*
 * Turns a string into Base64 text by way of its UTF-8 bytes.
 */
using System;
using System.Text;

namespace GalneRio.Core.Utilities
{
    public class Base64Encoder
    {
        public static string Base64Encode(string plainText)
        {
            // For example, "hi" becomes the bytes 68 69 (hex), which encode to "aGk=".
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
    }
}
