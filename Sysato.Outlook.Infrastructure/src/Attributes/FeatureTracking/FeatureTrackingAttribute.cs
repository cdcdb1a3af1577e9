/*
 * Each subclass fixes one Feature. When Unity interception builds the handler chain, the attribute
 * resolves the "FeatureTrackingHandler" registration and gives it the attribute's Order.
 */
using System;
using Sysato.Outlook.Infrastructure.Enums;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Sysato.Outlook.Infrastructure.Attributes.FeatureTracking
{
    /// <summary>
    /// Tracks the feature each time the marked member runs, through the FeatureTrackingHandler
    /// that LogicModule registers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class FeatureTrackingAttribute : HandlerAttribute
    {
        private readonly Feature feature;

        protected FeatureTrackingAttribute(Feature feature)
        {
            this.feature = feature;
        }

        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            // The override puts this attribute's value in place of any Feature dependency the
            // resolved handler's constructor asks for.
            var handler = container.Resolve<ICallHandler>("FeatureTrackingHandler", new DependencyOverrides { { typeof(Feature), feature } });
            handler.Order = Order;
            return handler;
        }
    }
}
