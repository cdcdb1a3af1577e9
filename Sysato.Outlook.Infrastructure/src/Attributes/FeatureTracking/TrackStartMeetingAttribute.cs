using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Attributes.FeatureTracking
{
    /// <summary>
    /// Tracks a meeting started from the appointment (or, by the fromContextMenu argument, from the context menu).
    /// </summary>
    public class TrackStartMeetingAttribute : FeatureTrackingAttribute
    {
        public TrackStartMeetingAttribute()
            : base(Feature.UI_OUTLOOK_STARTMEETING_APPOINTMENT)
        {
        }
    }
}
