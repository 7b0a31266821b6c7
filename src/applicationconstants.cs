namespace VELTEVIK.Infrastructure.Accessibility
{
    /// <summary>
    /// Constants shared by the accessibility searches.
    /// </summary>
    internal static class ApplicationConstants
    {
        /// <summary>
        /// The separator of the pieces of an element name, as in "Open_File".
        /// </summary>
        public const string COMPLETIONS = "_";
    }
}
