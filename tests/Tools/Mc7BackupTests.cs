using System;
using System.IO;
using Xunit;

namespace Tests.Tools
{
    public class Mc7BackupTests
    {
        const string Date = "Tue, 5 Mar 2024 10:00:00 +0000";

        static string Backup(params string[] args)
        {
            string output = Mail.Run("mc7backup", args);
            // List and restore leave the backup data open until the process ends; here the
            // finalizers close it before the next run in this process.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return output;
        }

        static Guid Import(Mail mail, string subject)
        {
            string folder = Mail.Folder();
            Mail.Eml(folder, subject + ".eml", subject, Date);
            Mail.Run("emlimport", "alice@example.com", folder, "mcInbox", "-c");
            return (Guid)SqlServer.Scalar(mail.Database, "SELECT mm_id FROM McMailboxMsg WHERE mm_subject = @s", "@s", subject);
        }

        static string FileOf(Mail mail, Guid id)
        {
            return Directory.GetFiles(mail.Storage, id + ".eml", SearchOption.AllDirectories)[0];
        }

        static object Row(Mail mail, Guid id)
        {
            return SqlServer.Scalar(mail.Database, "SELECT mm_subject FROM McMailboxMsg WHERE mm_id = @id", "@id", id);
        }

        static void Remove(Mail mail, Guid id)
        {
            File.Delete(FileOf(mail, id));
            SqlServer.Scalar(mail.Database, "DELETE FROM McMailboxMsg WHERE mm_id = @id", "@id", id);
        }

        [Fact]
        public void BackupsAreListedAndRestoreBringsBackRemovedFilesAndMessages()
        {
            var mail = new Mail();
            string folder = Mail.Folder();
            Guid a = Import(mail, "A");
            Guid b = Import(mail, "B");
            string full = Backup("Bk", "-folder", folder, "-full");
            Assert.Contains("Backing up database...OK", full);
            Assert.Contains("OK  added:2 removed:0", full);
            Assert.True(new FileInfo(Path.Combine(folder, "Bk.bak")).Length > 0);

            Guid c = Import(mail, "C");
            Remove(mail, b);
            Assert.Contains("OK  added:1 removed:1", Backup("Bk", "-folder", folder, "-diff"));

            string list = Backup("Bk", "-list", "-folder", folder);
            Assert.Matches(@"1\. [-0-9]+ [:0-9]+ full\r?\n2\. [-0-9]+ [:0-9]+ diff\r?\n", list);
            Assert.Contains("Database backup size: ", list);
            Assert.Contains(" diff added:1 removed:1", Backup("Bk", "-list", "-folder", folder, "-more"));

            // A lost its file, C its file and row; D came after the last backup and lost its file.
            string aPath = FileOf(mail, a);
            string aText = File.ReadAllText(aPath);
            File.Delete(aPath);
            SqlServer.Scalar(mail.Database, "INSERT INTO McFileDeleted (f_id) VALUES (@id)", "@id", a);
            Remove(mail, c);
            Guid d = Import(mail, "D");
            File.Delete(FileOf(mail, d));

            Backup("Bk", "-restore", "-folder", folder);
            Assert.Equal(aText, File.ReadAllText(aPath));
            Assert.Equal(0, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McFileDeleted"));
            Assert.Null(Row(mail, c));
            Assert.Null(Row(mail, d));

            // Per user only messages whose row is gone come back: C from the merged sets; B was
            // removed by set 2, so only set 1 still holds it.
            Assert.Contains("1 messages are restored.", Backup("Bk", "-restore", "-folder", folder, "-user", "alice@example.com"));
            Assert.Equal("C", Row(mail, c));
            Assert.Contains("Hello C.eml", File.ReadAllText(FileOf(mail, c)));
            Assert.Null(Row(mail, b));
            Assert.Contains("1 messages are restored.", Backup("Bk", "-restore", "-folder", folder, "-set", "1", "-user", "alice@example.com"));
            Assert.Equal("B", Row(mail, b));
            Assert.Contains("Error: Cannot find the user bob@example.com", Backup("Bk", "-restore", "-folder", folder, "-user", "bob@example.com"));
        }

        [Fact]
        public void RestoreNeverOverwritesAndBadOptionsGiveUsage()
        {
            var mail = new Mail();
            string folder = Mail.Folder();
            Guid a = Import(mail, "A");
            Backup("Bk", "-folder", folder, "-full");
            File.WriteAllText(FileOf(mail, a), "changed");
            Backup("Bk", "-restore", "-folder", folder);
            Assert.Equal("changed", File.ReadAllText(FileOf(mail, a)));
            Assert.Equal("A", Row(mail, a));

            Assert.StartsWith("Backup Usage:", Backup("Bk", "-folder", folder));
            Assert.StartsWith("Backup Usage:", Backup("Bk", "-restore", "-folder", folder, "-set", "0"));
        }
    }
}
