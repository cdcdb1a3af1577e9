/*
 * Builds exceptions for a value-type value the caller did not expect. Both Create overloads pass
 * the value as nullable to the internal constructor, and the message names the type and quotes the
 * value.
 */
namespace Sysato.Outlook
{
    using System;

    public class UnexpectedValueException
    {
        public static UnexpectedValueException<T> Create<T>(T value) where T: struct
        {
            return new UnexpectedValueException<T>(value);
        }

        public static UnexpectedValueException<T> Create<T>(T? value) where T: struct
        {
            return new UnexpectedValueException<T>(value);
        }
    }

    public class UnexpectedValueException<T> : ApplicationException 
    where T : struct
    {
        internal UnexpectedValueException(T? value) 
        : base(CreateMessage(value))
        {
        }

        private static string CreateMessage(T? value)
        {
            // For an int 5 this gives "Unexpected Int32 value: '5'.", and for a null int? it gives
            // "Unexpected Int32 value: <null>.".
            return string.Format("Unexpected {0} value: {1}.", typeof(T).Name, 
                value.HasValue ? string.Format("'{0}'", value) : "<null>");
        }
    }
}
