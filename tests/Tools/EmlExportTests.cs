using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.Tools
{
    public class EmlExportTests
    {
        private static string[] Exported(string dest)
        {
            return Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories)
                .Select(f => f.Substring(dest.Length + 1).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void ExportWritesTheUsersFoldersBackAsEmlFiles()
        {
            var mail = new Mail();
            string folder = Mail.Folder();
            string first = Mail.Eml(folder, "a.eml", "First", "Tue, 5 Mar 2024 10:00:00 +0000");
            Mail.Eml(Path.Combine(folder, "Work"), "b.eml", "Second", "Wed, 6 Mar 2024 10:00:00 +0000");
            Mail.Run("emlimport", "alice@example.com", folder, "mcInbox", "-s", "-c");
            string dest = Mail.Folder();

            string output = Mail.Run("emlexport", "alice@example.com", dest);

            Assert.Contains("Exporting is completed.", output);
            Assert.Equal(new[] { "alice/mcInbox/20240305_First.eml", "alice/mcInbox/Work/20240306_Second.eml" }, Exported(dest));
            Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(Path.Combine(dest, "alice", "mcInbox", "20240305_First.eml")));

            // A folder name's characters that a file name cannot hold become '_'; a message whose
            // stored file is gone is named.
            SqlServer.Scalar(mail.Database, "UPDATE McMailboxFolder SET md_name = 'Q1/Q2' WHERE md_name = 'Work'");
            Guid id = (Guid)SqlServer.Scalar(mail.Database, "SELECT mm_id FROM McMailboxMsg WHERE mm_subject = 'First'");
            File.Delete(Directory.GetFiles(mail.Storage, id + ".eml", SearchOption.AllDirectories)[0]);
            dest = Mail.Folder();
            Assert.Contains(id + ".eml", Mail.Run("emlexport", "alice@example.com", dest));
            Assert.Equal(new[] { "alice/mcInbox/Q1_Q2/20240306_Second.eml" }, Exported(dest));
        }

        [Fact]
        public void NamesAreCutReplacedAndNumberedAndTheDateWindowHoldsWholeDays()
        {
            new Mail();
            string folder = Mail.Folder();
            Mail.Eml(folder, "1.eml", new string('x', 60), "Mon, 4 Mar 2024 00:00:00 +0000");
            Mail.Eml(folder, "2.eml", "", "Tue, 5 Mar 2024 12:00:00 +0000");
            Mail.Eml(folder, "3.eml", "a/b", "Tue, 5 Mar 2024 13:00:00 +0000");
            Mail.Eml(folder, "4.eml", "a/b", "Tue, 5 Mar 2024 14:00:00 +0000");
            Mail.Eml(folder, "5.eml", "Late", "Wed, 6 Mar 2024 00:00:00 +0000");
            Mail.Run("emlimport", "alice@example.com", folder, "mcInbox", "-c");
            string dest = Mail.Folder();

            Mail.Run("emlexport", "alice@example.com", dest, "-after", "2024-03-04", "-until", "2024-03-05");

            Assert.Equal(new[]
            {
                "alice/mcInbox/20240304_" + new string('x', 50) + ".eml",
                "alice/mcInbox/20240305_No subject.eml",
                "alice/mcInbox/20240305_a_b.eml",
                "alice/mcInbox/20240305_a_b[1].eml",
            }, Exported(dest));
        }
    }
}
