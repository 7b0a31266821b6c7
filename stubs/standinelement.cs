// Stand-in for an accessible element of another program's window, used off Windows in place of
// the IAccessible objects that oleacc.dll hands out. It holds a name, value, description, role,
// state, parent and children; members that the helper never calls do nothing.
using System;
using System.Collections.Generic;
using System.Reflection;

using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.WinApi
{
    /// <summary>
    /// A stand-in accessible element. Child ID 0, null or a missing argument means the element itself.
    /// </summary>
    public class StandInElement : IAccessible
    {
        private readonly List<StandInElement> children;

        /// <summary>
        /// Creates an element and makes it the parent of children.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="role">The role, a ROLE_SYSTEM_* value</param>
        /// <param name="children">The children, in order</param>
        public StandInElement(string name, int role, params StandInElement[] children)
        {
            Name = name;
            Role = role;
            this.children = new List<StandInElement>(children);
            foreach (StandInElement child in children)
            {
                child.Parent = this;
            }
        }

        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The role, a ROLE_SYSTEM_* value.
        /// </summary>
        public int Role { get; set; }

        /// <summary>
        /// The state, STATE_SYSTEM_* flags.
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// The parent, or null for a window's root element.
        /// </summary>
        public StandInElement Parent { get; private set; }

        public int accChildCount => children.Count;

        public object accParent => Parent;

        public object accFocus => null;

        public object accSelection => null;

        /// <summary>
        /// Gets a child by its 1-based child ID.
        /// </summary>
        public object get_accChild(object varChild)
        {
            int childId = Convert.ToInt32(varChild);
            if (childId < 1 || childId > children.Count)
            {
                throw new ArgumentException("No child with ID " + childId);
            }
            return children[childId - 1];
        }

        public string get_accName(object varChild) => Self(varChild).Name;

        public string get_accValue(object varChild) => Self(varChild).Value;

        public string get_accDescription(object varChild) => Self(varChild).Description;

        public object get_accRole(object varChild) => Self(varChild).Role;

        public object get_accState(object varChild) => Self(varChild).State;

        public string get_accHelp(object varChild) => null;

        public int get_accHelpTopic(out string pszHelpFile, object varChild)
        {
            pszHelpFile = null;
            return 0;
        }

        public string get_accKeyboardShortcut(object varChild) => null;

        public string get_accDefaultAction(object varChild) => null;

        public void accSelect(int flagsSelect, object varChild)
        {
        }

        public void accLocation(out int pxLeft, out int pyTop, out int pcxWidth, out int pcyHeight, object varChild)
        {
            pxLeft = pyTop = pcxWidth = pcyHeight = 0;
        }

        public object accNavigate(int navDir, object varStart) => null;

        public object accHitTest(int xLeft, int yTop) => null;

        public void accDoDefaultAction(object varChild)
        {
        }

        public void set_accName(object varChild, string pszName)
        {
        }

        public void set_accValue(object varChild, string pszValue)
        {
        }

        private StandInElement Self(object varChild)
        {
            if (varChild == null || varChild is Missing || Convert.ToInt32(varChild) == 0)
            {
                return this;
            }
            throw new ArgumentException("Only child ID 0 (the element itself) is known, not " + varChild);
        }
    }
}
