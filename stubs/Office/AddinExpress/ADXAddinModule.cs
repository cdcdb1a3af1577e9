// Stand-in for Add-in Express (AddinExpress.MSO): the add-in module base class, its events and
// its registration calls. Nothing here talks to a real Office; a host program plays the loader.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);

    public delegate void ADXRibbonLoaded_EventHandler(object sender, IRibbonUI ribbon);

    public enum ADXOfficeHostApp
    {
        ohaOutlook
    }

    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(Exception error)
        {
            ADXError = error;
        }

        public Exception ADXError { get; }

        public bool Handled { get; set; }
    }

    public class ADXAddinModule : Component
    {
        public event ADXEvents_EventHandler AddinInitialize;

        public event ADXEvents_EventHandler AddinStartupComplete;

        public event ADXEvents_EventHandler AddinBeginShutdown;

        public event ADXRibbonLoaded_EventHandler OnRibbonLoaded;

        public event ADXError_EventHandler OnError;

        // host side: what the Add-in Express loader does (sets it to Outlook's Application; the add-in reads it)
        public object HostApplication { get; set; }

        public string AddinName { get; set; }

        public string Description { get; set; }

        public ImageList Images { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public virtual IContainer GetContainer()
        {
            return Container;
        }

        // There is no registry of add-ins here, so registering with a host does nothing.
        public static void ADXRegister(Type t)
        {
        }

        // There is no registry of add-ins here, so unregistering does nothing.
        public static void ADXUnregister(Type t)
        {
        }

        // host side: what the Add-in Express loader does
        public void RaiseAddinInitialize()
        {
            Guard(() => AddinInitialize?.Invoke(this, EventArgs.Empty));
        }

        // host side: what the Add-in Express loader does
        public void RaiseAddinStartupComplete()
        {
            Guard(() => AddinStartupComplete?.Invoke(this, EventArgs.Empty));
        }

        // host side: what the Add-in Express loader does
        public void RaiseAddinBeginShutdown()
        {
            Guard(() => AddinBeginShutdown?.Invoke(this, EventArgs.Empty));
        }

        // host side: what the Add-in Express loader does
        public void RaiseRibbonLoaded(IRibbonUI ribbon)
        {
            Guard(() => OnRibbonLoaded?.Invoke(this, ribbon));
        }

        // host side: what the Add-in Express loader does (returns whether a handler set Handled)
        public bool RaiseError(Exception error)
        {
            var e = new ADXErrorEventArgs(error);
            OnError?.Invoke(e);
            return e.Handled;
        }

        // An exception thrown by a handler goes to OnError; it is rethrown unless a handler
        // marked it as handled.
        private void Guard(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception ex)
            {
                if (!RaiseError(ex))
                {
                    throw;
                }
            }
        }
    }
}
