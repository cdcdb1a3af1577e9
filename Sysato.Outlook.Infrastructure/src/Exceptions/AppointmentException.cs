using System;

namespace Sysato.Outlook.Infrastructure.Exceptions
{
    /// <summary>
    /// An appointment's data could not be read or written.
    /// </summary>
    public class AppointmentException : Exception
    {
        public AppointmentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
