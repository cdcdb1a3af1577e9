/*
 * Sets the captions, tips, and enabled and visible states of Add-in Express ribbon controls,
 * looked up by RibbonItem in the AddinModule. UpdateAppointmentRibbon first has the
 * IUiStatusChecker evaluate the appointment's state and then reads the checker's results, so
 * CheckButtonState must run before any of its properties are read. Captions and tips come from the
 * resource manager by key, so they follow its current locale.
 */
using AddinExpress.MSO;
using Sysato.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;

namespace Sysato.Outlook
{
    /// <summary>
    /// Switches the add-in's ribbon controls (AddinModule.RibbonItems): the appointment ribbon's
    /// Convert and Start buttons from the appointment state, and the log-in titles.
    /// </summary>
    public class OutlookRibbon : IOutlookRibbon
    {
        private readonly AddinModule addinModule;
        private readonly IResourceManager resourceManager;
        private readonly IUiStatusChecker checker;

        public OutlookRibbon(AddinModule addinModule, IResourceManager resourceManager, IUiStatusChecker checker)
        {
            this.addinModule = addinModule;
            this.resourceManager = resourceManager;
            this.checker = checker;
        }

        /// <summary>
        /// Finds controls by RibbonItem key in the add-in module's table; the methods below cast
        /// them to the control type they expect.
        /// </summary>
        public IADXRibbonComponent this[RibbonItem key]
        {
            get { return addinModule.RibbonItems[key]; }
        }

        /// <summary>
        /// Add-in Express shows property changes at once, so there is no cache here for
        /// invalidateCache to drop.
        /// </summary>
        public void UpdateAppointmentRibbon(IAppointmentStateInfo appointmentStateInfo, bool invalidateCache)
        {
            // Must come before the reads below, which use the checker's state as this call leaves
            // it.
            checker.CheckButtonState(appointmentStateInfo);
            SetVisible(checker.IsSysatoVisible, RibbonItem.RibbonGroup2);

            var addButton = (ADXRibbonButton)this[RibbonItem.AddSysaTo];
            // The pressed state picks the resource keys: a pressed button reads
            // AppointmentRibbon_AddButton_SettingsCaption, and an unpressed one reads
            // AppointmentRibbon_AddButton_AddCaption.
            var addState = checker.AddButtonStatus.IsPressed ? "Settings" : "Add";
            addButton.Enabled = checker.AddButtonStatus.IsEnabled;
            addButton.Pressed = checker.AddButtonStatus.IsPressed;
            addButton.Caption = resourceManager["AppointmentRibbon_AddButton_" + addState + "Caption"];
            addButton.ScreenTip = resourceManager["AppointmentRibbon_AddButton_" + addState + "ScreenTip"];
            addButton.SuperTip = resourceManager["AppointmentRibbon_AddButton_" + addState + "SuperTip"];

            var startButton = (ADXRibbonButton)this[RibbonItem.StartSysaTo];
            startButton.Enabled = checker.StartMeetingButtonStatus.IsEnabled;
            // The tip is chosen from the Enabled value just set, so it matches the button's state.
            startButton.SuperTip = resourceManager[startButton.Enabled
                ? "AppointmentRibbon_StartMeetingButton_EnabledStartTip"
                : "AppointmentRibbon_StartMeetingButton_DisabledStartTip"];
        }

        public void AuthenticatedTitles(string userEmail)
        {
            SetTitles(resourceManager["Log_Out"], userEmail);
        }

        public void UnauthenticatedTitles()
        {
            // When logged out, the name slot shows the Logged_In_Name resource text instead of an
            // email.
            SetTitles(resourceManager["Log_In"], resourceManager["Logged_In_Name"]);
        }

        public void SetEnabled(bool value, params RibbonItem[] items)
        {
            foreach (var item in items)
            {
                // Each item is tried as a button and as a split button; an item of any other
                // control type is left unchanged.
                var button = this[item] as ADXRibbonButton;
                if (button != null)
                {
                    button.Enabled = value;
                }

                var splitButton = this[item] as ADXRibbonSplitButton;
                if (splitButton != null)
                {
                    splitButton.Enabled = value;
                }
            }
        }

        public void SetVisible(bool value, params RibbonItem[] items)
        {
            foreach (var item in items)
            {
                var button = this[item] as ADXRibbonButton;
                if (button != null)
                {
                    button.Visible = value;
                }

                // Groups can be hidden as well, so SetVisible also tries ADXRibbonGroup, which
                // SetEnabled does not.
                var group = this[item] as ADXRibbonGroup;
                if (group != null)
                {
                    group.Visible = value;
                }

                var splitButton = this[item] as ADXRibbonSplitButton;
                if (splitButton != null)
                {
                    splitButton.Visible = value;
                }
            }
        }

        /// <summary>
        /// Each caption is written to a pair of controls, LogInOut1 and 2 and LoggedInName1 and 2,
        /// so both copies show the same text.
        /// </summary>
        private void SetTitles(string logInOutCaption, string loggedInName)
        {
            ((ADXRibbonButton)this[RibbonItem.LogInOut1]).Caption = logInOutCaption;
            ((ADXRibbonButton)this[RibbonItem.LogInOut2]).Caption = logInOutCaption;
            ((ADXRibbonButton)this[RibbonItem.LoggedInName1]).Caption = loggedInName;
            ((ADXRibbonButton)this[RibbonItem.LoggedInName2]).Caption = loggedInName;
        }
    }
}
