using System;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// The user licence: the key kept in McGlobalConfig as LicenseKey, 21 letters and digits
    /// (dashes are ignored), whose terms (its type and number of users) the maker's activation
    /// server confirms. Accounts can be added while their number is below the licensed one.
    /// </summary>
    public class License
    {
        public class LicenseInfo
        {
            public bool Valid;
            public string LicenseName = "";
            public int PermitCount;
        }

        private readonly string _connString;

        public License(string connString)
        {
            _connString = connString;
        }

        /// <summary>The terms of a key; not Valid unless the activation server confirms them.</summary>
        public LicenseInfo GetLicenseInfo(string key)
        {
            key = (key ?? "").Replace("-", "").ToUpperInvariant();
            if (key.Length != 21)
            {
                return new LicenseInfo();
            }
            foreach (char c in key)
            {
                if (!char.IsLetterOrDigit(c))
                {
                    return new LicenseInfo();
                }
            }
            return ActivationServer.Confirm(key) ?? new LicenseInfo();
        }

        public bool CanCreateUser()
        {
            using (SqlConnection conn = new SqlConnection(_connString))
            {
                conn.Open();
                string key;
                Mcsp.McGlobalConfigGetValue(conn, "LicenseKey", out key);
                LicenseInfo info = GetLicenseInfo(key);
                return info.Valid && Mcsp.McDomainUserCount(conn) < info.PermitCount;
            }
        }
    }
}
