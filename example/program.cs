/*
 * Builds a small element tree for an editor window and opens a StandInWindow over it. It then gets
 * IAccessibilityHelper from a service provider that logs to the console and prints what each
 * helper method returns. Results feed forward: the root from the window handle is where every
 * search starts, and the elements found are then read, described, released and mapped back to
 * their window.
 */
using System;
using System.Diagnostics;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using VELTEVIK.Infrastructure.Accessibility;
using VELTEVIK.WinApi;
using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.Example
{
    /// <summary>
    /// Calls each method of the accessibility helper once over a stand-in editor window.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // Each StandInElement becomes the parent of the elements passed to it, so File is the
            // parent of its menu item and the root is the parent of the other five.
            var root = new StandInElement("Editor", (int)AccRoles.ROLE_SYSTEM_WINDOW,
                new StandInElement("Document", (int)AccRoles.ROLE_SYSTEM_TEXT) { Value = "Dear reader,", State = (int)AccStates.STATE_SYSTEM_FOCUSED },
                new StandInElement("Find", (int)AccRoles.ROLE_SYSTEM_TEXT),
                new StandInElement("File", (int)AccRoles.ROLE_SYSTEM_MENUPOPUP,
                    new StandInElement("Open Recent File", (int)AccRoles.ROLE_SYSTEM_MENUITEM)),
                new StandInElement("Save", (int)AccRoles.ROLE_SYSTEM_PUSHBUTTON),
                new StandInElement("Save As", (int)AccRoles.ROLE_SYSTEM_PUSHBUTTON) { Description = "Saves under a new name" });

            // Lookups by handle only succeed while the window is open, and it closes when this
            // using block ends, so every call must stay inside.
            using (var window = new StandInWindow("Editor - letter.txt", root))
            using (ServiceProvider services = new ServiceCollection()
                .AddLogging(builder => builder.AddConsole())
                .AddAccessibilityHelper()
                .BuildServiceProvider())
            {
                IAccessibilityHelper helper = services.GetRequiredService<IAccessibilityHelper>();
                Console.WriteLine($"Window \"{window.Title}\", handle {window.Handle}");

                IAccessible editor = helper.GetIAccessibleFromWindow(window.Handle);
                Console.WriteLine("GetIAccessibleFromWindow: " + helper.GetIAccessibleToString(editor));

                // The role is passed as its number written as text; with validateValue this finds
                // Document, which has a value, where Find has none.
                IAccessible text = helper.FindChildByRole(editor, ((int)AccRoles.ROLE_SYSTEM_TEXT).ToString(), validateValue: true);
                Console.WriteLine("FindChildByRole(text, with a value): " + helper.GetIAccessibleToString(text));

                // "Save" does not contain "Save As", so at hit count 1 only the later sibling
                // matches.
                IAccessible saveAs = helper.FindChild(editor, "Save As", 1);
                Console.WriteLine("FindChild(\"Save As\"): " + helper.GetIAccessibleToString(saveAs));
                // With searchPieces the name is split at the underscore, and "Open Recent File"
                // matches by starting with Open and ending with File.
                IAccessible recent = helper.FindChild(editor, "Open_File", 1, searchPieces: true);
                Console.WriteLine("FindChild(\"Open_File\", pieces): " + helper.GetIAccessibleToString(recent));

                Console.WriteLine("GetWindowFromIAccessible(that item): " + helper.GetWindowFromIAccessible(recent));
                Console.WriteLine("GetIAccessiblePropertyValue(AccValue of the text): " + helper.GetIAccessiblePropertyValue<string>(IAccessibleProperty.AccValue, text));
                // The out type decides the read: AccRoles gives the role, while reading AccRole as
                // a string fails in the tests.
                bool read = helper.GetIAccessiblePropertyValue(out AccRoles role, IAccessibleProperty.AccRole, saveAs);
                Console.WriteLine($"GetIAccessiblePropertyValue(out AccRole of \"Save As\"): {read}, {role}");
                Console.WriteLine("GetIAccessibleToString(\"Save As\"): " + helper.GetIAccessibleToString(saveAs));
                Console.WriteLine("ReleaseIAccessibleObject (a stand-in is no COM object): " + helper.ReleaseIAccessibleObject(ref saveAs));

                (IntPtr hWnd, int procId) = helper.GetHwndAndProcId(Process.GetCurrentProcess().ProcessName);
                Console.WriteLine($"GetHwndAndProcId(this program): handle {hWnd}, process {procId}");

                // The posted message is kept on the window, so the loop below prints what was
                // sent.
                helper.SetAccessibilityMode(window.Handle, true);
                foreach (var message in window.PostedMessages)
                {
                    Console.WriteLine($"SetAccessibilityMode(on) posted message 0x{message.Msg:X}, wParam {message.WParam}, lParam {message.LParam}");
                }
            }
        }
    }
}
