// Stand-in for the third-party PGK.Extensions library, which no package registry here serves.
// It holds only the two string helpers that LanmeRo calls.
using System.Linq;

namespace PGK.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Keeps the letters and digits of the string.
        /// </summary>
        public static string RemoveAllSpecialCharacters(this string value)
        {
            return new string(value.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// True for a non-empty string of digits.
        /// </summary>
        public static bool IsNumeric(this string value)
        {
            return value.Length > 0 && value.All(char.IsDigit);
        }
    }
}
