/*
 * Recurrence kinds from daily to yearly, with Nth variants for monthly and yearly.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum RecurrencePattern
    {
        Daily,
        Weekly,
        Monthly,
        MonthlyNth,
        Yearly,
        YearlyNth
    }
}
