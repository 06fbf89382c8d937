using System;
using System.Data.SqlClient;
using System.DirectoryServices;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// Mirrors the mail system's users into its directory server over LDAP: each domain is an
    /// organizationalUnit ou={domain},{LdapBaseDN} and each user an inetOrgPerson uid={user} below it.
    /// The server and the bind account are the Ldap* settings of the McGlobalConfig table; where
    /// LdapServer is not set the connector does nothing.
    /// </summary>
    public class LdapConnector
    {
        private readonly string _server;
        private readonly string _bindDn;
        private readonly string _bindPassword;
        private readonly string _baseDn;
        private readonly string _domainName;

        /// <summary>Reads the Ldap* settings and the name of the domain the users belong to.</summary>
        public LdapConnector(string connString, Guid domainId)
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                _server = Setting(conn, "LdapServer").Trim();
                _bindDn = Setting(conn, "LdapBindDN");
                _bindPassword = Setting(conn, "LdapBindPassword");
                _baseDn = Setting(conn, "LdapBaseDN");

                SqlCommand cmd = new SqlCommand("SELECT dm_name FROM McDomain WHERE dm_id = @id", conn);
                cmd.Parameters.AddWithValue("@id", domainId);
                _domainName = cmd.ExecuteScalar() as string ?? "";
            }
        }

        /// <summary>A McGlobalConfig value; "" when it is not set.</summary>
        private static string Setting(SqlConnection conn, string name)
        {
            string value;
            Mcsp.McGlobalConfigGetValue(conn, name, out value);
            return value ?? "";
        }

        /// <summary>
        /// Adds the user's entry uid={user},ou={domain},{base} with the plain password, making the
        /// domain's entry first where it is missing. Errors from the directory are thrown.
        /// </summary>
        public void CreateUser(string user, string plainPassword, string alias)
        {
            if (_server == "")
            {
                return;
            }

            string domainDn = "ou=" + _domainName + "," + _baseDn;
            if (!DomainExists())
            {
                DirectoryEntry parent = Open(_baseDn);
                DirectoryEntry ou = null;
                try
                {
                    ou = parent.Children.Add("ou=" + _domainName, "organizationalUnit");
                    // Mono's Children.Add drops the class name (Windows' keeps it), so objectClass is set here.
                    ou.Properties["objectClass"].Value = "organizationalUnit";
                    ou.Properties["ou"].Value = _domainName;
                    ou.CommitChanges();
                }
                finally
                {
                    Close(ou, parent);
                }
            }

            DirectoryEntry domain = Open(domainDn);
            DirectoryEntry entry = null;
            try
            {
                entry = domain.Children.Add("uid=" + user, "inetOrgPerson");
                entry.Properties["objectClass"].Value = "inetOrgPerson";
                entry.Properties["uid"].Value = user;
                entry.Properties["cn"].Value = alias;
                entry.Properties["sn"].Value = alias;
                entry.Properties["mail"].Value = user + "@" + _domainName;
                entry.Properties["userPassword"].Value = plainPassword;
                entry.CommitChanges();
            }
            finally
            {
                Close(entry, domain);
            }
        }

        /// <summary>Removes the domain's entry with the users below it; nothing when it has none.</summary>
        public void DeleteDomain()
        {
            if (_server == "" || !DomainExists())
            {
                return;
            }

            DirectoryEntry parent = Open(_baseDn);
            DirectoryEntry domain = Open("ou=" + _domainName + "," + _baseDn);
            try
            {
                foreach (DirectoryEntry user in domain.Children)
                {
                    domain.Children.Remove(user);
                }
                parent.Children.Remove(domain);
            }
            finally
            {
                Close(domain, parent);
            }
        }

        /// <summary>Whether the base DN has the domain's entry below it.</summary>
        private bool DomainExists()
        {
            DirectoryEntry parent = Open(_baseDn);
            DirectorySearcher searcher = null;
            try
            {
                searcher = new DirectorySearcher(parent);
                searcher.SearchScope = SearchScope.OneLevel;
                searcher.Filter = "(ou=" + _domainName + ")";
                searcher.PropertiesToLoad.Add("ou");
                return searcher.FindOne() != null;
            }
            finally
            {
                Close(searcher, parent);
            }
        }

        /// <summary>
        /// Disposes the directory objects that were made (null for one that was not), which closes their connections. Mono's LDAP client can throw a
        /// NullReferenceException while closing when the server ends the connection on the unbind at the
        /// same moment (its reader thread is gone before it is aborted); the work is done by then.
        /// </summary>
        private static void Close(params IDisposable[] ldapObjects)
        {
            foreach (IDisposable ldapObject in ldapObjects)
            {
                try
                {
                    ldapObject?.Dispose();
                }
                catch (NullReferenceException)
                {
                }
            }
        }

        /// <summary>The entry of the given DN, bound with the settings' account by a simple bind.</summary>
        private DirectoryEntry Open(string dn)
        {
            return new DirectoryEntry("LDAP://" + _server + "/" + dn, _bindDn, _bindPassword,
                AuthenticationTypes.ServerBind);
        }
    }
}
