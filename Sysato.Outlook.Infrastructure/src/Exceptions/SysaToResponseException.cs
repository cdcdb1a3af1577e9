using System;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Exceptions
{
    /// <summary>
    /// Data sent to or received from the service that can't be used; ErrorType says why.
    /// </summary>
    public class SysaToResponseException : DataServiceException
    {
        public SysaToResponseException(DataError errorType, Exception innerException = null, string errorMessage = null)
            : base(errorMessage ?? errorType.ToString(), null, innerException)
        {
            ErrorType = errorType;
        }

        public DataError ErrorType { get; private set; }
    }
}
