using System;
using Microsoft.Practices.Unity.InterceptionExtension;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;

namespace Sysato.Logic.InterceptionHandlers
{
    /// <summary>
    /// Tracks the feature each time the intercepted member runs. FROM_METHOD_ARGUMENT takes the
    /// feature named by the call's featureId argument (a ribbon control Id); an Id that names no
    /// feature is not tracked. A start from the context menu is tracked as such.
    /// </summary>
    public class FeatureTrackingHandler : ICallHandler
    {
        private const string FeatureIdParameterName = "featureId";
        private const string FromContextMenuParameterName = "fromContextMenu";

        private readonly IFeatureTracking featureTracking;
        private readonly Feature feature;

        public FeatureTrackingHandler(IFeatureTracking featureTracking, Feature feature)
        {
            this.featureTracking = featureTracking;
            this.feature = feature;
        }

        public int Order { get; set; }

        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            var tracked = feature;
            var arguments = input.Arguments;
            if (feature == Feature.FROM_METHOD_ARGUMENT)
            {
                var featureId = arguments.ContainsParameter(FeatureIdParameterName) ? arguments[FeatureIdParameterName] as string : null;
                if (!Enum.TryParse(featureId, out tracked) || !Enum.IsDefined(typeof(Feature), featureId))
                {
                    tracked = Feature.FROM_METHOD_ARGUMENT;
                }
            }
            else if (feature == Feature.UI_OUTLOOK_STARTMEETING_APPOINTMENT && arguments.ContainsParameter(FromContextMenuParameterName)
                && Equals(arguments[FromContextMenuParameterName], true))
            {
                tracked = Feature.UI_OUTLOOK_STARTMEETING_CONTEXT_MENU;
            }

            if (tracked != Feature.FROM_METHOD_ARGUMENT)
            {
                featureTracking.Track(tracked);
            }
            return getNext()(input, getNext);
        }
    }
}
