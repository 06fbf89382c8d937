using System;
using System.Data;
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
        private readonly string _connString;

        /// <summary>Reads the Ldap* settings and the name of the domain the users belong to.</summary>
        public LdapConnector(string connString, Guid domainId)
        {
            _connString = connString;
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

        /// <summary>Sets the name and password of the user's entry; a missing entry is made.</summary>
        public void ModifyUser(string user, string plainPassword, string alias)
        {
            if (_server == "")
            {
                return;
            }
            DirectoryEntry entry = Find(user);
            if (entry == null)
            {
                CreateUser(user, plainPassword, alias);
                return;
            }
            try
            {
                entry.Properties["cn"].Value = alias;
                entry.Properties["sn"].Value = alias;
                entry.Properties["userPassword"].Value = plainPassword;
                entry.CommitChanges();
            }
            finally
            {
                Close(entry);
            }
        }

        /// <summary>Removes the entry of the account (by its id in the database), if it has one.</summary>
        public void DeleteUser(Guid duId)
        {
            if (_server == "")
            {
                return;
            }
            DataTable rows;
            using (SqlConnection conn = new SqlConnection(_connString))
            {
                rows = Mcsp.McDomainUserSelectById(conn, duId).Tables[0];
            }
            if (rows.Rows.Count > 0)
            {
                DeleteUser((string)rows.Rows[0]["du_userId"]);
            }
        }

        /// <summary>Removes the user's (or mailing list's) entry, if it has one.</summary>
        public void DeleteUser(string user)
        {
            if (_server == "")
            {
                return;
            }
            DirectoryEntry entry = Find(user);
            if (entry == null)
            {
                return;
            }
            try
            {
                entry.DeleteTree();
            }
            finally
            {
                Close(entry);
            }
        }

        /// <summary>
        /// Makes the entry ou={address book id},ou={domain},{base} that a shared address book's
        /// contacts are synchronised under (the domain's entry must exist).
        /// </summary>
        public void CreateShareAddressBook(Guid addrbookId)
        {
            if (_server == "")
            {
                return;
            }
            DirectoryEntry domain = Open("ou=" + _domainName + "," + _baseDn);
            DirectoryEntry ou = null;
            try
            {
                ou = domain.Children.Add("ou=" + addrbookId, "organizationalUnit");
                ou.Properties["objectClass"].Value = "organizationalUnit";
                ou.Properties["ou"].Value = addrbookId.ToString();
                ou.CommitChanges();
            }
            finally
            {
                Close(ou, domain);
            }
        }

        /// <summary>Removes a shared address book's entry with the contacts below it.</summary>
        public void DeleteShareAddressBook(Guid addrbookId)
        {
            if (_server == "")
            {
                return;
            }
            DirectoryEntry entry = Open("ou=" + addrbookId + ",ou=" + _domainName + "," + _baseDn);
            try
            {
                entry.DeleteTree();
            }
            finally
            {
                Close(entry);
            }
        }

        /// <summary>The user's entry below the domain's; null when there is none.</summary>
        private DirectoryEntry Find(string user)
        {
            DirectoryEntry domain = Open("ou=" + _domainName + "," + _baseDn);
            DirectorySearcher searcher = null;
            try
            {
                searcher = new DirectorySearcher(domain);
                searcher.SearchScope = SearchScope.OneLevel;
                searcher.Filter = "(uid=" + user + ")";
                SearchResult found = searcher.FindOne();
                return found == null ? null : Open("uid=" + user + ",ou=" + _domainName + "," + _baseDn);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return null;
            }
            finally
            {
                Close(searcher, domain);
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
