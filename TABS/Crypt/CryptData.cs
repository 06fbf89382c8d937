using System;
using System.Globalization;

namespace TABS.MailCarrier.Crypt
{
    /// <summary>Encrypted tokens handed to client components.</summary>
    public static class CryptData
    {
        /// <summary>
        /// The key the photo uploader component gets: the time window it may run in (UTC, from and
        /// to), encrypted as CryptPassword does.
        /// </summary>
        public static string Encrypt4PSX(DateTime from, DateTime to)
        {
            return CryptPassword.Encrypt(from.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "|"
                + to.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
        }
    }
}
