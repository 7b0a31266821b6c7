namespace VELTEVIK.Logging
{
    /// <summary>
    /// The logging category of the VELTEVIK libraries: their loggers are ILogger&lt;VELTEVIKLogger&gt;.
    /// </summary>
    public sealed class VELTEVIKLogger
    {
    }
}
