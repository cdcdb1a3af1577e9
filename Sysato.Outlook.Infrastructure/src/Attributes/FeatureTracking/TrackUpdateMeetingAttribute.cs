using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Attributes.FeatureTracking
{
    /// <summary>
    /// Tracks a meeting update sent to the service.
    /// </summary>
    public class TrackUpdateMeetingAttribute : FeatureTrackingAttribute
    {
        public TrackUpdateMeetingAttribute()
            : base(Feature.UI_OUTLOOK_UPDATEMEETING)
        {
        }
    }
}
