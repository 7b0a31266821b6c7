/*
 * Tests each IAccessibilityHelper method through AddAccessibilityHelper, with log entries going to
 * the provider logs. The constructor builds a fresh editor window for each test: an empty text
 * field, a document with a value, a description and two state flags, a File menu holding one item,
 * and two Save buttons, all under one window root. Searches start at editor.Root, and the last
 * test closes the window first to show that handle lookups then fail and log errors.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using VELTEVIK.Logging;
using VELTEVIK.WinApi;
using Xunit;
using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.Infrastructure.Accessibility.Tests
{
    /// <summary>
    /// The helper's jobs, through the registration, over stand-in windows.
    /// </summary>
    public class AccessibilityHelperTests : IDisposable
    {
        private readonly CapturedLogs logs = new CapturedLogs();
        private readonly ServiceProvider services;
        private readonly IAccessibilityHelper helper;
        private readonly StandInElement emptyText, document, menu, recentFile, save, saveAs;
        private readonly StandInWindow editor;

        public AccessibilityHelperTests()
        {
            services = new ServiceCollection()
                .AddLogging(builder => builder.AddProvider(logs))
                .AddAccessibilityHelper()
                .BuildServiceProvider();
            helper = services.GetRequiredService<IAccessibilityHelper>();

            emptyText = new StandInElement("Find", (int)AccRoles.ROLE_SYSTEM_TEXT);
            // Document is the only element with a value, which the validateValue checks rely on.
            document = new StandInElement("Document", (int)AccRoles.ROLE_SYSTEM_TEXT)
            {
                Value = "Hello",
                Description = "Body text",
                State = (int)(AccStates.STATE_SYSTEM_FOCUSED | AccStates.STATE_SYSTEM_FOCUSABLE),
            };
            recentFile = new StandInElement("Open Recent File", (int)AccRoles.ROLE_SYSTEM_MENUITEM);
            menu = new StandInElement("File", (int)AccRoles.ROLE_SYSTEM_MENUPOPUP, recentFile);
            save = new StandInElement("Save", (int)AccRoles.ROLE_SYSTEM_PUSHBUTTON);
            saveAs = new StandInElement("Save As", (int)AccRoles.ROLE_SYSTEM_PUSHBUTTON);
            // The order of the children fixes the search order: emptyText comes before document,
            // and save before saveAs.
            editor = new StandInWindow("Editor", new StandInElement("Editor", (int)AccRoles.ROLE_SYSTEM_WINDOW,
                emptyText, document, menu, save, saveAs));
        }

        /// <summary>
        /// Closing the window drops its handle; a second Dispose after the last test does nothing,
        /// as Dictionary.Remove ignores a missing key.
        /// </summary>
        public void Dispose()
        {
            editor.Dispose();
            services.Dispose();
        }

        /// <summary>
        /// Roles are passed to FindChildByRole as their integer written in decimal text.
        /// </summary>
        private static string Role(AccRoles role) => ((int)role).ToString();

        [Fact]
        public void GetIAccessibleFromWindowGivesTheWindowsElement()
        {
            Assert.Same(editor.Root, helper.GetIAccessibleFromWindow(editor.Handle));
        }

        [Fact]
        public void GetWindowFromIAccessibleGivesTheHostingWindow()
        {
            Assert.Equal(editor.Handle, helper.GetWindowFromIAccessible(recentFile));
        }

        [Fact]
        public void FindChildByRoleFindsTheFirstElementOfThatRole()
        {
            // emptyText comes first of the two text elements, so without validateValue it is found
            // even though it has no value.
            Assert.Same(emptyText, helper.FindChildByRole(editor.Root, Role(AccRoles.ROLE_SYSTEM_TEXT)));
        }

        [Fact]
        public void FindChildByRoleChecksTheValueAndTheParentsRole()
        {
            Assert.Same(document, helper.FindChildByRole(editor.Root, Role(AccRoles.ROLE_SYSTEM_TEXT), validateValue: true));
            Assert.Null(helper.FindChildByRole(editor.Root, Role(AccRoles.ROLE_SYSTEM_PUSHBUTTON), validateValue: true));
            // recentFile's parent is the File menu popup, so the fixator matches here and fails
            // with the window role below.
            Assert.Same(recentFile, helper.FindChildByRole(editor.Root, Role(AccRoles.ROLE_SYSTEM_MENUITEM), false, Role(AccRoles.ROLE_SYSTEM_MENUPOPUP)));
            Assert.Null(helper.FindChildByRole(editor.Root, Role(AccRoles.ROLE_SYSTEM_MENUITEM), false, Role(AccRoles.ROLE_SYSTEM_WINDOW)));
        }

        [Fact]
        public void FindChildFindsAnElementByPartOfItsName()
        {
            // "Sav" is contained in both button names, and save is found first.
            Assert.Same(save, helper.FindChild(editor.Root, "Sav", 1));
        }

        [Fact]
        public void FindChildCountsMatchesAlongOnePathAndFindsOnTheExactHitCount()
        {
            // Along the path root, File, Open Recent File the name File matches twice, so hit
            // count 1 gives the menu, 2 the item and 3 nothing.
            Assert.Same(menu, helper.FindChild(editor.Root, "File", 1));
            Assert.Same(recentFile, helper.FindChild(editor.Root, "File", 2));
            Assert.Null(helper.FindChild(editor.Root, "File", 3));
            // "Save" and "Save As" are siblings, so neither sees the other's match.
            Assert.Null(helper.FindChild(editor.Root, "Save", 2));
        }

        [Fact]
        public void FindChildMatchesPiecesByStartAndEnd()
        {
            Assert.Same(recentFile, helper.FindChild(editor.Root, "Open_File", 1, searchPieces: true));
            // Without searchPieces the whole text Open_File must be contained in a name, and no
            // element has it.
            Assert.Null(helper.FindChild(editor.Root, "Open_File", 1));
        }

        [Fact]
        public void GetIAccessiblePropertyValueReadsAProperty()
        {
            Assert.True(helper.GetIAccessiblePropertyValue(out string value, IAccessibleProperty.AccValue, document));
            Assert.Equal("Hello", value);
            Assert.Equal(AccRoles.ROLE_SYSTEM_TEXT, helper.GetIAccessiblePropertyValue<AccRoles>(IAccessibleProperty.AccRole, document));
        }

        [Fact]
        public void GetIAccessiblePropertyValueGivesFalseAndDefaultForWhatItCannotRead()
        {
            // The read is expected to fail and give the default for a type that cannot hold the
            // role, for a property with no value and for a number that names no property.
            Assert.False(helper.GetIAccessiblePropertyValue(out string role, IAccessibleProperty.AccRole, document));
            Assert.Null(role);
            Assert.False(helper.GetIAccessiblePropertyValue(out string action, IAccessibleProperty.AccDefaultAction, document));
            Assert.Null(action);
            Assert.False(helper.GetIAccessiblePropertyValue(out string unknown, (IAccessibleProperty)99, document));
            Assert.Null(helper.GetIAccessiblePropertyValue<string>(IAccessibleProperty.AccState, document));
        }

        [Fact]
        public void GetIAccessibleToStringDescribesTheElement()
        {
            // State flags are listed by name and joined with commas, and the role is given by its
            // AccRoles name.
            Assert.Equal("Name: Document Value: Hello Desc: Body text Role: ROLE_SYSTEM_TEXT State: STATE_SYSTEM_FOCUSED, STATE_SYSTEM_FOCUSABLE",
                helper.GetIAccessibleToString(document));
        }

        [Fact]
        public void ReleaseIAccessibleObjectReleasesOnlyComObjects()
        {
            // document is no COM object, so nothing is released and the reference keeps its value.
            IAccessible element = document;
            Assert.False(helper.ReleaseIAccessibleObject(ref element));
            Assert.Same(document, element);
        }

        [Fact]
        public void GetHwndAndProcIdFindsARunningProgram()
        {
            // Copying sleep under a name unique to this process gives a running program whose name
            // is known; the second lookup adds x so that it matches nothing.
            string name = "j8sleep" + Process.GetCurrentProcess().Id;
            string program = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", program, true);
            using (Process process = Process.Start(program, "30"))
            {
                try
                {
                    Assert.Equal(process.Id, helper.GetHwndAndProcId(name).Item2);
                    Assert.Equal((IntPtr.Zero, 0), helper.GetHwndAndProcId(name + "x"));
                }
                finally
                {
                    // Kill and Delete run even when an assert fails, so the copy does not outlive
                    // the test.
                    process.Kill();
                    File.Delete(program);
                }
            }
        }

        [Fact]
        public void SetAccessibilityModePostsTheModeToTheWindow()
        {
            helper.SetAccessibilityMode(editor.Handle, true);
            helper.SetAccessibilityMode(editor.Handle, false);
            // On posts message 0x3D with wParam and lParam 1, off posts the same message with both
            // 0, in posting order.
            Assert.Equal(new[] { (0x3Du, new IntPtr(1), new IntPtr(1)), (0x3Du, IntPtr.Zero, IntPtr.Zero) }, editor.PostedMessages);
        }

        [Fact]
        public void AClosedWindowGivesNothingAndLogsErrors()
        {
            // After Dispose the handle is unknown, so each of the three calls below fails and is
            // expected to log one error with InternalEvent.Error.
            editor.Dispose();
            Assert.Null(helper.GetIAccessibleFromWindow(editor.Handle));
            Assert.Equal(IntPtr.Zero, helper.GetWindowFromIAccessible(document));
            helper.SetAccessibilityMode(editor.Handle, true);
            Assert.Equal(3, logs.Entries.Count(entry => entry.Level == LogLevel.Error && entry.EventId == InternalEvent.Error));
        }
    }
}
