using System.Runtime.InteropServices;

namespace Sysato.Outlook.Infrastructure.Wrappers
{
    /// <summary>
    /// Releases runtime callable wrappers of Outlook and Word objects; anything that is not a COM
    /// object (null, or a plain managed object) is left alone.
    /// </summary>
    public static class ComObjects
    {
        public static int Release(object value)
        {
            return value != null && Marshal.IsComObject(value) ? Marshal.ReleaseComObject(value) : 0;
        }

        public static int FinalRelease(object value)
        {
            return value != null && Marshal.IsComObject(value) ? Marshal.FinalReleaseComObject(value) : 0;
        }
    }
}
