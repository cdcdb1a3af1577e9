namespace Sysato.Resources.Automation
{
    /// <summary>
    /// Provides constant containing automationIds
    /// for ribbon commands.
    /// </summary>
    internal static class AutomationId
    {
       public const string AddSysaToButton = "jm_add_sysato";
       public const string ScheduleMeetingSplitButton = "jm_schedule_meeting";
    }
}
