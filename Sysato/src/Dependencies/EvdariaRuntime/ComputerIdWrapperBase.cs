using System;
using System.Runtime.InteropServices;

namespace Sysato.Dependencies.EvdariaRuntime
{
    /// <summary>
    /// Calls the native host-id function once per instance and caches the resulting string.
    /// </summary>
    public abstract class ComputerIdWrapperBase : IComputerIdWrapper
    {
        private string computerId;
         
        protected ComputerIdWrapperBase()
        {
            this.computerId = null;
        }

        public string GetComputerId()
        {
            // A null result is not cached, so the native call is repeated next time.
            return this.computerId ?? (this.computerId = this.GetAndParseComputerId());
        }

        private string GetAndParseComputerId()
        {
            // The native call gets a 128-byte buffer, and the string is read back as ANSI text
            // ending in a null byte, at the latest the buffer's last one. A failed call gives null.
            IntPtr buffer = Marshal.AllocHGlobal(128);
            try
            {
                if (!this.GetHostId(buffer, 128))
                {
                    return null;
                }

                Marshal.WriteByte(buffer, 127, 0);
                return Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        protected abstract bool GetHostId(IntPtr hostId, int len);
    }
}
