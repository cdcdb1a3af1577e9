/*
 * Wraps an intercepted call: it runs the rest of the pipeline, and if the call failed, it logs and
 * then either throws a wrapped exception or returns a substitute value, depending on which
 * constructor set it up. For members that return Task or Task<T>, the returned task is replaced by
 * one that applies the same handling when the original task ends, so an async failure is treated
 * like a synchronous one.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Practices.Unity.InterceptionExtension;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Logic.InterceptionHandlers
{
    /// <summary>
    /// Logs an exception of the intercepted member, then throws it again wrapped in the given
    /// exception type, or swallows it: the member then returns the given value when it fits the
    /// return type, otherwise the type's default. A Task member's failure is handled the same way
    /// when its task ends.
    /// </summary>
    public class HandleExceptionHandler : ICallHandler
    {
        private readonly ILogger logger;
        private readonly string message;
        private readonly Type exceptionType;
        private readonly DataError? dataError;
        /// <summary>
        /// Stays true for the constructors that take no logException argument.
        /// </summary>
        private readonly bool logException = true;
        private readonly object returnValue;

        public HandleExceptionHandler(ILogger logger, string message, Type exceptionType, bool logException)
        {
            this.logger = logger;
            this.message = message;
            this.exceptionType = exceptionType;
            this.logException = logException;
        }

        /// <summary>
        /// The enum name becomes the log message, and when exceptionType is not null, a failure is
        /// thrown as SysaToResponseException with this error, whatever type exceptionType names.
        /// </summary>
        public HandleExceptionHandler(ILogger logger, DataError dataError, Type exceptionType, bool logException)
        {
            this.logger = logger;
            this.message = dataError.ToString();
            this.dataError = dataError;
            this.exceptionType = exceptionType;
            this.logException = logException;
        }

        /// <summary>
        /// No exceptionType is set, so failures are swallowed and the member returns returnValue
        /// when it fits the return type.
        /// </summary>
        public HandleExceptionHandler(ILogger logger, string message, object returnValue)
        {
            this.logger = logger;
            this.message = message;
            this.returnValue = returnValue;
        }

        public HandleExceptionHandler(ILogger logger, string message)
        {
            this.logger = logger;
            this.message = message;
        }

        public int Order { get; set; }

        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            var result = getNext()(input, getNext);
            var returnType = ((MethodInfo)input.MethodBase).ReturnType;
            if (result.Exception != null)
            {
                try
                {
                    // Handle either yields the substitute value or throws; a throw becomes an
                    // exception return, so the caller sees the wrapped exception.
                    return input.CreateMethodReturn(Handle(result.Exception, returnType));
                }
                catch (Exception ex)
                {
                    return input.CreateExceptionMethodReturn(ex);
                }
            }

            if (result.ReturnValue is Task && returnType == typeof(Task))
            {
                result.ReturnValue = Continue((Task)result.ReturnValue);
            }
            else if (result.ReturnValue is Task && returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                // ContinueWithResult is looked up by name through reflection and closed over the
                // task's result type; GetMethod finds it only while it keeps that name and stays
                // non-public.
                result.ReturnValue = GetType().GetMethod("ContinueWithResult", BindingFlags.NonPublic | BindingFlags.Instance)
                    .MakeGenericMethod(returnType.GetGenericArguments()[0]).Invoke(this, new[] { result.ReturnValue });
            }
            return result;
        }

        private async Task Continue(Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Passing void means a swallowed failure just lets the task complete; when
                // exceptionType is set, the wrapped exception faults the task instead.
                Handle(ex, typeof(void));
            }
        }

        private async Task<T> ContinueWithResult<T>(Task<T> task)
        {
            try
            {
                return await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // E.g. for Task<int> with no fitting returnValue, Handle gives the default 0 from
                // Activator and the task completes with it.
                return (T)Handle(ex, typeof(T));
            }
        }

        /// <summary>
        /// Logs, then throws the wrapped exception or gives the value the member returns instead.
        /// </summary>
        private object Handle(Exception exception, Type returnType)
        {
            if (logException)
            {
                logger.Log(message, exception);
            }

            if (exceptionType != null)
            {
                // The exceptionType must have a constructor taking (string, Exception), or
                // Activator throws in place of the wrapped exception.
                throw dataError.HasValue
                    ? new SysaToResponseException(dataError.Value, exception)
                    : (Exception)Activator.CreateInstance(exceptionType, message, exception);
            }

            // A null returnValue never matches, since IsInstanceOfType is false for null, so the
            // default below is used.
            if (returnType.IsInstanceOfType(returnValue))
            {
                return returnValue;
            }
            return returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
        }
    }
}
