using System.ComponentModel;
using System.Runtime.InteropServices;

namespace VELTEVIK.WinApi
{
    /// <summary>
    /// Helpers around the kernel32.dll error state.
    /// </summary>
    internal static class kernel32
    {
        /// <summary>
        /// Gets the text of the last Win32 error of the calling thread.
        /// </summary>
        /// <returns>The system's message for the error code</returns>
        public static string GetLastErrorMessage()
        {
            return new Win32Exception(Marshal.GetLastWin32Error()).Message;
        }
    }
}
