// Stand-in for Add-in Express (AddinExpress.MSO): the Outlook application events component that
// AddinModule handles. A host program raises the events that Outlook would.
using System;
using System.ComponentModel;

namespace AddinExpress.MSO
{
    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);

    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);

    public class ADXOlItemSendEventArgs : EventArgs
    {
        public ADXOlItemSendEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }

        public bool Cancel { get; set; }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container?.Add(this);
        }

        public event ADXOlItemSend_EventHandler ItemSend;

        public event EventHandler Quit;

        public event ADXOlInspector_EventHandler InspectorActivate;

        public event ADXOlInspector_EventHandler InspectorDeactivate;

        public event ADXOlInspector_EventHandler InspectorClose;

        // host side: what the Add-in Express loader does (returns the Cancel flag as it stands
        // when the handlers return)
        public bool RaiseItemSend(object item)
        {
            var e = new ADXOlItemSendEventArgs(item);
            ItemSend?.Invoke(this, e);
            return e.Cancel;
        }

        // host side: what the Add-in Express loader does
        public void RaiseQuit()
        {
            Quit?.Invoke(this, EventArgs.Empty);
        }

        // host side: what the Add-in Express loader does
        public void RaiseInspectorActivate(object inspector, string folderName)
        {
            InspectorActivate?.Invoke(this, inspector, folderName);
        }

        // host side: what the Add-in Express loader does
        public void RaiseInspectorDeactivate(object inspector, string folderName)
        {
            InspectorDeactivate?.Invoke(this, inspector, folderName);
        }

        // host side: what the Add-in Express loader does
        public void RaiseInspectorClose(object inspector, string folderName)
        {
            InspectorClose?.Invoke(this, inspector, folderName);
        }
    }
}
