/*
 * Logs a Debug entry before and after handing the call to the rest of the interception pipeline,
 * each prefixed with the configured message and the member's name.
 */
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Unity.InterceptionExtension;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Logic.InterceptionHandlers
{
    /// <summary>
    /// Logs the message with the member's name when the intercepted member is entered and left.
    /// </summary>
    public class TraceHandler : ICallHandler
    {
        private readonly ILogger logger;
        private readonly string message;

        public TraceHandler(ILogger logger, string message)
        {
            this.logger = logger;
            this.message = message;
        }

        public int Order { get; set; }

        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            logger.Log(string.Format("{0}: entering {1}", message, input.MethodBase.Name), Category.Debug, Priority.None);
            var result = getNext()(input, getNext);
            // Still logged when the member fails, because the pipeline returns the exception
            // inside result; for a Task member it marks when the task was returned, not when it
            // finished.
            logger.Log(string.Format("{0}: leaving {1}", message, input.MethodBase.Name), Category.Debug, Priority.None);
            return result;
        }
    }
}
