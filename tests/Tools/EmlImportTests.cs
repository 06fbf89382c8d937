using System;
using System.IO;
using Xunit;

namespace Tests.Tools
{
    public class EmlImportTests
    {
        [Fact]
        public void ImportStoresEachMessageInTheMailboxAndItsSubfolders()
        {
            var mail = new Mail();
            string folder = Mail.Folder();
            string top = Mail.Eml(folder, "a.eml", "First", "Tue, 5 Mar 2024 10:00:00 +0000");
            Mail.Eml(Path.Combine(folder, "Work"), "b.eml", "Second", "Wed, 6 Mar 2024 10:00:00 +0000");

            string output = Mail.Run("emlimport", "alice@example.com", folder, "News", "-s", "-c");

            Assert.Contains("Creating mailbox 'News'", output);
            Assert.Contains("Importing is completed.", output);
            Assert.Equal(2, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McMailboxMsg"));
            Assert.Equal(1, SqlServer.Scalar(mail.Database,
                "SELECT COUNT(*) FROM McMailboxMsg m, McMailboxFolder f WHERE m.md_id = f.md_id AND f.md_name = 'Work' AND m.mm_subject = 'Second'"));
            Guid id = (Guid)SqlServer.Scalar(mail.Database, "SELECT mm_id FROM McMailboxMsg WHERE mm_subject = 'First'");
            Assert.Equal(new DateTime(2024, 3, 5, 10, 0, 0), SqlServer.Scalar(mail.Database, "SELECT mm_rsTime FROM McMailboxMsg WHERE mm_id = @id", "@id", id));
            Assert.Equal("bob@example.org", SqlServer.Scalar(mail.Database, "SELECT mm_fromAddr FROM McMailboxMsg WHERE mm_id = @id", "@id", id));
            Assert.Equal(1, SqlServer.Scalar(mail.Database, "SELECT mm_newFlag FROM McMailboxMsg WHERE mm_id = @id", "@id", id));
            string stored = Directory.GetFiles(mail.Storage, id + ".eml", SearchOption.AllDirectories)[0];
            Assert.Equal(File.ReadAllBytes(top), File.ReadAllBytes(stored));
        }

        [Fact]
        public void UnreadDateAndCreateOptionsDecideWhatIsStoredAndHow()
        {
            var mail = new Mail();
            string folder = Mail.Folder();
            Mail.Eml(folder, "old.eml", "Old", "Fri, 1 Mar 2024 10:00:00 +0000");
            Mail.Eml(folder, "new.eml", "New", "Fri, 15 Mar 2024 10:00:00 +0000");
            Mail.Eml(Path.Combine(folder, "Sub"), "sub.eml", "Sub", "Fri, 15 Mar 2024 10:00:00 +0000");

            // Without -c a missing mailbox is an error, and nothing is stored.
            Assert.Contains("The mailbox 'Later' does not exist.", Mail.Run("emlimport", "alice@example.com", folder, "Later"));
            Assert.Equal(0, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McMailboxMsg"));

            // -d keeps the messages dated on or after the day, -u marks them unread, and without
            // -s the subfolder is left alone.
            Mail.Run("emlimport", "alice@example.com", folder, "Later", "-c", "-u", "-d", "2024-03-10");
            Assert.Equal("New", SqlServer.Scalar(mail.Database, "SELECT mm_subject FROM McMailboxMsg"));
            Assert.Equal(1, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McMailboxMsg"));
            Assert.Equal(0, SqlServer.Scalar(mail.Database, "SELECT mm_newFlag FROM McMailboxMsg"));

            // Without -c a missing folder is said and its messages are left out, not stored in no folder.
            Assert.Contains("The folder 'Sub' does not exist.", Mail.Run("emlimport", "alice@example.com", folder, "Later", "-s"));
            Assert.Equal(0, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McMailboxMsg WHERE md_id NOT IN (SELECT md_id FROM McMailboxFolder)"));

            // A file that cannot be stored (no message file group) is named.
            SqlServer.Scalar(mail.Database, "DELETE FROM McFileGroup");
            Assert.Contains(Path.Combine(folder, "new.eml"), Mail.Run("emlimport", "alice@example.com", folder, "Later"));

            Assert.Contains("The bob@example.com does not exist.", Mail.Run("emlimport", "bob@example.com", folder, "Later"));
        }
    }
}
