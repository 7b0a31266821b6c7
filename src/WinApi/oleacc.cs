using System;
using System.Runtime.InteropServices;

using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.WinApi
{
    /// <summary>
    /// The oleacc.dll (Active Accessibility) functions that the VELTEVIK libraries call.
    /// </summary>
    internal static class oleacc
    {
        /// <summary>
        /// IID_IAccessible, the interface ID of IAccessible.
        /// </summary>
        public static readonly Guid IAccessibleGuid = new Guid("618736E0-3C3D-11CF-810C-00AA00389B71");

        /// <summary>
        /// Gets the accessible object of a window, as the interface that riid names.
        /// </summary>
        [DllImport("oleacc.dll")]
        public static extern int AccessibleObjectFromWindow(IntPtr hwnd, uint dwObjectID, ref Guid riid,
            [In, Out, MarshalAs(UnmanagedType.IUnknown)] ref object ppvObject);

        /// <summary>
        /// Gets the handle of the window that hosts an accessible object.
        /// </summary>
        [DllImport("oleacc.dll")]
        public static extern uint WindowFromAccessibleObject(IAccessible pacc, ref IntPtr phwnd);

        /// <summary>
        /// Gets the children of an accessible object: each is an IAccessible, or a child ID where
        /// the child has no object of its own.
        /// </summary>
        [DllImport("oleacc.dll")]
        public static extern int AccessibleChildren(IAccessible paccContainer, int iChildStart, int cChildren,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] object[] rgvarChildren, ref int pcObtained);
    }
}
