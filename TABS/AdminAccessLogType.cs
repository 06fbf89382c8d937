namespace TABS
{
    /// <summary>Operation codes of the administrators' access log (McAdminAccessLog.al_operation).</summary>
    public enum AdminAccessLogType
    {
        MODIFY_CONFIGURATION = 9,
    }
}
