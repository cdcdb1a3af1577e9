using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Attributes.FeatureTracking
{
    /// <summary>
    /// Tracks a meeting sent to the service.
    /// </summary>
    public class TrackSendMeetingAttribute : FeatureTrackingAttribute
    {
        public TrackSendMeetingAttribute()
            : base(Feature.UI_OUTLOOK_SENDMEETING)
        {
        }
    }
}
