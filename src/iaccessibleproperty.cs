namespace VELTEVIK.Infrastructure.Accessibility
{
    /// <summary>
    /// The properties of an accessible object that the helper can read.
    /// </summary>
    public enum IAccessibleProperty
    {
        AccDefaultAction,
        AccDescription,
        AccName,
        AccRole,
        AccState,
        AccValue,
    }
}
