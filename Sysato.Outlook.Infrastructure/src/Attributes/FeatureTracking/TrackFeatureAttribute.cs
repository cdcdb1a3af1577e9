using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Attributes.FeatureTracking
{
    /// <summary>
    /// Tracks the feature that the member's featureId argument names.
    /// </summary>
    public class TrackFeatureAttribute : FeatureTrackingAttribute
    {
        public TrackFeatureAttribute()
            : base(Feature.FROM_METHOD_ARGUMENT)
        {
        }
    }
}
