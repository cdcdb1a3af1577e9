/*
 * Forwards the OS type calls to two cdecl exports of the 32-bit launcher wrapper library, which is
 * used when Outlook is not x64. Init takes the four version parts, and GetOsType returns the type
 * as an int.
 */
using System.Runtime.InteropServices;
using Sysato.Dependencies.EvdariaRuntime;

namespace Sysato.Dependencies.EvdariaRuntime
{
    public class OsTypex86Wrapper : IOsTypeWrapper
    {
        [DllImport("SysaTo.Launcher.Win.Wrapper.x86.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetOsType();

        [DllImport("SysaTo.Launcher.Win.Wrapper.x86.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Init(int major, int minor, int fix, int build);

        public int RetrieveOsType()
        {
            return GetOsType();
        }

        public void Initialize(int major, int minor, int fix, int build)
        {
            Init(major, minor, fix, build);
        }
    }
}
