/*
 * Wraps the oleacc accessibility functions and user32 messaging so callers can move between window
 * handles and IAccessible objects, search an accessible tree, read properties and release COM
 * references. The two searches, FindChildByRole and FindChild, walk the tree breadth-first with a
 * queue. Each dequeued node has its children fetched through AccessibleChildren, and non-matching
 * children are enqueued. A finally block releases or disposes whatever is left in the queue, while
 * the matched object goes to the caller unreleased. FindChildByRole matches role text through
 * HasDesiredRole, and FindChild counts name hits along each path through CheckIAccessibleProps
 * until the requested hit count is reached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.Extensions.Logging;

using VELTEVIK.Logging;
using VELTEVIK.WinApi;
using static VELTEVIK.WinApi.oleacc;
using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.Infrastructure.Accessibility
{
    /// <summary>
    /// The search, property and release methods catch their own exceptions and return null, false,
    /// default or empty text instead of throwing. GetIAccessibleFromWindow,
    /// GetWindowFromIAccessible, GetHwndAndProcId and SetAccessibilityMode have no try block, so
    /// their exceptions reach the caller.
    /// </summary>
    internal class AccessibilityHelper : IAccessibilityHelper
    {
        /// <summary>
        /// Id of the standard Win32 WM_GETOBJECT message, used only by SetAccessibilityMode.
        /// </summary>
        private const uint WM_GETOBJECT = 0x003D;

        /// <summary>
        /// The only instance field. Every method logs through it, and the GeneralFunctions Win32
        /// error helper receives it as an argument.
        /// </summary>
        private readonly ILogger<VELTEVIKLogger> logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessibilityHelper"/> class.
        /// </summary>
        /// <param name="_log">The VELTEVIK Logging.</param>
        public AccessibilityHelper(ILogger<VELTEVIKLogger> _log)
        {
            // Stored as given, with no null check.
            logger = _log;
        }

        /// <summary>
        /// Gets IAccessible object reference from Window Handle
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <returns>IAccessible object</returns>
        public IAccessible GetIAccessibleFromWindow(IntPtr hWnd)
        {
            // The interface id is passed by ref below, so it is held in a local variable.
            Guid IID_IAccessible = IAccessibleGuid;

            object retobj = null; // this HAS to be null or else bad stuff happens
            // Object id 0 is OBJID_WINDOW, which asks for the accessible object of the window
            // itself. The return value is an HRESULT, where 0 is S_OK.
            int result = AccessibleObjectFromWindow(hWnd, 0x0, ref IID_IAccessible, ref retobj);
            // A non-zero result is only logged and not thrown, and retobj still decides what is
            // returned.
            if (result != 0)
            {
                GeneralFunctions.WriteLastWin32ErrorMessageToTrace(logger, string.Empty, "AccessibleObjectFromWindow", MethodBase.GetCurrentMethod().Name, result.ToString());
            }
            // Yields null when the call left retobj unset or produced an object that is not an
            // IAccessible, so callers must test for null.
            return retobj as IAccessible;
        }

        /// <summary>
        /// Does the reverse of GetIAccessibleFromWindow: asks oleacc for the window handle behind
        /// an accessible object.
        /// </summary>
        public IntPtr GetWindowFromIAccessible(IAccessible accessibleWindow)
        {
            // Starts at IntPtr.Zero and is returned as it stands after the call, so the caller
            // gets whatever handle the call wrote, or zero if it wrote none.
            IntPtr hWnd = IntPtr.Zero;
            uint result = WindowFromAccessibleObject(accessibleWindow, ref hWnd);
            // A non-zero result is only logged; the method still returns hWnd.
            if (result != 0)
            {
                GeneralFunctions.WriteLastWin32ErrorMessageToTrace(logger, string.Empty, "WindowFromAccessibleObject", MethodBase.GetCurrentMethod().Name, result.ToString());
            }
            return hWnd;
        }

        /// <summary>
        /// This method finds a child IAccessible object (of any depth) from its parent by searching for an object
        /// that has the specified Role.
        /// Use validateValue = true to require a non-empty accValue, and parentRoleFixator to require the role of the object's parent.
        /// This method uses a BFS (breadth-first search) algorithm.
        /// </summary>
        /// <param name="parent">IAccessible parent object to search sub-tree.</param>
        /// <param name="name">The role of the child accessible object to find for the given parent.</param>
        /// <returns>The valid accessible object if search was successful, otherwise returns null</returns>
        public IAccessible FindChildByRole(IAccessible parent, string name, bool validateValue = false, string parentRoleFixator = "")
        {
            Queue<IAccessible> accessibleSubTree = null;
            string msg = string.Empty;
            IAccessible ret = default;

            bool foundIAccessible = false;

            accessibleSubTree = new Queue<IAccessible>();

            try
            {
                // The root seeds the queue, and each pass of the while loop takes one node, so
                // nodes are visited level by level, parents before their children.
                accessibleSubTree.Enqueue(parent);

                // Stops when the queue is empty or a match is set. After a match, any objects
                // still queued are released by the outer finally.
                while ((accessibleSubTree.Count != 0) && (!foundIAccessible))
                {
                    var currIAccessible = default(IAccessible);
                    try
                    {
                        // Dequeued first so the finally below always sees the node it must
                        // release, even when a later call throws.
                        currIAccessible = accessibleSubTree.Dequeue();
                        // Only a null parent argument reaches this point as null during the
                        // search. continue still runs the finally, which ignores null.
                        if (currIAccessible == null)
                        {
                            continue;
                        }

                        var totalAccChildrenCount = currIAccessible.accChildCount;
                        // Childless nodes are skipped before any role check. A childless node can
                        // therefore match only while its parent's children are examined below,
                        // never as the current node.
                        if (totalAccChildrenCount == 0)
                        {
                            continue;
                        }

                        // With no parent-role filter the current node itself is tested, which is
                        // how the root parent can be returned. With a filter only children are
                        // tested, each one against its own accParent's role inside HasDesiredRole.
                        if (string.IsNullOrEmpty(parentRoleFixator))
                        {
                            foundIAccessible = HasDesiredRole(currIAccessible, name, validateValue, parentRoleFixator);
                            if (foundIAccessible)
                            {
                                ret = currIAccessible;
                                // The caller gets this object, so the finally below must not release it.
                                currIAccessible = null;
                                break;
                            }
                        }

                        // Sized from accChildCount. AccessibleChildren reports the real count in
                        // cbFetch, which this loop does not read, so unfilled slots stay null and
                        // are dropped by the as-cast below.
                        object[] accChild = new object[totalAccChildrenCount];
                        int cbFetch = 0;

                        // Children come back as VARIANTs. Full objects arrive as IAccessible
                        // references, while simple elements arrive as integer child ids, which the
                        // cast below discards.
                        AccessibleChildren(currIAccessible, // interface from which to retrieve the IAccessible interfaces 
                            0,
                            totalAccChildrenCount, // number of children to retrieve 
                            accChild,
                            ref cbFetch);


                        for (int j = 0; j < accChild.Length; j++)
                        {
                            object tempAccChild = accChild[j];
                            var tempAccIAccessibleChild = default(IAccessible);
                            try
                            {
                                tempAccIAccessibleChild = tempAccChild as IAccessible;
                                if (tempAccIAccessibleChild == null)
                                {
                                    continue;
                                }

                                // Children are tested with the parent-role filter as well. When
                                // parentRoleFixator is set, a child matches only if its own role
                                // equals name and its parent's role equals parentRoleFixator.
                                foundIAccessible = HasDesiredRole(tempAccIAccessibleChild, name, validateValue, parentRoleFixator);

                                if (foundIAccessible)
                                {
                                    // The match is kept out of the queue, so neither finally
                                    // releases it and the caller owns the reference.
                                    ret = tempAccIAccessibleChild;

                                    string childDesc = string.Empty;
                                    try
                                    {
                                        // Child id 0 reads the object's own description. It is
                                        // fetched only for the debug log, and a COMException here
                                        // is logged as a warning without cancelling the match.
                                        childDesc = tempAccIAccessibleChild.get_accDescription(0);
                                    }
                                    catch (COMException e)
                                    {
                                        msg = string.Format("ERROR : COMException occurred  [{0}] ", Marshal.GetLastWin32Error()) + Environment.NewLine +
                                        "ERROR: " + e.Message + Environment.NewLine +
                                        "STACKTRACE :" + e.StackTrace;
                                        logger.LogWarning(InternalEvent.Error, msg);
                                    }

                                    logger.LogDebug(InternalEvent.Accessability, "Found children description as : {Description}", childDesc);
                                    // The later siblings are queued so that the drain below releases them.
                                    for (int k = j + 1; k < accChild.Length; k++)
                                    {
                                        accessibleSubTree.Enqueue(accChild[k] as IAccessible);
                                    }
                                    // Leaves the child loop. The while condition then sees
                                    // foundIAccessible and ends the search after the finally
                                    // releases the current node.
                                    break;
                                }
                                else
                                {
                                    // Only non-matching and later children are queued. The matched child
                                    // leaves the loop without entering the queue, so the drain
                                    // below never releases it.
                                    accessibleSubTree.Enqueue(tempAccIAccessibleChild);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure on one child is logged, and the loop moves on to the
                                // next sibling.
                                msg = string.Format("ERROR : Exception occurred  [{0}] ", Marshal.GetLastWin32Error()) + Environment.NewLine +
                                    "ERROR: " + e.Message + Environment.NewLine +
                                    "STACKTRACE :" + e.StackTrace;

                                logger.LogError(InternalEvent.Error, msg);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures affecting the whole node, such as reading accChildCount or
                        // calling AccessibleChildren, are logged here, and the search continues
                        // with the next queued node.
                        msg = string.Format("ERROR : Exception occurred  [{0}] ", Marshal.GetLastWin32Error()) + Environment.NewLine +
                            "ERROR: " + e.Message + Environment.NewLine +
                            "STACKTRACE :" + e.StackTrace;
                        logger.LogError(InternalEvent.Error, msg);
                    }
                    finally // Always call the ReleaseIAccessibleObject method in the Finally clause to prevent memory leaks
                    {
                        ReleaseIAccessibleObject(ref currIAccessible);
                    }
                }

                // Logged once, after the whole search, whenever nothing matched.
                if (!foundIAccessible)
                {
                    logger.LogDebug(InternalEvent.Accessability, "Searching through new ACCESSBLE sub-tree level.");
                }
                // ret is null when nothing matched. The outer finally still runs before the value
                // reaches the caller.
                return ret;
            }
            catch (Exception e)
            {
                // Catches errors outside the per-node handler and returns ret as it stood at that
                // point.
                msg = string.Format("ERROR : Exception occurred  [{0}] ", Marshal.GetLastWin32Error()) + Environment.NewLine +
                    "ERROR: " + e.Message + Environment.NewLine +
                    "STACKTRACE :" + e.StackTrace;

                logger.LogError(InternalEvent.Error, msg);
                return ret;
            }
            finally
            {
                // Releases every object still queued: unvisited nodes and the siblings queued
                // after a match. Each release has its own try, so one failure does not stop the
                // rest.
                while (accessibleSubTree.Count > 0)
                {
                    try
                    {
                        var tempIAccessible = accessibleSubTree.Dequeue();
                        ReleaseIAccessibleObject(ref tempIAccessible);
                    }
                    catch (Exception e)
                    {
                        msg = string.Format("ERROR : Exception occurred  [{0}] ", Marshal.GetLastWin32Error()) + Environment.NewLine +
                            "ERROR: " + e.Message + Environment.NewLine +
                            "STACKTRACE :" + e.StackTrace;
                        logger.LogError(InternalEvent.Error, msg);
                    }
                }
            }
        }

        /// <summary>
        /// this function gets whether the AccessibleWindow has the desired role and, if given, the desired parent role
        /// </summary>
        /// <param name="accessibleWindow">accessible window</param>
        /// <param name="desiredRole">desired role</param>
        /// <param name="validateValue">require a non-empty value</param>
        /// <param name="desiredParentRole">desired parent role</param>
        /// <returns>found or not</returns>
        private bool HasDesiredRole(IAccessible accessibleWindow, string desiredRole, bool validateValue, string desiredParentRole = "")
        {
            IAccessible parentRoleObject = null;
            bool found = false;
            try
            {
                if (accessibleWindow != null)
                {
                    // The role is compared as whatever text ToString gives for the provider's
                    // value, using case-sensitive ordinal equality. A null role becomes empty
                    // text, which matches only an empty desiredRole.
                    string curObjRole = accessibleWindow.get_accRole(0)?.ToString() ?? string.Empty;

                    // Every later check runs only after the role text matches; otherwise found
                    // stays false.
                    if (curObjRole.Equals(desiredRole))
                    {
                        if (validateValue)
                        {
                            // Child id 0 reads the object's own value. Null and empty both fail
                            // the check.
                            string value = accessibleWindow.get_accValue(0);
                            if (!string.IsNullOrEmpty(value))
                            {
                                found = true;
                            }
                            else
                            {
                                logger.LogInformation(InternalEvent.Accessability, "Found accessible window, but does not support text property.");
                                // Returns at once, so a value failure is final and the parent-role
                                // check is not reached.
                                return false;
                            }
                        }
                        else
                        {
                            found = true;
                        }

                        // With a filter, the parent comparison replaces the true set above, so
                        // found ends true only when both the value check and the parent role pass.
                        if (!string.IsNullOrEmpty(desiredParentRole))
                        {
                            //getting parent object role
                            parentRoleObject = accessibleWindow.accParent as IAccessible;

                            // accParent may be null or not an IAccessible. Both cases count as no
                            // match.
                            if (parentRoleObject != null)
                            {
                                string parentObjRole = parentRoleObject.get_accRole(0)?.ToString() ?? string.Empty;
                                found = parentObjRole.Equals(desiredParentRole);
                            }
                            else
                            {
                                found = false;
                            }
                            // The fetched parent is released here because nothing else holds it.
                            ReleaseIAccessibleObject(ref parentRoleObject);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any COM or cast failure counts as no match, so the searches treat an unreadable
                // object like a non-matching one.
                found = false;
                logger.LogError(InternalEvent.Error, e, "Exception occurred for finding window with name {FileName} and role {FileRole}. Returning false as the window is not found for the combination.");
            }
            return found;
        }


        /// <summary>
        /// this method finds the accessible child from a given accessible parent
        /// </summary>
        /// <param name="parent">given accessible parent</param>
        /// <param name="uiElementName">given child name</param>
        /// <param name="hitCountUnderSubTree">total count</param>
        /// <param name="searchPieces">match by the pieces of the name split at '_'</param>
        /// <returns>found child or null</returns>
        public IAccessible FindChild(IAccessible parent, string uiElementName, int hitCountUnderSubTree, bool searchPieces = false)
        {
            // Reallocated for each node. It only holds the children of the node being processed.
            object[] accChildObjs = null;
            // Passed by ref to every AccessibleChildren call and overwritten each time; its value
            // is not read.
            int childCountActual = 0;

            Queue<AccessibleMatchDetails> accessibleSubTree = null;

            bool found = false;
            string msg = string.Empty;

            IAccessible ret = null;
            try
            {
                // from the root of the accessible object tree
                int totalAccChildrenCount;

                accessibleSubTree = new Queue<AccessibleMatchDetails>();
                // The root is wrapped like any node but is never name-checked. Only nodes reached
                // as children are compared.
                accessibleSubTree.Enqueue(new AccessibleMatchDetails(parent, logger));

                while ((accessibleSubTree.Count != 0) && !found)
                {
                    try
                    {
                        var tempMatchType = default(AccessibleMatchDetails);
                        if (!found)
                        {
                            tempMatchType = accessibleSubTree.Dequeue();
                        }
                        else
                        {
                            break;
                        }

                        try
                        {
                            if (tempMatchType == null || tempMatchType.IAccessible == null)
                            {
                                continue;
                            }

                            // Nodes without children stop here, after a zero-length array has been
                            // allocated.
                            totalAccChildrenCount = tempMatchType.IAccessible.accChildCount;
                            accChildObjs = new object[totalAccChildrenCount];
                            if (totalAccChildrenCount != 0)
                                AccessibleChildren(tempMatchType.IAccessible, 0, totalAccChildrenCount, accChildObjs, ref childCountActual);
                            else
                                continue;

                            foreach (object tempAccChild in accChildObjs)
                            {
                                var accessibleChild = tempAccChild as IAccessible;
                                try
                                {
                                    if (accessibleChild != null)
                                    {
                                        var tempAccMatchType = new AccessibleMatchDetails(accessibleChild, logger);

                                        // Counts come from the parent's details, not from earlier
                                        // siblings, so hits add up only along one path. Two
                                        // matching siblings each start from their parent's count.
                                        tempAccMatchType.TotalMatchesInSubTree = tempMatchType.TotalMatchesInSubTree;
                                        tempAccMatchType.DistanceFromFirstMatch = tempMatchType.DistanceFromFirstMatch;

                                        // The bool result is ignored, and only found decides. A
                                        // failed check leaves found false, so the child is still
                                        // queued.
                                        CheckIAccessibleProps(hitCountUnderSubTree, ref tempAccMatchType, tempMatchType, uiElementName,
                                                searchPieces, out found);

                                        if (found)
                                        {
                                            // The matched IAccessible is returned. Its details
                                            // wrapper is never queued, so neither the node finally
                                            // nor the drain disposes it.
                                            ret = accessibleChild;
                                            logger.LogInformation(InternalEvent.Accessability, "Found matching element, distance {ChildIDistanceFromMatch}, totalMatches {totalSearch}",
                                                tempAccMatchType.DistanceFromFirstMatch, tempAccMatchType.TotalMatchesInSubTree);
                                            // The later siblings are queued so that the drain below releases them.
                                            for (int k = Array.IndexOf(accChildObjs, tempAccChild) + 1; k < accChildObjs.Length; k++)
                                            {
                                                accessibleSubTree.Enqueue(new AccessibleMatchDetails(accChildObjs[k] as IAccessible, logger));
                                            }
                                            break;
                                        }
                                        // A non-matching child, or a matching one whose path count
                                        // has not yet reached the target, is queued so its own
                                        // children are searched with its updated counts.
                                        accessibleSubTree.Enqueue(tempAccMatchType);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A failure on one child is logged, and the remaining siblings
                                    // are still examined.
                                    msg = string.Format("ERROR : Exception occured when looking for element [{0}] ", Marshal.GetLastWin32Error());
                                    logger.LogWarning(InternalEvent.Error, e, msg);
                                }
                            }
                        }
                        finally
                        {
                            if (tempMatchType != null)
                            {
                                // Disposes the details of the node whose children were just
                                // fetched. Its IAccessible children live on in their own wrappers
                                // in the queue.
                                tempMatchType.Dispose();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures in dequeueing or in the node's finally are logged, and the loop
                        // continues with the next queued node.
                        msg = string.Format("ERROR : Exception occured when looking for element [{0}] ", Marshal.GetLastWin32Error());
                        logger.LogWarning(InternalEvent.Error, e, msg);
                    }
                }

                if (!found)
                {
                    logger.LogInformation(InternalEvent.Accessability, "Searching through new ACCESSBLE sub-tree level...");
                }
            }
            catch (Exception e)
            {
                msg = string.Format("ERROR : Exception occured when looking for element [{0}] ", Marshal.GetLastWin32Error());
                logger.LogError(InternalEvent.Error, e, msg);
            }
            finally
            {
                // Disposes every wrapper still queued, whether unvisited or queued after a match.
                // Each Dispose has its own try, so one failure does not stop the rest.
                while (accessibleSubTree.Count > 0)
                {
                    try
                    {
                        AccessibleMatchDetails tempDispose = accessibleSubTree.Dequeue();
                        tempDispose.Dispose();
                    }
                    catch (Exception e)
                    {
                        msg = string.Format("ERROR : Exception occured when looking for element [{0}] ", Marshal.GetLastWin32Error());
                        logger.LogError(InternalEvent.Error, e, msg);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// this method checks whether the accessible properties match
        /// </summary>
        /// <param name="hitCountUnderSubTree">total count</param>
        /// <param name="childDetails">the child's match details, updated in place</param>
        /// <param name="elementName">given name</param>
        /// <param name="parentDetails">the parent's match details</param>
        /// <param name="searchPieces">given search pieces</param>
        /// <param name="found">found or not</param>
        /// <returns>false when an object is missing or the check failed, otherwise true</returns>
        private bool CheckIAccessibleProps(int hitCountUnderSubTree, ref AccessibleMatchDetails childDetails, AccessibleMatchDetails parentDetails, string elementName, bool searchPieces, out bool found)
        {
            string curObjName = string.Empty;
            bool ret = true;
            found = false;

            string msg = string.Empty;

            try
            {
                if (childDetails != null && parentDetails != null)
                {
                    if (childDetails.IAccessible != null && parentDetails.IAccessible != null)
                    {
                        // Child id 0 reads the object's own name. A null name becomes empty text
                        // so the string checks below cannot throw on it.
                        curObjName = childDetails.IAccessible.get_accName(0);
                        curObjName = curObjName ?? string.Empty;

                        bool matched;
                        // Piece mode needs both searchPieces and an elementName containing
                        // ApplicationConstants.COMPLETIONS. Otherwise a case-sensitive substring
                        // test is used, and an empty elementName matches every name.
                        if (searchPieces && elementName.Contains(ApplicationConstants.COMPLETIONS))
                        {
                            // Only the first two pieces split at '_' are used. With pieces "ab"
                            // and "cd", the name "ab 12 cd" matches but "12 ab cd" does not. An
                            // elementName without '_' makes index 1 throw, which the catch turns
                            // into ret false.
                            string pieceOfElementName = elementName.Split('_')[0];
                            string pieceOfElementName2 = elementName.Split('_')[1];

                            matched = curObjName.StartsWith(pieceOfElementName) && curObjName.EndsWith(pieceOfElementName2);
                        }
                        else
                        {
                            matched = curObjName.Contains(elementName);
                        }

                        if (matched)
                        {
                            // Each match adds one to the count inherited from the parent.
                            childDetails.TotalMatchesInSubTree = childDetails.TotalMatchesInSubTree + 1;

                            // The first match on a path leaves the distance unchanged, and each
                            // later match adds one.
                            if (childDetails.TotalMatchesInSubTree > 1)
                            {
                                childDetails.DistanceFromFirstMatch = childDetails.DistanceFromFirstMatch + 1;
                            }

                            // found is set only at the node whose own match brings the count
                            // exactly to the target, so the returned node is itself a match.
                            if (hitCountUnderSubTree == childDetails.TotalMatchesInSubTree)
                            {
                                found = true;
                            }
                        }
                        else if (childDetails.TotalMatchesInSubTree >= 1)
                        {
                            // A non-match after the first hit sets the distance to 1 instead of
                            // adding to it.
                            childDetails.DistanceFromFirstMatch = 1;
                        }
                    }
                    else
                    {
                        // Missing objects give ret false with found false, so FindChild still
                        // queues the child.
                        ret = false;
                    }
                }
                else
                {
                    ret = false;
                }
            }
            catch (Exception e)
            {
                ret = false;
                msg = string.Format("ERROR : Exception occured when looking for element [{0}] ", Marshal.GetLastWin32Error());
                logger.LogWarning(e, msg);
            }
            return ret;
        }

        /// <summary>
        /// Generic IA property getter
        /// </summary>
        /// <typeparam name="T">type</typeparam>
        /// <param name="propertyValue">value</param>
        /// <param name="desiredPropertyType">desired property</param>
        /// <param name="iAccessibleObj">accessible object</param>
        /// <param name="iAccessibleChild">accessible child</param>
        /// <param name="useChild">use child or not</param>
        /// <returns>retrieved successfully or not</returns>
        public bool GetIAccessiblePropertyValue<T>(out T propertyValue, IAccessibleProperty desiredPropertyType, IAccessible iAccessibleObj, object iAccessibleChild = null, bool useChild = true)
        {
            bool ret = false;
            try
            {
                string acc = string.Empty;
                switch (desiredPropertyType)
                {
                    case IAccessibleProperty.AccDefaultAction:
                        propertyValue = default;
                        logger.LogWarning("VELTEVIK doesn't support this action.");
                        return ret;
                    case IAccessibleProperty.AccDescription:
                        // With useChild the given child id selects the element. Without it the
                        // child argument is left out of the call.
                        if (useChild)
                        {
                            acc = iAccessibleObj.get_accDescription(iAccessibleChild);
                        }
                        else
                        {
                            acc = iAccessibleObj.get_accDescription();
                        }
                        // Convert.ChangeType turns the string into T. A null string converts to
                        // null for a reference type, and a T the string cannot convert to throws
                        // into the catch below.
                        propertyValue = (T)Convert.ChangeType(acc, typeof(T));
                        break;
                    case IAccessibleProperty.AccName:
                        if (useChild)
                        {
                            acc = iAccessibleObj.get_accName(iAccessibleChild);
                        }
                        else
                        {
                            acc = iAccessibleObj.get_accName();
                        }
                        propertyValue = (T)Convert.ChangeType(acc, typeof(T));
                        break;
                    case IAccessibleProperty.AccRole:
                        if (useChild)
                        {
                            // The role is unboxed straight to T, so the cast succeeds only when
                            // the boxed value can be unboxed to T. Otherwise InvalidCastException
                            // sends the method to the catch, which returns false.
                            propertyValue = (T)(object)iAccessibleObj.get_accRole(iAccessibleChild);
                        }
                        else
                        {
                            propertyValue = (T)(object)iAccessibleObj.get_accRole();
                        }
                        break;
                    case IAccessibleProperty.AccState:
                        if (useChild)
                        {
                            // State is unboxed the same way as role.
                            propertyValue = (T)(object)iAccessibleObj.get_accState(iAccessibleChild);
                        }
                        else
                        {
                            propertyValue = (T)(object)iAccessibleObj.get_accState();
                        }
                        break;
                    case IAccessibleProperty.AccValue:
                        if (useChild)
                        {
                            acc = iAccessibleObj.get_accValue(iAccessibleChild);
                        }
                        else
                        {
                            acc = iAccessibleObj.get_accValue();
                        }
                        propertyValue = (T)Convert.ChangeType(acc, typeof(T));
                        break;
                    default:
                        {
                            propertyValue = default;
                            logger.LogWarning(InternalEvent.Error, "VELTEVIK doesn't support the property {Name} and or provided type {Type} is incorrect.", desiredPropertyType.ToString(), typeof(T).Name);
                            return ret;
                        }
                }
                // Reached only for supported properties after a successful read and conversion.
                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                propertyValue = default;
                logger.LogError(InternalEvent.Error, e, "Exception occurred for getting IAccessible property {Name} with the generic type provided as {Type}." +
                    " So, IA property value couldn't be retrieved. ", desiredPropertyType.ToString(), typeof(T).Name);
            }
            return ret;
        }

        /// <summary>
        /// this method retreives Accessible property value of specified type
        /// </summary>
        /// <typeparam name="T">generic type</typeparam>
        /// <param name="desiredPropertyType">desired property</param>
        /// <param name="iAccessibleObj">accessible object</param>
        /// <param name="iAccessibleChild">accessible child</param>
        /// <param name="useChild">use child</param>
        /// <returns>value</returns>
        public T GetIAccessiblePropertyValue<T>(IAccessibleProperty desiredPropertyType, IAccessible iAccessibleObj, object iAccessibleChild = null, bool useChild = true)
        {
            T ret = default;
            try
            {
                string acc = string.Empty;
                switch (desiredPropertyType)
                {
                    case IAccessibleProperty.AccDefaultAction:
                        // Unlike the out overload, this case breaks out and returns default(T)
                        // without logging an error.
                        logger.LogWarning("VELTEVIK doesn't support this action.");
                        break;
                    case IAccessibleProperty.AccDescription:
                        if (useChild)
                        {
                            acc = iAccessibleObj.get_accDescription(iAccessibleChild);
                        }
                        else
                        {
                            acc = iAccessibleObj.get_accDescription();
                        }
                        ret = (T)Convert.ChangeType(acc, typeof(T));
                        break;
                    case IAccessibleProperty.AccName:
                        if (useChild)
                        {
                            acc = iAccessibleObj.get_accName(iAccessibleChild);
                        }
                        else
                        {
                            acc = iAccessibleObj.get_accName();
                        }
                        ret = (T)Convert.ChangeType(acc, typeof(T));
                        break;
                    case IAccessibleProperty.AccRole:
                        if (useChild)
                        {
                            ret = (T)(object)iAccessibleObj.get_accRole(iAccessibleChild);
                        }
                        else
                        {
                            ret = (T)(object)iAccessibleObj.get_accRole();
                        }
                        break;
                    case IAccessibleProperty.AccState:
                        if (useChild)
                        {
                            ret = (T)(object)iAccessibleObj.get_accState(iAccessibleChild);
                        }
                        else
                        {
                            ret = (T)(object)iAccessibleObj.get_accState();
                        }
                        break;
                    case IAccessibleProperty.AccValue:
                        if (useChild)
                        {
                            acc = iAccessibleObj.get_accValue(iAccessibleChild);
                        }
                        else
                        {
                            acc = iAccessibleObj.get_accValue();
                        }
                        ret = (T)Convert.ChangeType(acc, typeof(T));
                        break;
                    default:
                        {
                            ret = default;
                            logger.LogWarning(InternalEvent.Error, "VELTEVIK doesn't support the property {Name} and or provided type {Type} is incorrect.", desiredPropertyType.ToString(), typeof(T).Name);
                            return ret;
                        }
                }
            }
            catch (Exception e)
            {
                ret = default;
                logger.LogError(InternalEvent.Error, e, "Exception occurred for getting IAccessible property {Name} with the generic type provided as {Type}." +
                    " So, IA property value couldn't be retrieved. ", desiredPropertyType.ToString(), typeof(T).Name);
            }
            return ret;
        }

        /// <summary>
        /// this method converts the accessible property to string value
        /// </summary>
        /// <param name="iAccessibleObj">acc obj</param>
        /// <param name="iAccessibleChild">acc child</param>
        /// <param name="useChild">use child or not</param>
        /// <returns>found string or empty string</returns>
        public string GetIAccessibleToString(IAccessible iAccessibleObj, object iAccessibleChild = null, bool useChild = false)
        {
            string retVal = string.Empty;
            try
            {
                string acc = string.Empty, desc, value;
                AccRoles role;
                AccStates state;

                desc = string.Empty;
                value = string.Empty;
                role = default;
                state = default;

                // Each call infers T from its out variable: string for name, value and
                // description, and AccRoles and AccStates for role and state. The bool results are
                // ignored.
                GetIAccessiblePropertyValue(out acc, IAccessibleProperty.AccName, iAccessibleObj, iAccessibleChild, useChild);
                GetIAccessiblePropertyValue(out value, IAccessibleProperty.AccValue, iAccessibleObj, iAccessibleChild, useChild);
                GetIAccessiblePropertyValue(out desc, IAccessibleProperty.AccDescription, iAccessibleObj, iAccessibleChild, useChild);
                GetIAccessiblePropertyValue(out role, IAccessibleProperty.AccRole, iAccessibleObj, iAccessibleChild, useChild);
                GetIAccessiblePropertyValue(out state, IAccessibleProperty.AccState, iAccessibleObj, iAccessibleChild, useChild);
                // Null strings concatenate as empty text. For example, with name OK and no value
                // or description, the line starts "Name: OK Value:  Desc:  Role:" followed by the
                // role and state text.
                retVal = "Name: " + acc +
                                " Value: " + value +
                                " Desc: " + desc +
                                " Role: " + role.ToString() +
                                " State: " + state.ToString();
            }
            catch (Exception e)
            {
                logger.LogWarning(InternalEvent.Error, e, "Exception occurred while collecting accessible object's property value");
            }
            return retVal;
        }


        /// <summary>
        /// this method releases IAccessible object from memory
        /// </summary>
        /// <param name="iAccessibleObj">obj to be released</param>
        /// <returns>realesed or not</returns>
        public bool ReleaseIAccessibleObject(ref IAccessible iAccessibleObj)
        {
            bool ret = false;
            try
            {
                if (iAccessibleObj != null)
                {
                    if (Marshal.IsComObject(iAccessibleObj))
                    {
                        // ReleaseComObject decrements the runtime wrapper's reference count. Any
                        // other variable holding the same wrapper cannot be used once the count
                        // reaches zero.
                        Marshal.ReleaseComObject(iAccessibleObj);
                        iAccessibleObj = null;
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                ret = false;
                logger.LogError(InternalEvent.Error, e, "Failed to release IAccessible object : " + MethodBase.GetCurrentMethod().Name);
            }
            return ret;
        }

        /// <summary>
        /// Method gets HWND handle and PID process ID of certain process
        /// </summary>
        /// <param name="applicationName">Process name</param>
        /// <returns>HWND and PID </returns>
        public (IntPtr, int) GetHwndAndProcId(string applicationName)
        {
            var ret = (IntPtr.Zero, 0);

            // GetProcessesByName takes the process name without the .exe extension. A null
            // applicationName throws here, outside any try.
            Process[] procs = Process.GetProcessesByName(applicationName.ToLower());

            foreach (var item in procs)
            {
                // A process with no main window has an empty title, so instances without a titled
                // main window are passed over.
                if (item.MainWindowTitle.Length > 0)
                {
                    ret = (item.MainWindowHandle, item.Id);
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// this method set the accessability mode
        /// </summary>
        /// <param name="windowHandle">active window handle</param>
        /// <param name="modeValue">mode value</param>
        public void SetAccessibilityMode(IntPtr windowHandle, bool modeValue)
        {
            int param;
            if (modeValue)
            {
                param = 1;
            }
            else
            {
                param = 0;
            }

            // False means the message was not queued. The last Win32 error text is logged and
            // nothing is thrown.
            if (user32.PostMessage(windowHandle, WM_GETOBJECT, new IntPtr(param), new IntPtr(param)) == false)
            {
                logger.LogError(InternalEvent.Error, "Could not post EVENT_OBJECT_SHOW message !!! : {lastError}", kernel32.GetLastErrorMessage());
            }
        }
    }
}
