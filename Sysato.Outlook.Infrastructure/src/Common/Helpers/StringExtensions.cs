/*
 * Checks whether text has the shape of an email address.
 */
using System.Text.RegularExpressions;

namespace Sysato.Outlook.Infrastructure.Common.Helpers
{
    public static class StringExtensions
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>
        /// False for null or empty text.
        /// </summary>
        public static bool IsValidEmail(this string text)
        {
            return !string.IsNullOrEmpty(text) && EmailPattern.IsMatch(text);
        }
    }
}
