/*
 * Connects an Outlook add-in built on Add-in Express to the services that do the actual work. The
 * constructor builds the ribbon tabs, menus and context-menu buttons through InitializeComponent
 * and creates a logger for startup. OnAddinInitialize then runs a Bootstrapper and resolves the
 * services into fields. After that, ribbon clicks and Outlook events are mostly one-line calls
 * into those services. Inspector activate, deactivate and close handlers track the open
 * appointment, hook its Write event for validation, and start or stop button-state syncing.
 * Sending a meeting waits on an asynchronous check inside a nested dispatcher frame, and shutdown
 * hides the add-in's groups and releases the host object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Threading;
using AddinExpress.MSO;
using Sysato.Logic;
using Sysato.Outlook;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Wrappers;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Settings;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using AppointmentItem = Microsoft.Office.Interop.Outlook.AppointmentItem;
using Exception = System.Exception;
using Inspector = Microsoft.Office.Interop.Outlook.Inspector;
using Category = Microsoft.Practices.Prism.Logging.Category;
using Priority = Microsoft.Practices.Prism.Logging.Priority;
using IFeatureTracking = Sysato.Outlook.Infrastructure.Interfaces.Logic.IFeatureTracking;
using Microsoft.Win32;
using SendMeetingState = Sysato.Outlook.SendMeetingState;

namespace Sysato
{
    /// <summary>
    /// ADD-IN Express Outlook Add-in
    /// </summary>
    [Guid("0E9900E1-21FE-4051-8E08-F8E4FB292D3D"), ProgId("sysato.AddinModule")]
    public partial class AddinModule : ADXAddinModule
    {
        /// <summary>
        /// Root path for local data save
        /// </summary>
        internal readonly string applicationPath;

        /// <summary>
        /// The data folder of the add-in last created, where the log file is written.
        /// </summary>
        internal static string DataFolder { get; private set; }

        /// <summary>
        /// All constant sender names for UIs
        /// </summary>
        private readonly Dictionary<RibbonItem, IADXRibbonComponent> ribbonItems;

        /// <summary>
        /// The service fields below stay null until OnAddinInitialize resolves them, and a failure
        /// partway through leaves the later ones null. Some handlers check for null first; the
        /// click handlers call their service directly.
        /// </summary>
        private IUiStatusChecker checker;
        private ISiteManager siteManager;
        private IFeatureTracking tracking;
        private IResourceManager resourceManager;
        private Sysato.Interfaces.IOutlook outlook;
        private Sysato.Interfaces.IOutlookRibbon ribbon; 
        private IAuthenticateService authService;
        private ISysaToUpdater sysatoUpdater;
        /// <summary>
        /// Set in the constructor and replaced during initialization, so the error paths in the
        /// handlers still have a logger when initialization fails.
        /// </summary>
        private ILogger logger;
        private Sysato.Interfaces.IOutlookSyncAgent syncAgent;
        private IOutlookAppointmentFactory appointmentFactory;
        /// <summary>
        /// Read only by the finally block of OnInspectorActivate. It is true except while
        /// OnScheduleSysaToMeeting is running.
        /// </summary>
        private bool releaseAppointmentItemAfterActivated;
        /// <summary>
        /// Backing field for InspectedAppointmentItem. Assign it only through that property so the
        /// Write subscription moves together with the reference.
        /// </summary>
        private AppointmentItem inspectedAppointmentItem;

        /// <summary>
        /// Add-in Express ribbon UI
        /// </summary>
        private IRibbonUI ribbonUi;

        /// <summary>
        /// "join.me›" Tab
        /// </summary>
        private ADXRibbonTab adxExplTab;

        /// <summary>
        /// "join.me"
        /// </summary>
        private ADXRibbonGroup adxRibbonGroup1;

        /// <summary>
        /// Small icons. Controls choose one by their Image index: InitializeComponent keys index 0
        /// to the start icon and index 1 to the logo.
        /// </summary>
        private ImageList imageList16;

        /// <summary>
        /// "Schedule meeting"
        /// </summary>
        private ADXRibbonSplitButton adxExpJoinmesplit;

        /// <summary>
        /// "Schedule meeting"
        /// </summary>
        private ADXRibbonMenu adxSchedulejoin;

        /// <summary>
        /// "Schedule meeting"
        /// </summary>
        private ADXRibbonButton adxExpSchedulejoinme;

        /// <summary>
        /// Opens the site through OnSysaToSiteClick. Its caption comes from the SysaTo_WebSite
        /// resource.
        /// </summary>
        private ADXRibbonButton adxExpAccountSettings;

        /// <summary>
        /// "Help"
        /// </summary>
        private ADXRibbonButton adxExpHelp;

        /// <summary>
        /// "join.me"
        /// </summary>
        private ADXRibbonTab adxApptTab;

        /// <summary>
        /// "join.me"
        /// </summary>
        private ADXRibbonGroup adxRibbonGroup2;

        /// <summary>
        /// "Convert to join.me›"
        /// </summary>
        private ADXRibbonButton adxAppAddjoinme;

        /// <summary>
        ///     "join.me"
        /// </summary>
        private ADXRibbonTab adxExplTabAppt;

        /// <summary>
        ///     "join.me"
        /// </summary>
        private ADXRibbonGroup adxRibbonGroup3;

        /// <summary>
        /// "Schedule meeting"
        /// </summary>
        private ADXRibbonSplitButton adxExApptSplit1;

        /// <summary>
        /// Dropdown of the calendar-tab split button adxExApptSplit1. It holds the calendar-side
        /// schedule, site, help, name and log-in/out items.
        /// </summary>
        private ADXRibbonMenu adxRibbonMenu3;

        /// <summary>
        /// "Schedule meeting"
        /// </summary>
        private ADXRibbonButton adxExAppSchedule2;

        /// <summary>
        /// Calendar-tab counterpart of adxExpAccountSettings, wired to OnAccountSettingsClick. Both
        /// handlers make the same call.
        /// </summary>
        private ADXRibbonButton adxExAppAccount2;

        /// <summary>
        /// "Help"
        /// </summary>
        private ADXRibbonButton adxExAppHelp2;

        /// <summary>
        ///     "ADXRibbonMenuSeparator"
        /// </summary>
        private ADXRibbonMenuSeparator adxExpRibbonMenuSeparator2;

        /// <summary>
        ///     "ADXRibbonMenuSeparator"
        /// </summary>
        private ADXRibbonMenuSeparator adxExpRibbonMenuSeparator3;

        /// <summary>
        /// Starts hidden (Visible is false in InitializeComponent). Other code reaches it through
        /// the RibbonItem.LoggedInName1 key.
        /// </summary>
        private ADXRibbonButton adxExpLoggedInName1;
        /// <summary>
        /// Wired to OnLogInOutClick; reachable as RibbonItem.LogInOut1.
        /// </summary>
        private ADXRibbonButton adxExpLogInOut1;
        private ADXRibbonMenuSeparator adxExAppRibbonMenuSeparator4;
        private ADXRibbonMenuSeparator adxExAppRibbonMenuSeparator5;

        /// <summary>
        /// Hidden at start like its explorer-tab twin; reachable as RibbonItem.LoggedInName2.
        /// </summary>
        private ADXRibbonButton adxExAppLoggedInName2;
        private ADXRibbonButton adxExAppLogInOut2;

        #region open inspector events

        /// <summary>
        /// Source of the ItemSend, Quit, InspectorActivate, InspectorDeactivate and InspectorClose
        /// events handled below.
        /// </summary>
        private ADXOutlookAppEvents adxOutlookEvents;

        #endregion

        private ADXRibbonMenuSeparator adxCalRibbonMenuSeparator1;
        /// <summary>
        /// Item in the calendar view context menu that schedules through OnScheduleSysaToMeeting.
        /// OnAddinBeginShutdown hides it.
        /// </summary>
        private ADXRibbonButton adxCalNewMtg1;
        private ADXRibbonMenuSeparator adxRibbonMenuSeparator3;
        /// <summary>
        /// Adds its separators and adxCalNewMtg1 to the calendar view and the calendar "more
        /// actions" context menus.
        /// </summary>
        private ADXRibbonContextMenu adxCalendarContext;
        /// <summary>
        /// Places adxNewSysaToItem in both the mail and the calendar new-item menus.
        /// </summary>
        private ADXRibbonContextMenu adxRibbonMailNewItemContextMenu;

        private ADXRibbonMenuSeparator adxRibbonMenuSeparator4;

        /// <summary>
        /// "Schedule a join.me Meeting"
        /// </summary>
        private ADXRibbonButton adxNewSysaToItem;
        /// <summary>
        /// Context menu shown on a calendar item; it holds adxRibbonButton1 between two separators.
        /// </summary>
        private ADXRibbonContextMenu adxRibbonStartMeetingContextMenu;
        private ADXRibbonMenuSeparator adxRibbonMenuSeparator1;
        /// <summary>
        /// Starts a meeting for the right-clicked calendar item. Its enabled state is decided in
        /// OnStartMeetingButtonPropertyChanging, and shutdown hides it.
        /// </summary>
        private ADXRibbonButton adxRibbonButton1;
        private ADXRibbonMenuSeparator adxRibbonMenuSeparator2;
        /// <summary>
        /// Large icons. The order is the reverse of imageList16 (0 is the logo, 1 is the start
        /// icon), so the same Image value shows different icons in the two lists.
        /// </summary>
        private ImageList imageList32;

        /// <summary>
        ///     "Start Meeting"
        /// </summary>
        private ADXRibbonButton adxStartSysaTo;

        /// <summary>
        /// Owns every component that InitializeComponent creates; GetContainer hands it to the
        /// framework.
        /// </summary>
        private IContainer components;

        public AddinModule()
        {
            // Used only to build the startup logger below.
            var config = new JmAppSettings();

            // Must run before the dictionary below is filled, because it creates the controls the
            // dictionary stores. Filling it first would store nulls.
            InitializeComponent();
            // A logger that exists before the container does, so constructor and startup errors
            // are still recorded. OnAddinInitialize replaces it with the container-resolved
            // instance.
            logger = new Logger(config, new EventAggregator());
            // Lets other components reach specific ribbon controls by RibbonItem key. Each key
            // maps to exactly one control.
            ribbonItems = new Dictionary<RibbonItem, IADXRibbonComponent>
            {
                {RibbonItem.AddSysaTo, adxAppAddjoinme},
                {RibbonItem.StartSysaTo, adxStartSysaTo},
                {RibbonItem.RibbonGroup2, adxRibbonGroup2},
                {RibbonItem.CalNewMtg1, adxCalNewMtg1},
                {RibbonItem.Schedulejoinme, adxExpSchedulejoinme},
                {RibbonItem.ApptSplit1, adxExApptSplit1},
                {RibbonItem.LogInOut1, adxExpLogInOut1},
                {RibbonItem.LogInOut2, adxExAppLogInOut2},
                {RibbonItem.LoggedInName1, adxExpLoggedInName1},
                {RibbonItem.LoggedInName2, adxExAppLoggedInName2}
            };
            // The roaming ApplicationData folder with a fixed subfolder name appended, for example
            // "<AppData>\join.me for Outlook".
            applicationPath = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData) + @"\join.me for Outlook";
            // Static, so it can be read without a module instance; each new module overwrites it.
            DataFolder = applicationPath;
            // The default: activated inspectors dispose their appointment wrapper unless
            // scheduling is in progress.
            releaseAppointmentItemAfterActivated = true;
            // Marks every Add-in Express error as handled and logs it, so errors are not reported
            // to the host by the framework.
            OnError += AddinModule_OnError;
        }

        /// <summary>
        /// Null when the host object is not Outlook's _Application, because the cast uses "as".
        /// </summary>
        public _Application OutlookApp => HostApplication as _Application;

        /// <summary>
        /// Returns the field itself, not a copy, so changes made by callers are seen here.
        /// </summary>
        public Dictionary<RibbonItem, IADXRibbonComponent> RibbonItems => ribbonItems;

        private static void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            // Clears cached culture data after a system clock or time zone change, so later date
            // and time formatting uses the new settings.
            System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
        }

        /// <summary>
        /// Called at the end of a successful OnAddinInitialize. SystemEvents is static, so the
        /// handler stays referenced until ShutdownSystemEventHandlers removes it.
        /// </summary>
        private static void InitializeSystemEventHandlers()
        {
            SystemEvents.TimeChanged += SystemEvents_TimeChanged;
        }

        /// <summary>
        /// Runs first in OnAddinBeginShutdown. Removing a handler that was never added (after a
        /// failed initialization) does nothing.
        /// </summary>
        private static void ShutdownSystemEventHandlers()
        {
            SystemEvents.TimeChanged -= SystemEvents_TimeChanged;
        }

        private void AddinModule_OnError(ADXErrorEventArgs e)
        {
            e.Handled = true;
            logger.Log(e.ADXError);
        }

        /// <summary>
        /// Raised by Add-in Express through the subscription in InitializeComponent. The services
        /// are resolved one after another, so an exception stops the rest and leaves their fields
        /// null.
        /// </summary>
        private void OnAddinInitialize(object sender, EventArgs e)
        {
            try
            {
                // Run must complete before Container is used; all the resolutions below depend on
                // it.
                var bootstrapper = new Bootstrapper(this);
                bootstrapper.Run();

                // Replaces the bootstrap logger. Any failure before this line is logged through
                // the constructor's logger.
                logger = bootstrapper.Container.Resolve<ILogger>();
                resourceManager = bootstrapper.Container.Resolve<IResourceManager>();
                outlook = bootstrapper.Container.Resolve<Sysato.Interfaces.IOutlook>();
                tracking = bootstrapper.Container.Resolve<IFeatureTracking>();
                siteManager = bootstrapper.Container.Resolve<ISiteManager>();
                checker = bootstrapper.Container.Resolve<IUiStatusChecker>();
                ribbon = bootstrapper.Container.Resolve<Sysato.Interfaces.IOutlookRibbon>();
                authService = bootstrapper.Container.Resolve<IAuthenticateService>();
                sysatoUpdater = bootstrapper.Container.Resolve<ISysaToUpdater>();
                appointmentFactory = bootstrapper.Container.Resolve<IOutlookAppointmentFactory>();
                syncAgent = bootstrapper.Container.Resolve<Sysato.Interfaces.IOutlookSyncAgent>();

                // Takes the profile's MAPI current user as the account name and address before any
                // login is attempted at startup.
                var recipient = OutlookApp.GetNamespace("MAPI").CurrentUser;
                authService.SysaToUser.UserName = recipient.Name;
                authService.SysaToUser.UserAddress = recipient.Address;

                // Needs resourceManager, resolved above. The captions it sets replace the designer
                // values from InitializeComponent.
                InitializeUi();
                // Subscribed only after everything else has succeeded, so a failed start never
                // attaches the static time-change handler.
                InitializeSystemEventHandlers();
                logger.Log($"================ Outlook starts at: {DateTime.Now} (local time) ================",
                    Category.Info, Priority.None);
            }
            catch (Exception ex)
            {
                logger.Log("Could not handle addin initialize", ex);
                // On a failed initialization the add-in's groups and buttons are hidden right
                // away, and the message names the error.
                OnAddinBeginShutdown(this, null);
                // The message is a fixed resource prefix followed by the exception text.
                MessageBox.Show(Resources.Resources.Outlook_Start_Error + ex.Message,
                    Resources.Resources.Dialog_Title);
            }
        }

        /// <summary>
        /// Raised after initialization. Auto-login runs before the update check.
        /// </summary>
        private void OnStartupComplete(object sender, EventArgs e)
        {
            // Null-conditional because these stay null when initialization failed.
            authService?.AutoLogin();
            sysatoUpdater?.CheckForUpdate();
        }

        /// <summary>
        /// Also called directly from the catch block of OnAddinInitialize, with null arguments. It
        /// uses only the designer controls and OutlookApp, not the resolved services.
        /// </summary>
        private void OnAddinBeginShutdown(object sender, EventArgs e)
        {
            try
            {
                ShutdownSystemEventHandlers();
                // Hides every group and context button the add-in adds, so nothing remains
                // clickable while the add-in shuts down.
                adxRibbonGroup1.Visible = false;
                adxRibbonGroup2.Visible = false;
                adxRibbonGroup3.Visible = false;
                adxCalNewMtg1.Visible = false;
                adxRibbonButton1.Visible = false;

                // Releases this module's reference to the host application object.
                if (OutlookApp != null)
                    ComObjects.Release(OutlookApp);
            }
            catch (Exception ex)
            {
                logger.Log("Could not handle addin shutdown", ex);
            }
        }

        /// <summary>
        /// Raised when Outlook quits. Tracking data is sent before the sync agent is disposed.
        /// </summary>
        private void OnQuit(object sender, EventArgs e)
        {
            // Both services may be null if initialization failed.
            tracking?.Send();
            syncAgent?.Dispose();
        }

        /// <summary>
        /// Keeps the ribbon object so OnInspectorActivate can invalidate it. It stays null until
        /// Office loads the ribbon, which is why that call is null-conditional.
        /// </summary>
        private void AddinModule_OnRibbonLoaded(object sender, IRibbonUI ribbon)
        {
            ribbonUi = ribbon;
        }

        /// <summary>
        /// Runs synchronously during the send: what it sets on e.Cancel before returning is what
        /// decides whether the item leaves.
        /// </summary>
        private void OnItemSend(object sender, ADXOlItemSendEventArgs e)
        {
            try
            {
                // Only a Canceled result stops the send. Any other state, a non-meeting item
                // (passed as null) or an exception lets the item go out. The send event is
                // synchronous, so the dispatcher runs in a nested frame until the handling ends.
                var handling = this.outlook.HandleMeetingEvent(e.Item as MeetingItem);
                // The dispatcher of the thread raising the send event; the frame below runs on it.
                var dispatcher = Dispatcher.CurrentDispatcher;
                var frame = new DispatcherFrame();
                // The continuation can run on any thread, so it posts the end of the frame back to
                // this dispatcher. ContinueWith without options also fires when the task faults or
                // is canceled, so the frame ends in every case.
                handling.ContinueWith(_ => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false)));
                // Pumps this thread's messages until the continuation clears Continue. Unlike a
                // blocking Wait, work the task posts back to this thread can still run here.
                Dispatcher.PushFrame(frame);
                // The task has already finished at this point. GetResult rethrows its original
                // exception rather than an AggregateException, and the catch below logs it.
                var itemState = handling.GetAwaiter().GetResult();
                if (itemState == SendMeetingState.Canceled)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                this.logger.Log("Could not handle item send event", ex);
            }
        }

        /// <summary>
        /// Handles six buttons: the new-item entry, both explorer and calendar split buttons, their
        /// small menu entries, and the calendar context item. For example, the mail-tab split
        /// button passes "UI_OUTLOOK_MAIN_SCHEDULE_MEETING".
        /// </summary>
        private void OnScheduleSysaToMeeting(object sender, IRibbonControl control, bool pressed)
        {
            var ribbonComponent = sender as IADXRibbonComponent;

            try
            {
                // Kept false only while ScheduleMeeting runs, so an inspector activated during
                // that call keeps its appointment wrapper instead of having it disposed in
                // OnInspectorActivate. The finally block restores true even if scheduling throws,
                // so later activations go back to disposing their wrapper.
                releaseAppointmentItemAfterActivated = false;
                // Passes the Id of the clicked control, so the callee can tell which button
                // started it. Id is null when the sender is not an IADXRibbonComponent.
                outlook.ScheduleMeeting(ribbonComponent?.Id);
            }
            finally
            {
                releaseAppointmentItemAfterActivated = true;
            }
        }

        /// <summary>
        /// Handles the calendar-item context button adxRibbonButton1.
        /// </summary>
        private void OnStartSysaToMeetingFromContextMenu(object sender, IRibbonControl control, bool pressed)
        {
            outlook.StartSysaToMeetingFromContextMenu();
        }

        /// <summary>
        /// Handles the appointment toggle button. Its pressed value is not passed on; the callee
        /// decides the state.
        /// </summary>
        private void OnConvertToSysato(object sender, IRibbonControl control, bool pressed)
        {
            outlook.ConvertToSysatoMeeting();
        }

        private void OnSysaToSiteClick(object sender, IRibbonControl control, bool pressed)
        {
            // Both the site and account-settings buttons open the same site, choosing the page by
            // login state.
            siteManager.ShowSite(authService.IsLoggedIn);
        }

        /// <summary>
        /// Same call as OnSysaToSiteClick, wired to the calendar-tab menu's site button.
        /// </summary>
        private void OnAccountSettingsClick(object sender, IRibbonControl control, bool pressed)
        {
            siteManager.ShowSite(authService.IsLoggedIn);
        }

        /// <summary>
        ///     Login click handler from ribbon
        /// </summary>
        private void OnLogInOutClick(object sender, IRibbonControl control, bool pressed)
        {
            // Both log-in/out buttons call this. InitializeUi gives them their first caption,
            // Log_In.
            outlook.LogInOut();
        }

        /// <summary>
        /// Handles the large start button in the appointment inspector tab.
        /// </summary>
        private void OnStartSysaToClick(object sender, IRibbonControl control, bool pressed)
        {
            outlook.StartSysaToMeetingFromAppointment();
        }

        /// <summary>
        /// Shared by the help entries in both the explorer and the calendar menus.
        /// </summary>
        private void OnHelpClick(object sender, IRibbonControl control, bool pressed)
        {
            siteManager.ShowSiteHelp();
        }

        /// <summary>
        /// Matches the Write event's ref-cancel signature. It is attached only through the
        /// InspectedAppointmentItem setter.
        /// </summary>
        private void OnAppointmentWrite(ref bool cancel)
        {
            // Setting cancel stops the appointment from being written when the meeting fails
            // validation.
            if (!outlook.ValidateMeeting())
                cancel = true;
        }

        /// <summary>
        /// Public to read; only the inspector handlers below change it.
        /// </summary>
        public AppointmentItem InspectedAppointmentItem
        {
            get => inspectedAppointmentItem;
            // Unsubscribes the old item before storing the new one. Assigning the same item twice
            // therefore leaves it with exactly one Write handler, and assigning null detaches it.
            private set
            {
                // The inspected appointment is validated each time it is written.
                if (inspectedAppointmentItem != null)
                    inspectedAppointmentItem.Write -= OnAppointmentWrite;
                inspectedAppointmentItem = value;
                if (value != null)
                    value.Write += OnAppointmentWrite;
            }
        }

        /// <summary>
        ///     Opened inspector event handler
        ///     If the inspected item is an Appointment Item then show buttons and make some updates.
        /// </summary>
        private void OnInspectorActivate(object sender, object inspector, string folderName)
        {
            // Declared outside the try so the finally block can dispose it on every path.
            IOutlookAppointment appointment = null;

            try
            {
                // Forces Office to call back for every control's state, so buttons follow the
                // newly active inspector even when the later checks return early.
                ribbonUi?.Invalidate();

                // Outlook passes the inspector as object; any other type turns into null here and
                // returns below.
                var insp = inspector as Inspector;

                if (insp?.CurrentItem == null)
                    return;

                // Set even when the current item is not an appointment, so this property becomes
                // null for non-appointment inspectors. The deactivate and close handlers rely on
                // null to skip their work.
                InspectedAppointmentItem = insp.CurrentItem as AppointmentItem;

                // The same cast again, kept as a local for the factory call and the COM release.
                var appointmentItem = insp.CurrentItem as AppointmentItem;
                if (appointmentItem == null)
                {
                    return;
                }

                // Wraps the Outlook item. A null result skips the ribbon update and syncing, but
                // the property above is already set.
                appointment = appointmentFactory.Create(appointmentItem);

                if (appointment is null)
                {
                    return;
                }

                // Built with a null second argument and passed with true to refresh the
                // appointment ribbon for the item just activated.
                var appointmentStateInfo = new AppointmentStateInfo(appointment, null);
                // Done before the sync starts, so the ribbon reflects the item before any
                // background state updates arrive.
                ribbon.UpdateAppointmentRibbon(appointmentStateInfo, true);
                // Started for each appointment inspector that activates. Every deactivate or close
                // stops it, whether or not an appointment was inspected.
                syncAgent.StartButtonStateSync();
                // Reached only when the ribbon update and sync start succeed. An exception before
                // this line leaves this runtime callable wrapper to the finalizer.
                ComObjects.Release(appointmentItem);
            }
            catch (Exception ex)
            {
                logger.Log("OnInspectorActivate error", ex);
            }
            finally
            {
                // The wrapper is disposed on every exit path, including the early returns and a
                // logged exception, unless a schedule call is running (see
                // OnScheduleSysaToMeeting).
                if (releaseAppointmentItemAfterActivated)
                    appointment?.Dispose();
            }
        }

        private void OnInspectorDeactivate(object sender, object inspector, string folderName)
        {
            // Null-conditional because the sync agent is null when initialization failed.
            syncAgent?.StopButtonStateSync();

            // Nothing more to clear when the last activated inspector did not hold an appointment.
            if (InspectedAppointmentItem == null) return;

            // Setting null through the property also detaches the Write handler.
            InspectedAppointmentItem = null;
        }

        private void OnInspectorClose(object sender, object inspector, string folderName)
        {
            syncAgent?.StopButtonStateSync();

            // Cleared before the item checks, so a non-appointment inspector still leaves no
            // tracked item behind.
            InspectedAppointmentItem = null;

            var insp = inspector as Inspector;

            // Only the closing inspector's own item decides the edited-appointments cleanup, so
            // closing a mail or other inspector leaves that set untouched. The tracked item can't:
            // the deactivate before a close has already cleared it.
            if (insp?.CurrentItem == null || !(insp.CurrentItem is AppointmentItem))
                return;

            // Fetched again rather than reused, so this reference belongs only to the close path
            // and can be fully released below.
            var appointmentItem = insp.CurrentItem as AppointmentItem;

            try
            {
                // Keyed by EntryID. An item that was never saved may have an empty EntryID, and a
                // failed removal is only logged, so the COM release below still happens.
                AppointmentStateManager.EditedAppointments.Remove(appointmentItem.EntryID);
            }
            catch (Exception e)
            {
                logger.Log(
                    "Could not remove appointment with entry id \"" + appointmentItem.EntryID
                    + "\" from edited appointments", e);
            }

            // Drops every reference this wrapper holds, not just one. Any other code still holding
            // the same wrapper can no longer use it after this line.
            ComObjects.FinalRelease(appointmentItem);
        }

        /// <summary>
        ///     Updates ribbon button enabled state
        /// </summary>
        private void OnStartMeetingButtonPropertyChanging(object sender,
            ADXRibbonPropertyChangingEventArgs e)
        {
            // PropertyChanging can be raised before OnAddinInitialize has resolved the factory, or
            // after it failed. The default state is left as it is then.
            if (appointmentFactory is null)
            {
                return;
            }

            // Built from the current calendar selection and disposed in the finally block on every
            // path.
            var appointment = appointmentFactory.CreateByCalendar(OutlookApp);

            // The try starts after the factory call, so an exception from CreateByCalendar itself
            // is not caught here.
            try
            {
                if (appointment is null)
                {
                    return;
                }

                //  updates the enabled state of all start meeting buttons in outlook
                this.checker.CheckButtonState(appointment.Appointment);
                // Read after CheckButtonState, which sets the status for all start-meeting
                // buttons.
                var isEnabled = checker.StartMeetingButtonStatus.IsEnabled;   
                // update the concerned button enabled state of this event only
                if (e.PropertyType == ADXRibbonControlPropertyType.Enabled)
                {
                    // Other property requests pass through unchanged; only Enabled takes the
                    // computed value.
                    e.Value = isEnabled;
                }
            }
            finally
            {
                appointment?.Dispose();
            }
        }


        /// <summary>
        ///     Initialize UI texts in Add-in click Tools menu.
        /// </summary>
        private void InitializeUi()
        {
            // Overrides the AddinName and Description that InitializeComponent set from the static
            // resources.
            AddinName = resourceManager["Windows_Login_Title"];
            Description = resourceManager["Outlook_Description"];
            adxNewSysaToItem.Caption = resourceManager["SysaTo_Meeting"];
            adxNewSysaToItem.ScreenTip = resourceManager["Schedule_a_JmMeeting"];
            adxExplTab.Caption = resourceManager["SysaTo_Caption"];
            adxRibbonGroup1.Caption = resourceManager["SysaTo_Caption"];
            adxExpJoinmesplit.Caption = resourceManager["Schedule_Meeting"];
            adxSchedulejoin.Caption = resourceManager["Schedule_SysaTo_Meeting"];
            adxExpSchedulejoinme.Caption = resourceManager["Schedule_Meeting"];
            adxExpSchedulejoinme.ScreenTip = resourceManager["Schedule_a_JmMeeting"];
            adxExpHelp.Caption = resourceManager["Help"];
            // Both log-in/out buttons start with the Log_In caption.
            adxExpLogInOut1.Caption = resourceManager["Log_In"];
            adxApptTab.Caption = resourceManager["SysaTo_Caption"];
            adxRibbonGroup2.Caption = resourceManager["SysaTo_Caption"];
            adxStartSysaTo.Caption = resourceManager["Start_Meeting"];
            adxAppAddjoinme.ScreenTip = resourceManager["Make_SysaTo_Meeting_InviteMail"];
            adxRibbonGroup3.Caption = resourceManager["SysaTo_Caption"];
            adxExApptSplit1.Caption = resourceManager["Schedule_Meeting"];
            // Assigned at runtime, so this Id is what OnScheduleSysaToMeeting receives from the
            // calendar split button.
            adxExApptSplit1.Id = Resources.Automation.AutomationId.ScheduleMeetingSplitButton;
            adxRibbonMenu3.Caption = resourceManager["Menu"];
            adxExAppSchedule2.Caption = resourceManager["Schedule_Meeting"];
            adxExAppAccount2.Caption = resourceManager["SysaTo_WebSite"];
            adxExAppLoggedInName2.Caption = resourceManager["Logged_In_Name"];
            adxCalNewMtg1.Caption = resourceManager["New_SysaTo_Meeting"];
            adxCalNewMtg1.ScreenTip = resourceManager["Schedule_a_JmMeeting"];
            adxRibbonButton1.Caption = resourceManager["Start_Meeting"];
            adxRibbonButton1.ScreenTip = resourceManager["Start_Meeting"];
            adxExpAccountSettings.Caption = resourceManager["SysaTo_WebSite"];
            adxExplTabAppt.Caption = resourceManager["SysaTo_Caption"];
            adxExAppHelp2.Caption = resourceManager["Help"];
            adxExAppLogInOut2.Caption = resourceManager["Log_In"];
            adxStartSysaTo.ScreenTip = resourceManager["Start_Meeting"];
            // The supertip for the enabled state of the start button.
            adxStartSysaTo.SuperTip = resourceManager["AppointmentRibbon_StartMeetingButton_EnabledStartTip"];
        }

        #region Add-in Express automatic code

        //Required by Add-in Express - do not modify
        //the methods within this region

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(
                    typeof(AddinModule));
            this.adxNewSysaToItem = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList16 = new System.Windows.Forms.ImageList(this.components);
            this.imageList32 = new System.Windows.Forms.ImageList(this.components);
            this.adxExplTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxExpJoinmesplit = new AddinExpress.MSO.ADXRibbonSplitButton(this.components);
            this.adxSchedulejoin = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.adxExpSchedulejoinme = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExpRibbonMenuSeparator2 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxExpAccountSettings = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExpHelp = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExpRibbonMenuSeparator3 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxExpLoggedInName1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExpLogInOut1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxApptTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup2 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxStartSysaTo = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxAppAddjoinme = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplTabAppt = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup3 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxExApptSplit1 = new AddinExpress.MSO.ADXRibbonSplitButton(this.components);
            this.adxRibbonMenu3 = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.adxExAppSchedule2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExAppRibbonMenuSeparator4 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxExAppAccount2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExAppHelp2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExAppRibbonMenuSeparator5 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxExAppLoggedInName2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExAppLogInOut2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.adxCalRibbonMenuSeparator1 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxCalNewMtg1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonMenuSeparator3 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxCalendarContext = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.adxRibbonMailNewItemContextMenu = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.adxRibbonMenuSeparator4 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxRibbonStartMeetingContextMenu = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.adxRibbonMenuSeparator1 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.adxRibbonButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonMenuSeparator2 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            // 
            // adxNewSysaToItem
            // 
            this.adxNewSysaToItem.Id = "UI_OUTLOOK_NEWITEM";
            this.adxNewSysaToItem.Image = 1;
            this.adxNewSysaToItem.ImageList = this.imageList16;
            this.adxNewSysaToItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxNewSysaToItem.InsertAfterId = "NewTaskRequest2";
            this.adxNewSysaToItem.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxNewSysaToItem.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnScheduleSysaToMeeting);
            // 
            // imageList16
            // 
            this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
            this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16.Images.SetKeyName(0, "jm_op_start_16.png");
            this.imageList16.Images.SetKeyName(1, "jm_op_logo_16.png");
            // 
            // imageList32
            // 
            this.imageList32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32.ImageStream")));
            this.imageList32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList32.Images.SetKeyName(0, "jm_op_logo_32.png");
            this.imageList32.Images.SetKeyName(1, "jm_op_start_32.png");
            // 
            // adxExplTab
            // 
            this.adxExplTab.Controls.Add(this.adxRibbonGroup1);
            this.adxExplTab.Id = "adxRibbonTab_4d8229137f9843e0b9638457334382ac";
            this.adxExplTab.IdMso = "TabMail";
            this.adxExplTab.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxRibbonGroup1
            // 
            this.adxRibbonGroup1.Controls.Add(this.adxExpJoinmesplit);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_eed83cd40db643c2a6fbb6c6b2bf0d8d";
            this.adxRibbonGroup1.Image = 1;
            this.adxRibbonGroup1.ImageList = this.imageList32;
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.InsertBeforeId = "GroupMailDelete";
            this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExpJoinmesplit
            // 
            this.adxExpJoinmesplit.Controls.Add(this.adxSchedulejoin);
            this.adxExpJoinmesplit.Id = "UI_OUTLOOK_MAIN_SCHEDULE_MEETING";
            this.adxExpJoinmesplit.Image = 0;
            this.adxExpJoinmesplit.ImageList = this.imageList32;
            this.adxExpJoinmesplit.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExpJoinmesplit.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExpJoinmesplit.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge;
            this.adxExpJoinmesplit.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnScheduleSysaToMeeting);
            // 
            // adxSchedulejoin
            // 
            this.adxSchedulejoin.Controls.Add(this.adxExpSchedulejoinme);
            this.adxSchedulejoin.Controls.Add(this.adxExpRibbonMenuSeparator2);
            this.adxSchedulejoin.Controls.Add(this.adxExpAccountSettings);
            this.adxSchedulejoin.Controls.Add(this.adxExpHelp);
            this.adxSchedulejoin.Controls.Add(this.adxExpRibbonMenuSeparator3);
            this.adxSchedulejoin.Controls.Add(this.adxExpLoggedInName1);
            this.adxSchedulejoin.Controls.Add(this.adxExpLogInOut1);
            this.adxSchedulejoin.Id = "adxRibbonMenu_95d1687e35994850a86e5803851e396e";
            this.adxSchedulejoin.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxSchedulejoin.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExpSchedulejoinme
            // 
            this.adxExpSchedulejoinme.Id = "UI_OUTLOOK_MAIN_SCHEDULE_MEETING_SMALL";
            this.adxExpSchedulejoinme.Image = 1;
            this.adxExpSchedulejoinme.ImageList = this.imageList16;
            this.adxExpSchedulejoinme.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExpSchedulejoinme.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExpSchedulejoinme.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnScheduleSysaToMeeting);
            // 
            // adxExpRibbonMenuSeparator2
            // 
            this.adxExpRibbonMenuSeparator2.Id = "adxRibbonMenuSeparator_0ac6b44ae1ec42f0b0bbbee5c6651dbd";
            this.adxExpRibbonMenuSeparator2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExpAccountSettings
            // 
            this.adxExpAccountSettings.Id = "adxRibbonButton_e7be5092286841708cd0dc34f27c2dfd";
            this.adxExpAccountSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExpAccountSettings.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExpAccountSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnSysaToSiteClick);
            // 
            // adxExpHelp
            // 
            this.adxExpHelp.Id = "adxRibbonButton_39717dae112e4c0aa952d4939f5f66ac";
            this.adxExpHelp.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExpHelp.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExpHelp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnHelpClick);
            // 
            // adxExpRibbonMenuSeparator3
            // 
            this.adxExpRibbonMenuSeparator3.Id = "adxRibbonMenuSeparator_67e0a79dda4b48fe80349ef0f2ca8dc7";
            this.adxExpRibbonMenuSeparator3.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExpLoggedInName1
            // 
            this.adxExpLoggedInName1.Id = "adxRibbonButton_0171edc35e2545a39366ca291a85be0c";
            this.adxExpLoggedInName1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExpLoggedInName1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExpLoggedInName1.Visible = false;
            // 
            // adxExpLogInOut1
            // 
            this.adxExpLogInOut1.Id = "adxRibbonButton_66382edb556b44789de48b8a37d69ec6";
            this.adxExpLogInOut1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExpLogInOut1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExpLogInOut1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnLogInOutClick);
            // 
            // adxApptTab
            // 
            this.adxApptTab.Controls.Add(this.adxRibbonGroup2);
            this.adxApptTab.Id = "adxRibbonTab_1f5ffd1ccd3149e4a72907b3df3f10b5";
            this.adxApptTab.IdMso = "TabAppointment";
            this.adxApptTab.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookInspector;
            // 
            // adxRibbonGroup2
            // 
            this.adxRibbonGroup2.Controls.Add(this.adxStartSysaTo);
            this.adxRibbonGroup2.Controls.Add(this.adxAppAddjoinme);
            this.adxRibbonGroup2.Id = "adxRibbonGroup_21ebd1f867a14648acf6254360a45d19";
            this.adxRibbonGroup2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup2.InsertBeforeIdMso = "GroupShow";
            this.adxRibbonGroup2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookInspector;
            // 
            // adxStartSysaTo
            // 
            this.adxStartSysaTo.Id = "adxRibbonButton_6806619969ab4d49901cf4dded2b02aa";
            this.adxStartSysaTo.Image = 1;
            this.adxStartSysaTo.ImageList = this.imageList32;
            this.adxStartSysaTo.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxStartSysaTo.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookInspector;
            this.adxStartSysaTo.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge;
            this.adxStartSysaTo.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnStartSysaToClick);
            // 
            // adxAppAddjoinme
            // 
            this.adxAppAddjoinme.Id = "adxRibbonButton_fc233367ba214a39bb7297556628a79b";
            this.adxAppAddjoinme.Image = 0;
            this.adxAppAddjoinme.ImageList = this.imageList32;
            this.adxAppAddjoinme.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxAppAddjoinme.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookInspector;
            this.adxAppAddjoinme.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge;
            this.adxAppAddjoinme.ToggleButton = true;
            this.adxAppAddjoinme.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnConvertToSysato);
            // 
            // adxExplTabAppt
            // 
            this.adxExplTabAppt.Controls.Add(this.adxRibbonGroup3);
            this.adxExplTabAppt.Id = "adxRibbonTab_b821e90970d842dcbeaef7500bab53c5";
            this.adxExplTabAppt.IdMso = "TabCalendar";
            this.adxExplTabAppt.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxRibbonGroup3
            // 
            this.adxRibbonGroup3.Controls.Add(this.adxExApptSplit1);
            this.adxRibbonGroup3.Id = "adxRibbonGroup_f6d9f3c3f29c47b98cc54f53ac273193";
            this.adxRibbonGroup3.Image = 1;
            this.adxRibbonGroup3.ImageList = this.imageList32;
            this.adxRibbonGroup3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup3.InsertBeforeId = "GroupGoto";
            this.adxRibbonGroup3.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExApptSplit1
            // 
            this.adxExApptSplit1.Controls.Add(this.adxRibbonMenu3);
            this.adxExApptSplit1.Id = "UI_OUTLOOK_CALENDAR_SCHEDULE_MEETING";
            this.adxExApptSplit1.Image = 0;
            this.adxExApptSplit1.ImageList = this.imageList32;
            this.adxExApptSplit1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExApptSplit1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExApptSplit1.Size = AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge;
            this.adxExApptSplit1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnScheduleSysaToMeeting);
            // 
            // adxRibbonMenu3
            // 
            this.adxRibbonMenu3.Controls.Add(this.adxExAppSchedule2);
            this.adxRibbonMenu3.Controls.Add(this.adxExAppRibbonMenuSeparator4);
            this.adxRibbonMenu3.Controls.Add(this.adxExAppAccount2);
            this.adxRibbonMenu3.Controls.Add(this.adxExAppHelp2);
            this.adxRibbonMenu3.Controls.Add(this.adxExAppRibbonMenuSeparator5);
            this.adxRibbonMenu3.Controls.Add(this.adxExAppLoggedInName2);
            this.adxRibbonMenu3.Controls.Add(this.adxExAppLogInOut2);
            this.adxRibbonMenu3.Id = "adxRibbonMenu_6fd32c4db4ec4f8ab12c7dbb7335479e";
            this.adxRibbonMenu3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonMenu3.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExAppSchedule2
            // 
            this.adxExAppSchedule2.Id = "UI_OUTLOOK_CALENDAR_SCHEDULE_MEETING_SMALL";
            this.adxExAppSchedule2.Image = 1;
            this.adxExAppSchedule2.ImageList = this.imageList16;
            this.adxExAppSchedule2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExAppSchedule2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExAppSchedule2.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnScheduleSysaToMeeting);
            // 
            // adxExAppRibbonMenuSeparator4
            // 
            this.adxExAppRibbonMenuSeparator4.Id = "adxRibbonMenuSeparator_cad3acaddd3544f4aca8926520fee57c";
            this.adxExAppRibbonMenuSeparator4.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExAppAccount2
            // 
            this.adxExAppAccount2.Id = "adxRibbonButton_3205823b63b444acac903bbcdf34280b";
            this.adxExAppAccount2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExAppAccount2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExAppAccount2.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnAccountSettingsClick);
            // 
            // adxExAppHelp2
            // 
            this.adxExAppHelp2.Id = "adxRibbonButton_57786b95ac554c74ac2877a876d21cc2";
            this.adxExAppHelp2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExAppHelp2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExAppHelp2.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnHelpClick);
            // 
            // adxExAppRibbonMenuSeparator5
            // 
            this.adxExAppRibbonMenuSeparator5.Id = "adxRibbonMenuSeparator_165147d9de3b476997bf20721c3859ac";
            this.adxExAppRibbonMenuSeparator5.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxExAppLoggedInName2
            // 
            this.adxExAppLoggedInName2.Id = "adxRibbonButton_73648d5ab5a746b8ad7e0dda9b58aec1";
            this.adxExAppLoggedInName2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExAppLoggedInName2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExAppLoggedInName2.Visible = false;
            // 
            // adxExAppLogInOut2
            // 
            this.adxExAppLogInOut2.Id = "adxRibbonButton_7107def4e9a0498e9f071db12d050002";
            this.adxExAppLogInOut2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExAppLogInOut2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxExAppLogInOut2.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnLogInOutClick);
            // 
            // adxOutlookEvents
            // 
            this.adxOutlookEvents.ItemSend += new AddinExpress.MSO.ADXOlItemSend_EventHandler(this.OnItemSend);
            this.adxOutlookEvents.Quit += new System.EventHandler(this.OnQuit);
            this.adxOutlookEvents.InspectorActivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.OnInspectorActivate);
            this.adxOutlookEvents.InspectorDeactivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.OnInspectorDeactivate);
            this.adxOutlookEvents.InspectorClose += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.OnInspectorClose);
            // 
            // adxCalRibbonMenuSeparator1
            // 
            this.adxCalRibbonMenuSeparator1.Caption = "adxRibbonMenuSeparator1";
            this.adxCalRibbonMenuSeparator1.Id = "adxRibbonMenuSeparator_c51ad988dc0344ad9558c1cdb3de7f41";
            this.adxCalRibbonMenuSeparator1.InsertBeforeId = "Today";
            this.adxCalRibbonMenuSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxCalNewMtg1
            // 
            this.adxCalNewMtg1.Id = "UI_OUTLOOK_CALENDAR_CONTEXT_MENU_NEW_SYSATO_MEETING";
            this.adxCalNewMtg1.Image = 1;
            this.adxCalNewMtg1.ImageList = this.imageList16;
            this.adxCalNewMtg1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxCalNewMtg1.InsertBeforeId = "Today";
            this.adxCalNewMtg1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxCalNewMtg1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnScheduleSysaToMeeting);
            // 
            // adxRibbonMenuSeparator3
            // 
            this.adxRibbonMenuSeparator3.Caption = "adxRibbonMenuSeparator3";
            this.adxRibbonMenuSeparator3.Id = "adxRibbonMenuSeparator_9a40b0d67bbb4c0ba3efe354dff9d768";
            this.adxRibbonMenuSeparator3.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxCalendarContext
            // 
            this.adxCalendarContext.ContextMenuNames.AddRange(new string[] {
            "Outlook.Explorer.ContextMenuCalendarView",
            "Outlook.Explorer.ContextMenuCalendarMoreActions"});
            this.adxCalendarContext.Controls.Add(this.adxRibbonMenuSeparator3);
            this.adxCalendarContext.Controls.Add(this.adxCalNewMtg1);
            this.adxCalendarContext.Controls.Add(this.adxCalRibbonMenuSeparator1);
            this.adxCalendarContext.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxRibbonMailNewItemContextMenu
            // 
            this.adxRibbonMailNewItemContextMenu.ContextMenuNames.AddRange(new string[] {
            "Outlook.Explorer.MenuMailNewItem",
            "Outlook.Explorer.MenuCalendarNewItem"});
            this.adxRibbonMailNewItemContextMenu.Controls.Add(this.adxRibbonMenuSeparator4);
            this.adxRibbonMailNewItemContextMenu.Controls.Add(this.adxNewSysaToItem);
            this.adxRibbonMailNewItemContextMenu.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxRibbonMenuSeparator4
            // 
            this.adxRibbonMenuSeparator4.Caption = "adxRibbonMenuSeparator3";
            this.adxRibbonMenuSeparator4.Id = "adxRibbonMenuSeparator_9a40b0d67bbb4c0ba3efe354dff9d766";
            this.adxRibbonMenuSeparator4.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxRibbonStartMeetingContextMenu
            // 
            this.adxRibbonStartMeetingContextMenu.ContextMenuNames.AddRange(new string[] {
            "Outlook.Explorer.ContextMenuCalendarItem"});
            this.adxRibbonStartMeetingContextMenu.Controls.Add(this.adxRibbonMenuSeparator1);
            this.adxRibbonStartMeetingContextMenu.Controls.Add(this.adxRibbonButton1);
            this.adxRibbonStartMeetingContextMenu.Controls.Add(this.adxRibbonMenuSeparator2);
            this.adxRibbonStartMeetingContextMenu.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxRibbonMenuSeparator1
            // 
            this.adxRibbonMenuSeparator1.Caption = "adxRibbonMenuSeparator3";
            this.adxRibbonMenuSeparator1.Id = "adxRibbonMenuSeparator_9a40b0d67bbb4c0ba3efe354dff9d767";
            this.adxRibbonMenuSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // adxRibbonButton1
            // 
            this.adxRibbonButton1.Id = "adxRibbonButton_61fb372566934dfabf13dcee215b0600";
            this.adxRibbonButton1.Image = 0;
            this.adxRibbonButton1.ImageList = this.imageList16;
            this.adxRibbonButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton1.InsertBeforeId = "Today";
            this.adxRibbonButton1.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            this.adxRibbonButton1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnStartSysaToMeetingFromContextMenu);
            this.adxRibbonButton1.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.OnStartMeetingButtonPropertyChanging);
            // 
            // adxRibbonMenuSeparator2
            // 
            this.adxRibbonMenuSeparator2.Caption = "adxRibbonMenuSeparator1";
            this.adxRibbonMenuSeparator2.Id = "adxRibbonMenuSeparator_c51ad988dc0344ad9558c1cdb3de7f42";
            this.adxRibbonMenuSeparator2.InsertBeforeId = "Today";
            this.adxRibbonMenuSeparator2.Ribbons = AddinExpress.MSO.ADXRibbons.ribbonOutlookExplorer;
            // 
            // AddinModule
            // 
            this.AddinName = Sysato.Resources.Resources.Windows_Login_Title;
            this.Description = Sysato.Resources.Resources.Outlook_Description;
            this.Images = this.imageList32;
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnAddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnStartupComplete);
            this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnAddinBeginShutdown);
            this.OnRibbonLoaded += new AddinExpress.MSO.ADXRibbonLoaded_EventHandler(this.AddinModule_OnRibbonLoaded);
        }

        /// <summary>
        /// The framework calls this to get the component container. Normally it returns the one
        /// InitializeComponent made.
        /// </summary>
        public override IContainer GetContainer()
        {
            try
            {
                // Creates the component container on first request if InitializeComponent has not
                // set it.
                return this.components ?? (this.components = new System.ComponentModel.Container());
            }
            catch (Exception e)
            {
                logger.Log("Could not retrieve the container or initialize a new one", e);
                // Also writes the error to the trace output with a UTC timestamp, separate from
                // the logger.
                System.Diagnostics.Trace.WriteLine($"{DateTime.UtcNow} >> CRITICAL ERROR: {e.Message}");
                // Rethrown after logging, so the framework still sees the failure.
                throw;
            }
        }


        /// <summary>
        /// Called by COM registration (regasm) to register the add-in with the host. The unregister
        /// function below removes it.
        /// </summary>
        [ComRegisterFunction]
        public static void AddinRegister(Type t)
        {
            // Delegates registration of this type to Add-in Express.
            ADXAddinModule.ADXRegister(t);
        }

        /// <summary>
        /// Counterpart of AddinRegister, called when the assembly is unregistered.
        /// </summary>
        [ComUnregisterFunction]
        public static void AddinUnregister(Type t)
        {
            ADXAddinModule.ADXUnregister(t);
        }
        #endregion
    }

}
