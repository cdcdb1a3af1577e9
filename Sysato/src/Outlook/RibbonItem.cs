/*
 * Keys for the ribbon controls that IOutlookRibbon looks up, enables and shows.
 */
namespace Sysato.Outlook
{
    public enum RibbonItem
    {
        AddSysaTo,
        StartSysaTo,
        RibbonGroup2,
        CalNewMtg1,
        Schedulejoinme,
        ApptSplit1,
        LogInOut1,
        LogInOut2,
        LoggedInName1,
        LoggedInName2
    }
}
