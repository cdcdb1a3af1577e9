using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Attributes.FeatureTracking
{
    /// <summary>
    /// Tracks a meeting cancelled at the service.
    /// </summary>
    public class TrackCancelMeetingAttribute : FeatureTrackingAttribute
    {
        public TrackCancelMeetingAttribute()
            : base(Feature.UI_OUTLOOK_CANCELMEETING)
        {
        }
    }
}
