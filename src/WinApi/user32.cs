using System;
using System.Runtime.InteropServices;

namespace VELTEVIK.WinApi
{
    /// <summary>
    /// The user32.dll functions that the VELTEVIK libraries call.
    /// </summary>
    internal static class user32
    {
        /// <summary>
        /// Queues a message to a window's thread and returns without waiting for it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
    }
}
