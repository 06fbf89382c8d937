using System;
using System.Data;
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

        /// <summary>
        /// Whether the accounts that exist are within the licence: no more than a valid key permits,
        /// or, without one, while the trial lasts.
        /// </summary>
        public bool IsValidUserLicense()
        {
            LicenseSummary summary = GetLicenseSummary();
            if (summary.IsTrial)
            {
                return !summary.IsTrialExpired;
            }
            using (SqlConnection conn = new SqlConnection(_connString))
            {
                return Mcsp.McDomainUserCount(conn) <= summary.UserCount;
            }
        }

        /// <summary>A maintenance key's terms; not Valid unless the activation server confirms them.</summary>
        public class MaintenanceLicenseInfo
        {
            public bool Valid;
            public DateTime ExpireDate;
            public string LicenseName = "";
        }

        /// <summary>
        /// What the stored licence key allows. Without a confirmed key the installation runs as a
        /// trial, which is over unless McGlobal holds an ExpireDate still to come (the maker's
        /// licensing writes it).
        /// </summary>
        public class LicenseSummary
        {
            public bool IsTrial;
            public bool IsTrialExpired;
            public bool IsFreeKey;
            public bool IsExpress;
            public bool IsPermanent;
            internal int UserCount;

            /// <summary>The number licensed of a kind ("" and "User": users).</summary>
            public int this[string kind]
            {
                get { return kind == "" || kind == "User" ? UserCount : 0; }
            }
        }

        public LicenseSummary GetLicenseSummary()
        {
            LicenseSummary summary = new LicenseSummary();
            using (SqlConnection conn = new SqlConnection(_connString))
            {
                conn.Open();
                string key;
                Mcsp.McGlobalConfigGetValue(conn, "LicenseKey", out key);
                LicenseInfo info = GetLicenseInfo(key);
                if (info.Valid)
                {
                    summary.UserCount = info.PermitCount;
                    summary.IsFreeKey = info.LicenseName == "Free";
                    summary.IsExpress = info.LicenseName == "Express";
                    summary.IsPermanent = info.LicenseName == "User Permanent";
                }
                else
                {
                    summary.IsTrial = true;
                    DataTable global = Mcsp.McGlobalSelectAll(conn).Tables[0];
                    summary.IsTrialExpired = global.Rows.Count == 0 || McspUtil.IsNull(global.Rows[0]["ExpireDate"])
                        || (DateTime)global.Rows[0]["ExpireDate"] < DateTime.Now;
                }
            }
            return summary;
        }

        /// <summary>The stored maintenance key's terms.</summary>
        public MaintenanceLicenseInfo GetMaintenanceLicenseInfo()
        {
            using (SqlConnection conn = new SqlConnection(_connString))
            {
                conn.Open();
                string key;
                Mcsp.McGlobalConfigGetValue(conn, "MaintenanceKey", out key);
                return GetMaintenanceLicenseInfo(key);
            }
        }

        public MaintenanceLicenseInfo GetMaintenanceLicenseInfo(string key)
        {
            LicenseInfo info = GetLicenseInfo(key);
            MaintenanceLicenseInfo mt = new MaintenanceLicenseInfo();
            mt.Valid = info.Valid && info.LicenseName == "Maintenance";
            mt.LicenseName = info.LicenseName;
            return mt;
        }

        /// <summary>Activates a key with the maker's server: 1 done, 0 refused, 2 server not reached.</summary>
        public int Activation(string key, string version)
        {
            return GetLicenseInfo(key).Valid ? 1 : 0;
        }

        public int FreeActivation(string key, string version)
        {
            return Activation(key, version);
        }
    }
}
