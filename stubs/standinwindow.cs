// Stand-in for another program's window, used off Windows in place of real windows: it has a
// handle, a title and a root accessible element, is known to the stand-in oleacc and user32
// while open, and keeps the messages posted to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace VELTEVIK.WinApi
{
    /// <summary>
    /// A stand-in top-level window, open from its construction until it is disposed.
    /// </summary>
    public sealed class StandInWindow : IDisposable
    {
        private static readonly Dictionary<IntPtr, StandInWindow> openWindows = new Dictionary<IntPtr, StandInWindow>();
        private static int lastHandle = 0x10000;

        /// <summary>
        /// Opens a stand-in window with a new unique handle.
        /// </summary>
        /// <param name="title">The window title</param>
        /// <param name="root">The window's accessible object</param>
        public StandInWindow(string title, StandInElement root)
        {
            Handle = new IntPtr(Interlocked.Add(ref lastHandle, 4));
            Title = title;
            Root = root;
            lock (openWindows)
            {
                openWindows.Add(Handle, this);
            }
        }

        /// <summary>
        /// The window handle.
        /// </summary>
        public IntPtr Handle { get; }

        /// <summary>
        /// The window title.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// The window's accessible object.
        /// </summary>
        public StandInElement Root { get; }

        /// <summary>
        /// The messages posted to the window, oldest first.
        /// </summary>
        public List<(uint Msg, IntPtr WParam, IntPtr LParam)> PostedMessages { get; } = new List<(uint Msg, IntPtr WParam, IntPtr LParam)>();

        /// <summary>
        /// Finds an open window by its handle.
        /// </summary>
        /// <returns>The window, or null when no open window has that handle</returns>
        internal static StandInWindow Find(IntPtr handle)
        {
            lock (openWindows)
            {
                openWindows.TryGetValue(handle, out StandInWindow window);
                return window;
            }
        }

        /// <summary>
        /// Finds the open window whose accessible object is root.
        /// </summary>
        /// <returns>The window, or null when no open window has that root</returns>
        internal static StandInWindow FindByRoot(object root)
        {
            lock (openWindows)
            {
                foreach (StandInWindow window in openWindows.Values)
                {
                    if (window.Root == root)
                    {
                        return window;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Closes the window: its handle is no longer known.
        /// </summary>
        public void Dispose()
        {
            lock (openWindows)
            {
                openWindows.Remove(Handle);
            }
        }
    }
}
