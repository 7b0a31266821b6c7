// Stand-in for user32.dll, compiled off Windows in place of src/WinApi/user32.cs. Messages go to
// the stand-in windows.
using System;

namespace VELTEVIK.WinApi
{
    /// <summary>
    /// The user32.dll functions, over stand-in windows.
    /// </summary>
    internal static class user32
    {
        /// <summary>
        /// Adds the message to an open stand-in window's posted messages.
        /// </summary>
        /// <returns>true, or false for a handle that no open window has</returns>
        public static bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam)
        {
            StandInWindow window = StandInWindow.Find(hWnd);
            if (window == null)
            {
                return false;
            }
            lock (window.PostedMessages)
            {
                window.PostedMessages.Add((Msg, wParam, lParam));
            }
            return true;
        }
    }
}
