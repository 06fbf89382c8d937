namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// Operation codes of the administrators' access log (McAdminAccessLog.al_operation) for the
    /// snap-in's changes: Info is the code the web admin writes for domain changes.
    /// </summary>
    internal static class LogLevel
    {
        public const int Info = 9;
    }
}
