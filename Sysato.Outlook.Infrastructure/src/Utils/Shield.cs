/*
 * Throws argument exceptions that carry the parameter's name, for checks at the start of a method.
 */
using System;

namespace Sysato.Outlook.Infrastructure.Utils
{
    /// <summary>
    /// Argument guards.
    /// </summary>
    public static class Shield
    {
        public static void EnsureNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void EnsureNotNullOrEmpty(string value, string name)
        {
            // An empty string fails as well as null, and both give ArgumentException, not
            // ArgumentNullException.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Value cannot be null or empty.", name);
            }
        }
    }
}
