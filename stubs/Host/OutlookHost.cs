// Host example: does what Outlook and the Add-in Express loader do for the add-in. It creates
// AddinModule, hands it the in-memory Outlook stand-in as its host application, raises its
// start-up and shut-down events, and turns a user's actions into the ribbon clicks, item sends
// and inspector events that Outlook would raise.
using System.ComponentModel;
using System.Linq;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using OutlookStandIn;
using Sysato;

namespace SysatoHost
{
    public class OutlookHost
    {
        public OutlookHost(string userName, string userAddress)
        {
            Application = new OutlookApplication(userName, userAddress);
            Module = new AddinModule { HostApplication = Application };
            Events = Components.OfType<ADXOutlookAppEvents>().Single();
            // Outlook raises InspectorActivate whenever an item window comes to the front.
            Application.InspectorActivate += inspector => Events.RaiseInspectorActivate(inspector, "Calendar");
        }

        public OutlookApplication Application { get; }

        public AddinModule Module { get; }

        public ADXOutlookAppEvents Events { get; }

        private ComponentCollection Components => Module.GetContainer().Components;

        public void Start()
        {
            Module.RaiseAddinInitialize();
            Module.RaiseAddinStartupComplete();
        }

        /// <summary>
        /// Clicks the ribbon control with the given Id.
        /// </summary>
        public void Click(string id, bool pressed = false)
        {
            var control = Components.OfType<IADXRibbonComponent>().First(c => c.Id == id);
            var button = control as ADXRibbonButton;
            if (button != null)
            {
                button.RaiseClick(pressed);
                return;
            }

            ((ADXRibbonSplitButton)control).RaiseClick(pressed);
        }

        /// <summary>
        /// Asks whether the ribbon button with the given Id is enabled, as the ribbon does before
        /// it shows the button.
        /// </summary>
        public bool IsEnabled(string id)
        {
            var button = Components.OfType<ADXRibbonButton>().First(c => c.Id == id);
            return (bool)button.RaisePropertyChanging(ADXRibbonControlPropertyType.Enabled, button.Enabled);
        }

        /// <summary>
        /// Sends the item (a meeting, or a cancelled one); false when the add-in stopped the send.
        /// </summary>
        public bool Send(OutlookAppointmentItem item)
        {
            return !Events.RaiseItemSend(item.CreateMeetingItem());
        }

        public void Deactivate(OutlookInspector inspector)
        {
            Events.RaiseInspectorDeactivate(inspector, "Calendar");
        }

        public void Close(OutlookInspector inspector)
        {
            Events.RaiseInspectorClose(inspector, "Calendar");
            inspector.Close();
        }

        public void Quit()
        {
            Module.RaiseAddinBeginShutdown();
            Events.RaiseQuit();
        }
    }
}
