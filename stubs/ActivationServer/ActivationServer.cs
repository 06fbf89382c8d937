// Stand-in for the maker's licence activation server, which can't be had here. It is compiled
// into TABS for License, and, as the real server would for any key it has not issued, it refuses
// every key: it confirms no terms.
namespace TABS.MailCarrier.AuxLib
{
    internal static class ActivationServer
    {
        /// <summary>The terms of the key as the server knows them; null: not confirmed.</summary>
        public static License.LicenseInfo Confirm(string key)
        {
            return null;
        }
    }
}
