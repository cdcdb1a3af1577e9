namespace Sysato.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sysato.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AppointmentRibbon_AddButton_AddCaption {
            get {
                return ResourceManager.GetString("AppointmentRibbon_AddButton_AddCaption", resourceCulture);
            }
        }
        
        internal static string AppointmentRibbon_AddButton_AddScreenTip {
            get {
                return ResourceManager.GetString("AppointmentRibbon_AddButton_AddScreenTip", resourceCulture);
            }
        }
        
        internal static string AppointmentRibbon_AddButton_AddSuperTip {
            get {
                return ResourceManager.GetString("AppointmentRibbon_AddButton_AddSuperTip", resourceCulture);
            }
        }
        
        internal static string AppointmentRibbon_AddButton_SettingsCaption {
            get {
                return ResourceManager.GetString("AppointmentRibbon_AddButton_SettingsCaption", resourceCulture);
            }
        }
        
        internal static string AppointmentRibbon_AddButton_SettingsScreenTip {
            get {
                return ResourceManager.GetString("AppointmentRibbon_AddButton_SettingsScreenTip", resourceCulture);
            }
        }
        
        internal static string AppointmentRibbon_AddButton_SettingsSuperTip {
            get {
                return ResourceManager.GetString("AppointmentRibbon_AddButton_SettingsSuperTip", resourceCulture);
            }
        }
        
        internal static string AppointmentRibbon_StartMeetingButton_DisabledStartTip {
            get {
                return ResourceManager.GetString("AppointmentRibbon_StartMeetingButton_DisabledStartTip", resourceCulture);
            }
        }
        
        internal static string AppointmentRibbon_StartMeetingButton_EnabledStartTip {
            get {
                return ResourceManager.GetString("AppointmentRibbon_StartMeetingButton_EnabledStartTip", resourceCulture);
            }
        }
        
        internal static string Controls_Audio_AudioSettingsLink {
            get {
                return ResourceManager.GetString("Controls_Audio_AudioSettingsLink", resourceCulture);
            }
        }
        
        internal static string Controls_Audio_Block1 {
            get {
                return ResourceManager.GetString("Controls_Audio_Block1", resourceCulture);
            }
        }
        
        internal static string Controls_Audio_Block2 {
            get {
                return ResourceManager.GetString("Controls_Audio_Block2", resourceCulture);
            }
        }
        
        internal static string Controls_Audio_IncludeAudioInConfDeatails {
            get {
                return ResourceManager.GetString("Controls_Audio_IncludeAudioInConfDeatails", resourceCulture);
            }
        }
        
        internal static string Controls_Audio_Title {
            get {
                return ResourceManager.GetString("Controls_Audio_Title", resourceCulture);
            }
        }
        
        internal static string Controls_AudioSysaTo_ConferenceNumbers {
            get {
                return ResourceManager.GetString("Controls_AudioSysaTo_ConferenceNumbers", resourceCulture);
            }
        }
        
        internal static string Controls_AudioOwn_AccessCode {
            get {
                return ResourceManager.GetString("Controls_AudioOwn_AccessCode", resourceCulture);
            }
        }
        
        internal static string Controls_AudioOwn_Block1 {
            get {
                return ResourceManager.GetString("Controls_AudioOwn_Block1", resourceCulture);
            }
        }
        
        internal static string Controls_AudioOwn_DialinNumber {
            get {
                return ResourceManager.GetString("Controls_AudioOwn_DialinNumber", resourceCulture);
            }
        }
        
        internal static string Controls_CommandBar_ApplyToAll {
            get {
                return ResourceManager.GetString("Controls_CommandBar_ApplyToAll", resourceCulture);
            }
        }
        
        internal static string Controls_CommandBar_Cancel {
            get {
                return ResourceManager.GetString("Controls_CommandBar_Cancel", resourceCulture);
            }
        }
        
        internal static string Controls_CommandBar_GenerateInvitation {
            get {
                return ResourceManager.GetString("Controls_CommandBar_GenerateInvitation", resourceCulture);
            }
        }
        
        internal static string Controls_CommandBar_Remove {
            get {
                return ResourceManager.GetString("Controls_CommandBar_Remove", resourceCulture);
            }
        }
        
        internal static string Controls_Progressbar_Processing {
            get {
                return ResourceManager.GetString("Controls_Progressbar_Processing", resourceCulture);
            }
        }
        
        internal static string Controls_ShareOptions_CreatePurlBlock1 {
            get {
                return ResourceManager.GetString("Controls_ShareOptions_CreatePurlBlock1", resourceCulture);
            }
        }
        
        internal static string Controls_ShareOptions_CreatePurlLink {
            get {
                return ResourceManager.GetString("Controls_ShareOptions_CreatePurlLink", resourceCulture);
            }
        }
        
        internal static string Controls_ShareOptions_MeetingCode {
            get {
                return ResourceManager.GetString("Controls_ShareOptions_MeetingCode", resourceCulture);
            }
        }
        
        internal static string Controls_ShareOptions_OTC {
            get {
                return ResourceManager.GetString("Controls_ShareOptions_OTC", resourceCulture);
            }
        }
        
        internal static string Controls_ShareOptions_PersonalLink {
            get {
                return ResourceManager.GetString("Controls_ShareOptions_PersonalLink", resourceCulture);
            }
        }
        
        internal static string Dialog_BuySysaTo_BuyButton {
            get {
                return ResourceManager.GetString("Dialog_BuySysaTo_BuyButton", resourceCulture);
            }
        }
        
        internal static string Dialog_BuySysaTo_Content {
            get {
                return ResourceManager.GetString("Dialog_BuySysaTo_Content", resourceCulture);
            }
        }
        
        internal static string Dialog_BuySysaTo_MainInstruction {
            get {
                return ResourceManager.GetString("Dialog_BuySysaTo_MainInstruction", resourceCulture);
            }
        }
        
        internal static string Dialog_BuySysaTo_NotNowButton {
            get {
                return ResourceManager.GetString("Dialog_BuySysaTo_NotNowButton", resourceCulture);
            }
        }
        
        internal static string Dialog_DetailedDialog_CancelButton {
            get {
                return ResourceManager.GetString("Dialog_DetailedDialog_CancelButton", resourceCulture);
            }
        }
        
        internal static string Dialog_DetailedDialog_OkButton {
            get {
                return ResourceManager.GetString("Dialog_DetailedDialog_OkButton", resourceCulture);
            }
        }
        
        internal static string Dialog_GeneralError_BuySysaTo {
            get {
                return ResourceManager.GetString("Dialog_GeneralError_BuySysaTo", resourceCulture);
            }
        }
        
        internal static string Dialog_GeneralError_Content {
            get {
                return ResourceManager.GetString("Dialog_GeneralError_Content", resourceCulture);
            }
        }
        
        internal static string Dialog_GeneralError_MainInsturction {
            get {
                return ResourceManager.GetString("Dialog_GeneralError_MainInsturction", resourceCulture);
            }
        }
        
        internal static string Dialog_GeneralError_OkButton {
            get {
                return ResourceManager.GetString("Dialog_GeneralError_OkButton", resourceCulture);
            }
        }
        
        internal static string Dialog_InvitedPresenter_Content {
            get {
                return ResourceManager.GetString("Dialog_InvitedPresenter_Content", resourceCulture);
            }
        }
        
        internal static string Dialog_InvitedPresenter_MainInstruction {
            get {
                return ResourceManager.GetString("Dialog_InvitedPresenter_MainInstruction", resourceCulture);
            }
        }
        
        internal static string Dialog_InvitedPresenter_OkButton {
            get {
                return ResourceManager.GetString("Dialog_InvitedPresenter_OkButton", resourceCulture);
            }
        }
        
        internal static string Dialog_SeePlans_MainInstruction {
            get {
                return ResourceManager.GetString("Dialog_SeePlans_MainInstruction", resourceCulture);
            }
        }
        
        internal static string Dialog_SeePlans_SeePlansButton {
            get {
                return ResourceManager.GetString("Dialog_SeePlans_SeePlansButton", resourceCulture);
            }
        }
        
        internal static string Dialog_Title {
            get {
                return ResourceManager.GetString("Dialog_Title", resourceCulture);
            }
        }
        
        internal static string Dialog_Update_CancelButton {
            get {
                return ResourceManager.GetString("Dialog_Update_CancelButton", resourceCulture);
            }
        }
        
        internal static string Dialog_Update_MainInstruction {
            get {
                return ResourceManager.GetString("Dialog_Update_MainInstruction", resourceCulture);
            }
        }
        
        internal static string Dialog_Update_UpdateButton {
            get {
                return ResourceManager.GetString("Dialog_Update_UpdateButton", resourceCulture);
            }
        }
        
        internal static string General_Error {
            get {
                return ResourceManager.GetString("General_Error", resourceCulture);
            }
        }
        
        internal static string General_Warning {
            get {
                return ResourceManager.GetString("General_Warning", resourceCulture);
            }
        }
        
        internal static string Get_Html_Template_Error_Msg {
            get {
                return ResourceManager.GetString("Get_Html_Template_Error_Msg", resourceCulture);
            }
        }
        
        internal static string Get_Html_Template_MainInsturction {
            get {
                return ResourceManager.GetString("Get_Html_Template_MainInsturction", resourceCulture);
            }
        }
        
        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        internal static string SysaTo_Caption {
            get {
                return ResourceManager.GetString("SysaTo_Caption", resourceCulture);
            }
        }
        
        internal static string SysaTo_Meeting {
            get {
                return ResourceManager.GetString("SysaTo_Meeting", resourceCulture);
            }
        }
        
        internal static string SysaTo_WebSite {
            get {
                return ResourceManager.GetString("SysaTo_WebSite", resourceCulture);
            }
        }
        
        internal static string SysaToSender_Canceling {
            get {
                return ResourceManager.GetString("SysaToSender_Canceling", resourceCulture);
            }
        }
        
        internal static string SysaToSender_SendingInvitation {
            get {
                return ResourceManager.GetString("SysaToSender_SendingInvitation", resourceCulture);
            }
        }
        
        internal static string SysaToSender_Updating {
            get {
                return ResourceManager.GetString("SysaToSender_Updating", resourceCulture);
            }
        }
        
        internal static string Log_In {
            get {
                return ResourceManager.GetString("Log_In", resourceCulture);
            }
        }
        
        internal static string Log_Out {
            get {
                return ResourceManager.GetString("Log_Out", resourceCulture);
            }
        }
        
        internal static string Logged_In_Name {
            get {
                return ResourceManager.GetString("Logged_In_Name", resourceCulture);
            }
        }
        
        internal static string Make_SysaTo_Meeting_InviteMail {
            get {
                return ResourceManager.GetString("Make_SysaTo_Meeting_InviteMail", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_ConversionWarningSubTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_ConversionWarningSubTitle", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_ConversionWarningTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_ConversionWarningTitle", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_DateDifferenceSubTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_DateDifferenceSubTitle", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_DateDifferenceTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_DateDifferenceTitle", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_EmptySubjectContent {
            get {
                return ResourceManager.GetString("MeetingValidator_EmptySubjectContent", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_EmptySubjectMainInstruction {
            get {
                return ResourceManager.GetString("MeetingValidator_EmptySubjectMainInstruction", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_MainInstruction {
            get {
                return ResourceManager.GetString("MeetingValidator_MainInstruction", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_PastContent {
            get {
                return ResourceManager.GetString("MeetingValidator_PastContent", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_PastMainIstruction {
            get {
                return ResourceManager.GetString("MeetingValidator_PastMainIstruction", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_PhoneNumbersRequired {
            get {
                return ResourceManager.GetString("MeetingValidator_PhoneNumbersRequired", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_RecurringContent {
            get {
                return ResourceManager.GetString("MeetingValidator_RecurringContent", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_RecurringMainIstruction {
            get {
                return ResourceManager.GetString("MeetingValidator_RecurringMainIstruction", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_RecurringNotSupportedActionSubTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_RecurringNotSupportedActionSubTitle", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_RecurringNotSupportedActionTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_RecurringNotSupportedActionTitle", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_TooLongSubjectSubTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_TooLongSubjectSubTitle", resourceCulture);
            }
        }
        
        internal static string MeetingValidator_TooLongSubjectTitle {
            get {
                return ResourceManager.GetString("MeetingValidator_TooLongSubjectTitle", resourceCulture);
            }
        }
        
        internal static string Menu {
            get {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }
        
        internal static string New_SysaTo_Meeting {
            get {
                return ResourceManager.GetString("New_SysaTo_Meeting", resourceCulture);
            }
        }
        
        internal static string OTC_Retrice_Error_Msg {
            get {
                return ResourceManager.GetString("OTC_Retrice_Error_Msg", resourceCulture);
            }
        }
        
        internal static string Outlook_Description {
            get {
                return ResourceManager.GetString("Outlook_Description", resourceCulture);
            }
        }
        
        internal static string Outlook_Start_Error {
            get {
                return ResourceManager.GetString("Outlook_Start_Error", resourceCulture);
            }
        }
        
        internal static string Schedule_a_JmMeeting {
            get {
                return ResourceManager.GetString("Schedule_a_JmMeeting", resourceCulture);
            }
        }
        
        internal static string Schedule_SysaTo_Meeting {
            get {
                return ResourceManager.GetString("Schedule_SysaTo_Meeting", resourceCulture);
            }
        }
        
        internal static string Schedule_Meeting {
            get {
                return ResourceManager.GetString("Schedule_Meeting", resourceCulture);
            }
        }
        
        internal static string Start_Meeting {
            get {
                return ResourceManager.GetString("Start_Meeting", resourceCulture);
            }
        }
        
        internal static string TDialog_Detailed_Past_Content {
            get {
                return ResourceManager.GetString("TDialog_Detailed_Past_Content", resourceCulture);
            }
        }
        
        internal static string TDialog_Detailed_Past_MainIstruction {
            get {
                return ResourceManager.GetString("TDialog_Detailed_Past_MainIstruction", resourceCulture);
            }
        }
        
        internal static string TDialog_GeneralError_Content {
            get {
                return ResourceManager.GetString("TDialog_GeneralError_Content", resourceCulture);
            }
        }
        
        internal static string TDialog_OtherUser_Content {
            get {
                return ResourceManager.GetString("TDialog_OtherUser_Content", resourceCulture);
            }
        }
        
        internal static string TDialog_OtherUser_MainInstruction {
            get {
                return ResourceManager.GetString("TDialog_OtherUser_MainInstruction", resourceCulture);
            }
        }
        
        internal static string TDialog_StartError_Content {
            get {
                return ResourceManager.GetString("TDialog_StartError_Content", resourceCulture);
            }
        }
        
        internal static string TDialog_StartError_MainInstruction {
            get {
                return ResourceManager.GetString("TDialog_StartError_MainInstruction", resourceCulture);
            }
        }
        
        internal static string TechnicalError_Message {
            get {
                return ResourceManager.GetString("TechnicalError_Message", resourceCulture);
            }
        }
        
        internal static string Unsuccesful_Sending {
            get {
                return ResourceManager.GetString("Unsuccesful_Sending", resourceCulture);
            }
        }
        
        internal static string Unsuccesful_Sending_ExpiredMeeting {
            get {
                return ResourceManager.GetString("Unsuccesful_Sending_ExpiredMeeting", resourceCulture);
            }
        }
        
        internal static string Unsuccesful_Sending_ExpiredMeetingTitle {
            get {
                return ResourceManager.GetString("Unsuccesful_Sending_ExpiredMeetingTitle", resourceCulture);
            }
        }
        
        internal static string Updater_Cancel {
            get {
                return ResourceManager.GetString("Updater_Cancel", resourceCulture);
            }
        }
        
        internal static string Updater_DownloadCompleted {
            get {
                return ResourceManager.GetString("Updater_DownloadCompleted", resourceCulture);
            }
        }
        
        internal static string Updater_Downloaded {
            get {
                return ResourceManager.GetString("Updater_Downloaded", resourceCulture);
            }
        }
        
        internal static string Updater_InProgress {
            get {
                return ResourceManager.GetString("Updater_InProgress", resourceCulture);
            }
        }
        
        internal static string Updater_InProgressPleaseWait {
            get {
                return ResourceManager.GetString("Updater_InProgressPleaseWait", resourceCulture);
            }
        }
        
        internal static string Updater_KB {
            get {
                return ResourceManager.GetString("Updater_KB", resourceCulture);
            }
        }
        
        internal static string Updater_MB {
            get {
                return ResourceManager.GetString("Updater_MB", resourceCulture);
            }
        }
        
        internal static string Updater_StartingOutlook {
            get {
                return ResourceManager.GetString("Updater_StartingOutlook", resourceCulture);
            }
        }
        
        internal static string Updater_Title {
            get {
                return ResourceManager.GetString("Updater_Title", resourceCulture);
            }
        }
        
        internal static string Updater_Updating {
            get {
                return ResourceManager.GetString("Updater_Updating", resourceCulture);
            }
        }
        
        internal static string Warning_AudioLine_ChangedToSysaTo {
            get {
                return ResourceManager.GetString("Warning_AudioLine_ChangedToSysaTo", resourceCulture);
            }
        }
        
        internal static string Warning_AudioLine_ChangedToOwn {
            get {
                return ResourceManager.GetString("Warning_AudioLine_ChangedToOwn", resourceCulture);
            }
        }
        
        internal static string Warning_OwnAudioSettings_Changed {
            get {
                return ResourceManager.GetString("Warning_OwnAudioSettings_Changed", resourceCulture);
            }
        }
        
        internal static string Warning_PhoneNumbers_NoLongerAvailable {
            get {
                return ResourceManager.GetString("Warning_PhoneNumbers_NoLongerAvailable", resourceCulture);
            }
        }
        
        internal static string Windows_Download_Cancel {
            get {
                return ResourceManager.GetString("Windows_Download_Cancel", resourceCulture);
            }
        }
        
        internal static string Windows_Download_Title {
            get {
                return ResourceManager.GetString("Windows_Download_Title", resourceCulture);
            }
        }
        
        internal static string Windows_Login_Title {
            get {
                return ResourceManager.GetString("Windows_Login_Title", resourceCulture);
            }
        }
        
        internal static string Windows_MeetingSettings_Title {
            get {
                return ResourceManager.GetString("Windows_MeetingSettings_Title", resourceCulture);
            }
        }
    }
}
