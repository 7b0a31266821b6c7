using System;

using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.Infrastructure.Accessibility
{
    /// <summary>
    /// Finds and reads elements in other programs' windows through Active Accessibility.
    /// </summary>
    public interface IAccessibilityHelper
    {
        /// <summary>
        /// Gets IAccessible object reference from Window Handle
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <returns>IAccessible object, or null on failure</returns>
        IAccessible GetIAccessibleFromWindow(IntPtr hWnd);

        /// <summary>
        /// Returns the window handle that hosts an accessible object, or IntPtr.Zero on failure.
        /// </summary>
        IntPtr GetWindowFromIAccessible(IAccessible accessibleWindow);

        /// <summary>
        /// Finds a child of any depth whose role, as text, equals name. validateValue requires a
        /// non-empty accValue, and parentRoleFixator the role of the child's parent.
        /// </summary>
        /// <returns>The accessible object found, otherwise null</returns>
        IAccessible FindChildByRole(IAccessible parent, string name, bool validateValue = false, string parentRoleFixator = "");

        /// <summary>
        /// Finds a child of any depth whose name contains uiElementName (or, with searchPieces, starts
        /// and ends with the pieces of "Start_End"), at the hitCountUnderSubTree-th match along one path.
        /// </summary>
        /// <returns>The accessible object found, otherwise null</returns>
        IAccessible FindChild(IAccessible parent, string uiElementName, int hitCountUnderSubTree, bool searchPieces = false);

        /// <summary>
        /// Reads one property of an accessible object.
        /// </summary>
        /// <returns>Whether the value was retrieved</returns>
        bool GetIAccessiblePropertyValue<T>(out T propertyValue, IAccessibleProperty desiredPropertyType, IAccessible iAccessibleObj, object iAccessibleChild = null, bool useChild = true);

        /// <summary>
        /// Reads one property of an accessible object.
        /// </summary>
        /// <returns>The value, or default when it could not be retrieved</returns>
        T GetIAccessiblePropertyValue<T>(IAccessibleProperty desiredPropertyType, IAccessible iAccessibleObj, object iAccessibleChild = null, bool useChild = true);

        /// <summary>
        /// Describes an accessible object in one line: name, value, description, role and state.
        /// </summary>
        string GetIAccessibleToString(IAccessible iAccessibleObj, object iAccessibleChild = null, bool useChild = false);

        /// <summary>
        /// Releases an accessible COM object and clears the reference.
        /// </summary>
        /// <returns>released or not</returns>
        bool ReleaseIAccessibleObject(ref IAccessible iAccessibleObj);

        /// <summary>
        /// Gets the main window handle and the process ID of the first process of that name that
        /// has a main window title.
        /// </summary>
        /// <returns>HWND and PID, or (IntPtr.Zero, 0)</returns>
        (IntPtr, int) GetHwndAndProcId(string applicationName);

        /// <summary>
        /// Switches a window's accessibility mode on or off.
        /// </summary>
        void SetAccessibilityMode(IntPtr windowHandle, bool modeValue);
    }
}
