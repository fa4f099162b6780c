namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies missing member handling options for the <see cref="JsonSerializer"/>.
    /// </summary>
    public enum MissingMemberHandling
    {
        /// <summary>
        /// Ignore is 0, so it is the default handling.
        /// </summary>
        Ignore = 0,
        Error = 1,
    }
}
