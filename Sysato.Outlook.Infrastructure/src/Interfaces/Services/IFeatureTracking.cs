/*
 * A service-level tracker that takes TrackingData and TrackingUser objects and has Send; it is
 * separate from Logic.IFeatureTracking.
 */
using Sysato.Outlook.Infrastructure.Models.FeatureTracking;

namespace Sysato.Outlook.Infrastructure.Interfaces.Services
{
    public interface IFeatureTracking
    {
        void Track(TrackingData data);
        void Identify(TrackingUser data);
        void Send();
    }
}
