using System;
using System.IO;
using TABS.MailCarrier.AuxLib.Users;
using TABS.MailCarrier.Crypt;
using TABS.MailCarrier.StgBase;
using Xunit;

namespace Tests.Tools
{
    public class CsvImportTests
    {
        [Fact]
        public void EachLineIsRefusedWithoutALicenceAndABadLineStopsTheImport()
        {
            var mail = new Mail();
            string csv = Path.Combine(Mail.Folder(), "users.csv");
            File.WriteAllText(csv, "\"bob\",\"Bob, B\",secret,10,20\r\ncarol,,,1,2\r\nbad,line,4\r\ndave,Dave,pw,1,1\r\n");

            string output = Mail.Run("csvimport", csv, "-domain", "Example.COM");

            Assert.Equal(new[]
            {
                "Testing database...OK",
                "Testing domain(example.com)...OK",
                "Creating bob@example.com...ERR: insufficient license",
                "Creating carol@example.com...ERR: insufficient license",
                "ERR: Invalid csv field format",
                "ERR Line 3: bad,line,4",
            }, output.TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            Assert.Equal(1, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McDomainUser"));
        }

        [Fact]
        public void CreateUserAddsTheAccountWithItsResourcesOnceOnly()
        {
            var mail = new Mail();
            Guid domain = (Guid)SqlServer.Scalar(mail.Database, "SELECT dm_id FROM McDomain");
            Guid group = (Guid)SqlServer.Scalar(mail.Database, "SELECT ag_id FROM McAccessGroup WHERE dm_id = @dm AND ag_type = 3", "@dm", domain);
            var users = new DomainUser(SqlServer.ConnString(mail.Database));
            Assert.Equal(group, users.GetDomainUsersAccessGroup(domain));

            Guid bob = users.CreateUser(domain, "bob", "Bob B", CryptPassword.Encrypt("secret"), Mcsp.UserForwardFlag.None, "",
                Mcsp.UserSpamFlag.TagAndDeliver, Mcsp.UserServiceFlag.MailIn | Mcsp.UserServiceFlag.MailOut, 2095104, 1047552, group);

            Assert.NotEqual(Guid.Empty, bob);
            Assert.Equal("secret", CryptPassword.Decrypt((string)SqlServer.Scalar(mail.Database, "SELECT du_password FROM McDomainUser WHERE du_id = @id", "@id", bob)));
            Assert.Equal(2095104L, SqlServer.Scalar(mail.Database, "SELECT du_maxMbox FROM McDomainUser WHERE du_id = @id", "@id", bob));
            Assert.Equal(1, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @g AND du_id = @id", "@g", group, "@id", bob));
            Assert.Equal("mcInbox,mcSent,mcTemp,mcSpam,mcTrash", string.Join(",", Names(mail.Database, bob)));
            Assert.Equal(9, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McResourceDomainUser WHERE du_id = @id", "@id", bob));
            Assert.Equal(2, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McRsFilebox WHERE fb_owner_id = @id", "@id", bob));

            // The same user again is a duplicate, whatever the case of the name.
            Assert.Equal(Guid.Empty, users.CreateUser(domain, "BOB", "", "x", Mcsp.UserForwardFlag.None, "",
                Mcsp.UserSpamFlag.TagAndDeliver, Mcsp.UserServiceFlag.MailIn, 0, 0, Guid.Empty));
            Assert.Equal(2, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McDomainUser"));
        }

        private static string[] Names(string db, Guid owner)
        {
            var names = new System.Collections.Generic.List<string>();
            using (var conn = new System.Data.SqlClient.SqlConnection(SqlServer.ConnString(db)))
            {
                conn.Open();
                var cmd = new System.Data.SqlClient.SqlCommand("SELECT mb_name FROM McRsMailBox WHERE mb_owner_id = @id ORDER BY mb_order", conn);
                cmd.Parameters.AddWithValue("@id", owner);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                }
            }
            return names.ToArray();
        }
    }
}
