using System;
using TABS.MailCarrier.AuxLib;
using Xunit;

namespace Tests.Tools
{
    public class LdapConnectorTests
    {
        [Fact]
        public void CreateUserAddsTheEntryOnlyWhereADirectoryServerIsSet()
        {
            string db = NewDomainDatabase(out Guid domainId, "LdapServer", "127.0.0.1:" + Ldap.Port);
            var connector = new LdapConnector(SqlServer.ConnString(db), domainId);
            connector.CreateUser("alice", "pw1", "Alice A");
            connector.CreateUser("carol", "pw3", "Carol C");

            string entry = Ldap.Entry("uid=alice,ou=example.com," + Ldap.BaseDN);
            Assert.Contains("objectClass: inetOrgPerson", entry);
            Assert.Contains("mail: alice@example.com", entry);
            Assert.Contains("cn: Alice A", entry);
            Assert.Contains("objectClass: organizationalUnit", Ldap.Entry("ou=example.com," + Ldap.BaseDN));
            Assert.Contains("mail: carol@example.com", Ldap.Entry("uid=carol,ou=example.com," + Ldap.BaseDN));

            string unset = NewDomainDatabase(out Guid otherId);
            new LdapConnector(SqlServer.ConnString(unset), otherId).CreateUser("bob", "pw2", "Bob B");
            Assert.Equal("", Ldap.Entry("uid=bob,ou=example.com," + Ldap.BaseDN));
        }

        [Fact]
        public void DeleteDomainRemovesTheDomainEntryWithItsUsers()
        {
            string db = NewDomainDatabase(out Guid domainId, "LdapServer", "127.0.0.1:" + Ldap.Port);
            var connector = new LdapConnector(SqlServer.ConnString(db), domainId);
            connector.CreateUser("dave", "pw4", "Dave D");
            connector.DeleteDomain();
            Assert.Equal("", Ldap.Entry("uid=dave,ou=example.com," + Ldap.BaseDN));
            Assert.Equal("", Ldap.Entry("ou=example.com," + Ldap.BaseDN));
            connector.DeleteDomain();
        }

        /// <summary>A database with the domain example.com and the Ldap* settings but LdapServer, plus the extra ones given.</summary>
        private static string NewDomainDatabase(out Guid domainId, params string[] extraSettings)
        {
            string db = SqlServer.NewDatabase("Ldap");
            domainId = Guid.NewGuid();
            SqlServer.Scalar(db, "INSERT INTO McDomain(dm_id, dm_name) VALUES (@id, 'example.com')", "@id", domainId);
            string[] settings = { "LdapBindDN", Ldap.RootDN, "LdapBindPassword", Ldap.RootPassword, "LdapBaseDN", Ldap.BaseDN };
            foreach (string[] pairs in new[] { settings, extraSettings })
            {
                for (int i = 0; i < pairs.Length; i += 2)
                {
                    SqlServer.Scalar(db, "INSERT INTO McGlobalConfig(gc_attrname, gc_attrvalue) VALUES (@name, @value)",
                        "@name", pairs[i], "@value", pairs[i + 1]);
                }
            }
            return db;
        }
    }
}
