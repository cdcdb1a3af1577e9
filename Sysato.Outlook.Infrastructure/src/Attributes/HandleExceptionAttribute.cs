using System;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Sysato.Outlook.Infrastructure.Attributes
{
    /// <summary>
    /// Logs an exception of the marked member with the message, then swallows it (the member
    /// returns its default, or the given return value) or throws it again as the given type.
    /// Resolves one of the HandleExceptionHandler registrations that LogicModule names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class HandleExceptionAttribute : HandlerAttribute
    {
        private readonly string message;
        private readonly object returnValue;
        private readonly Type exceptionType;
        private readonly string handlerName;

        public HandleExceptionAttribute(string message)
        {
            this.message = message;
            this.handlerName = "HandleExceptionHandlerAsVoid";
        }

        public HandleExceptionAttribute(string message, object returnValue)
        {
            this.message = message;
            this.returnValue = returnValue;
            this.handlerName = "HandleExceptionHandlerAsErrorResult";
        }

        public HandleExceptionAttribute(string message, Type exceptionType)
        {
            this.message = message;
            this.exceptionType = exceptionType;
            this.handlerName = "HandleExceptionHandlerAsExceptionType";
        }

        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            var handler = container.Resolve<ICallHandler>(handlerName, new DependencyOverrides
            {
                { typeof(string), message },
                { typeof(object), returnValue },
                { typeof(Type), exceptionType },
                { typeof(bool), true }
            });
            handler.Order = Order;
            return handler;
        }
    }
}
