/*
 * Supplies the base wrapper's host id by calling HostID in the 64-bit native library, which fills
 * the given buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Sysato.Dependencies.EvdariaRuntime
{
    public class ComputerIdx64Wrapper : ComputerIdWrapperBase
    {
        [DllImport("ComputerIDx64.dll")]
        public static extern bool HostID(IntPtr hostID, int len);

        protected override bool GetHostId(IntPtr hostId, int len)
        {
            return HostID(hostId, len);
        }
    }
}
