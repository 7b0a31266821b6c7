using Microsoft.Extensions.Logging;

namespace VELTEVIK.Logging
{
    /// <summary>
    /// The event IDs that VELTEVIK log entries carry.
    /// </summary>
    public static class InternalEvent
    {
        /// <summary>
        /// An error or a failed call.
        /// </summary>
        public static readonly EventId Error = new EventId(1, nameof(Error));

        /// <summary>
        /// Progress of the accessibility searches.
        /// </summary>
        public static readonly EventId Accessability = new EventId(2, nameof(Accessability));
    }
}
