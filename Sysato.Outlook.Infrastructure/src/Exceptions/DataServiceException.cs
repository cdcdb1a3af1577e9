using System;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.Outlook.Infrastructure.Exceptions
{
    /// <summary>
    /// A meeting-service call that failed; ErrorResult is the service's answer, when it gave one.
    /// </summary>
    public class DataServiceException : Exception
    {
        public DataServiceException(string message, OperationResult errorResult = null, Exception innerException = null)
            : base(message, innerException)
        {
            ErrorResult = errorResult;
        }

        public OperationResult ErrorResult { get; private set; }
    }
}
