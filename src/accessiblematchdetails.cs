using System;
using System.Runtime.InteropServices;

using Microsoft.Extensions.Logging;

using VELTEVIK.Logging;
using IAccessible = global::Accessibility.IAccessible;

namespace VELTEVIK.Infrastructure.Accessibility
{
    /// <summary>
    /// An accessible object queued by FindChild, with the matches counted along its path from the root.
    /// </summary>
    internal class AccessibleMatchDetails : IDisposable
    {
        private readonly ILogger<VELTEVIKLogger> logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessibleMatchDetails"/> class.
        /// </summary>
        /// <param name="accessible">The accessible object</param>
        /// <param name="_log">The VELTEVIK Logging.</param>
        public AccessibleMatchDetails(IAccessible accessible, ILogger<VELTEVIKLogger> _log)
        {
            IAccessible = accessible;
            logger = _log;
        }

        /// <summary>
        /// The accessible object.
        /// </summary>
        public IAccessible IAccessible { get; private set; }

        /// <summary>
        /// The matches along the path from the root to this object.
        /// </summary>
        public int TotalMatchesInSubTree { get; set; }

        /// <summary>
        /// The distance from the first match on the path.
        /// </summary>
        public int DistanceFromFirstMatch { get; set; }

        /// <summary>
        /// Releases the accessible object when it is a COM object.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (IAccessible != null && Marshal.IsComObject(IAccessible))
                {
                    Marshal.ReleaseComObject(IAccessible);
                    IAccessible = null;
                }
            }
            catch (Exception e)
            {
                logger.LogError(InternalEvent.Error, e, "Failed to release IAccessible object : " + nameof(Dispose));
            }
        }
    }
}
