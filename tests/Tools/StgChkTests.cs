using System;
using System.IO;
using Xunit;

namespace Tests.Tools
{
    public class StgChkTests
    {
        [Fact]
        public void AMessageWhoseFileIsGoneIsReportedThenRemoved()
        {
            var mail = new Mail();
            string folder = Mail.Folder();
            Mail.Eml(folder, "a.eml", "Kept", "Tue, 5 Mar 2024 10:00:00 +0000");
            Mail.Eml(folder, "b.eml", "Lost", "Tue, 5 Mar 2024 11:00:00 +0000");
            Mail.Run("emlimport", "alice@example.com", folder, "mcInbox", "-c");
            Guid lost = (Guid)SqlServer.Scalar(mail.Database, "SELECT mm_id FROM McMailboxMsg WHERE mm_subject = 'Lost'");
            File.Delete(Directory.GetFiles(mail.Storage, lost + ".eml", SearchOption.AllDirectories)[0]);

            string report = Mail.Run("stgchk", "-mailbox");
            Assert.Contains("Total 2 messages will be checked", report);
            Assert.Contains("Unlink messages are following: 1", report);
            Assert.Contains(lost.ToString(), report);
            Assert.Contains("Lost", report);
            Assert.Equal(2, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McMailboxMsg"));

            string removal = Mail.Run("stgchk", "-mailbox", "-remove");
            Assert.Contains("OK", removal.Substring(removal.IndexOf("Removing " + lost, StringComparison.OrdinalIgnoreCase)));
            Assert.Equal("Kept", SqlServer.Scalar(mail.Database, "SELECT mm_subject FROM McMailboxMsg"));
            Assert.Equal(1, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McMailboxMsg"));

            Assert.Contains("No unlink messages exist", Mail.Run("stgchk", "-mailbox"));
            Assert.Contains("Stgchk Usage:", Mail.Run("stgchk", "-remove"));

            // The versioned provider name that OLE DB link files write.
            Initializer.Setup.SetRegistry("Conn String", string.Format("Provider=SQLOLEDB.1;Data Source={0};Initial Catalog={1};User ID=sa;Password=pw", SqlServer.Server, mail.Database));
            Assert.Contains("No unlink messages exist", Mail.Run("stgchk", "-mailbox"));
        }
    }
}
