// Stand-in for oleacc.dll (Active Accessibility), compiled off Windows in place of
// src/WinApi/oleacc.cs. It hands out the stand-in windows' elements and walks them.
using System;

using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.WinApi
{
    /// <summary>
    /// The oleacc.dll functions, over stand-in windows.
    /// </summary>
    internal static class oleacc
    {
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const uint E_FAIL = 0x80004005;

        /// <summary>
        /// IID_IAccessible, the interface ID of IAccessible.
        /// </summary>
        public static readonly Guid IAccessibleGuid = new Guid("618736E0-3C3D-11CF-810C-00AA00389B71");

        /// <summary>
        /// Gives the root element of an open stand-in window, asked for as IAccessible.
        /// </summary>
        public static int AccessibleObjectFromWindow(IntPtr hwnd, uint dwObjectID, ref Guid riid, ref object ppvObject)
        {
            StandInWindow window = StandInWindow.Find(hwnd);
            if (window == null || riid != IAccessibleGuid)
            {
                return E_INVALIDARG;
            }
            ppvObject = window.Root;
            return 0;
        }

        /// <summary>
        /// Follows accParent to the top and gives the handle of the open window with that root.
        /// </summary>
        public static uint WindowFromAccessibleObject(IAccessible pacc, ref IntPtr phwnd)
        {
            object top = pacc;
            while (top is IAccessible accessible && accessible.accParent != null)
            {
                top = accessible.accParent;
            }
            StandInWindow window = StandInWindow.FindByRoot(top);
            if (window == null)
            {
                return E_FAIL;
            }
            phwnd = window.Handle;
            return 0;
        }

        /// <summary>
        /// Fills rgvarChildren from get_accChild: the child's object, or its child ID where it has none.
        /// </summary>
        public static int AccessibleChildren(IAccessible paccContainer, int iChildStart, int cChildren, object[] rgvarChildren, ref int pcObtained)
        {
            pcObtained = Math.Max(0, Math.Min(cChildren, paccContainer.accChildCount - iChildStart));
            for (int i = 0; i < pcObtained; i++)
            {
                int childId = iChildStart + i + 1;
                rgvarChildren[i] = paccContainer.get_accChild(childId) ?? childId;
            }
            return pcObtained == cChildren ? 0 : 1;
        }
    }
}
