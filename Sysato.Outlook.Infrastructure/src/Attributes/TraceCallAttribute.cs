/*
 * When interception builds the chain for a marked member, resolves the "TraceHandler" registration
 * with this message injected as its string dependency.
 */
using System;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Sysato.Outlook.Infrastructure.Attributes
{
    /// <summary>
    /// Logs entry to and exit from the marked member with the message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class TraceCallAttribute : HandlerAttribute
    {
        private readonly string message;

        public TraceCallAttribute(string message)
        {
            this.message = message;
        }

        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            var handler = container.Resolve<ICallHandler>("TraceHandler", new DependencyOverrides { { typeof(string), message } });
            // Copying Order keeps the position that the attribute declares among the member's
            // other handlers.
            handler.Order = Order;
            return handler;
        }
    }
}
