/*
 * Contract for the ribbon: looking up components by RibbonItem, refreshing the appointment ribbon
 * from its state, switching titles between signed-in and signed-out, and enabling or showing
 * groups of items.
 */
using AddinExpress.MSO;
using Sysato.Outlook;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;

namespace Sysato.Interfaces
{
    public interface IOutlookRibbon
    {
        IADXRibbonComponent this[RibbonItem key] { get; }  
        void UpdateAppointmentRibbon(IAppointmentStateInfo appointmentStateInfo, bool invalidateCache);
        void AuthenticatedTitles(string userEmail);

        void UnauthenticatedTitles();

        void SetEnabled(bool value, params RibbonItem[] items);

        void SetVisible(bool value, params RibbonItem[] items);
    }
}
