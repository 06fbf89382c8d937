namespace TABS.MailCarrier.SvcLib
{
    /// <summary>
    /// The service names of the mail system's servers, as the snap-in's server nodes give them.
    /// The services themselves (Windows services) are not part of this suite.
    /// </summary>
    public static class ServiceNames
    {
        public const string SmtpReceive = "mce7smtpr";
        public const string Archive = "mce7archive";
    }
}
