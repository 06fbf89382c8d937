using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.MceSnapin;
using Microsoft.Win32;
using Xunit;

namespace Tests.Snapin
{
    /// <summary>The overview, log, log file, lock and mobile views in the console window, over rows and files made here.</summary>
    public class SnapinViewsTests
    {
        private static readonly DateTime Day = DateTime.Today.AddDays(-1).AddHours(10);

        private static void Select(ConsoleWindow window, params string[] path)
        {
            TreeNode node = window.Tree.Nodes[0];
            foreach (string text in path)
            {
                node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
            }
            window.Tree.SelectedNode = node;
        }

        private static T View<T>(ConsoleWindow window) where T : Control
        {
            return (T)((FormView)window.CurrentView).Control;
        }

        private static List<string> Lines(ListView list)
        {
            return list.Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();
        }

        private static void Press(Control owner, string text)
        {
            Control[] all = { owner };
            while (!all.OfType<Button>().Any(b => b.Text == text))
            {
                all = all.SelectMany(c => c.Controls.Cast<Control>()).ToArray();
            }
            all.OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        private static void Insert(string db, string sql, params object[] values)
        {
            SqlServer.Scalar(db, sql, values.SelectMany((v, i) => new[] { "@p" + i, v }).ToArray());
        }

        [Fact]
        public void OverviewCountsEachDeviceOnceAndTheMobileListShowsDeviceAndAccount()
        {
            string db = SnapinTests.NewDatabase();
            SqlServer.Scalar(db, "INSERT INTO McDomain (dm_id, dm_name) VALUES (NEWID(), 'a.com')");
            SqlServer.Scalar(db, "INSERT INTO McDomainUser (du_id, dm_id, du_userId) SELECT NEWID(), dm_id, 'bob' FROM McDomain");
            foreach (object[] row in new[] { new object[] { "DEV1", "inbox", Day }, new object[] { "DEV1", "calendar", Day.AddHours(1) }, new object[] { "DEV2", "inbox", Day } })
            {
                Insert(db, "INSERT INTO AsSyncKeyCache (sc_deviceid, du_id, sc_devicetype, sc_collectionid, sc_time) SELECT @p0, du_id, 'Android', @p1, @p2 FROM McDomainUser", row);
            }
            using (ConsoleWindow window = SnapinTests.Open(db))
            {
                List<string> overview = Lines(Forms.Field<ListView>(View<OverallControl>(window), "_list"));
                Assert.Contains("Domains|1", overview);
                Assert.Contains("Accounts|1", overview);
                Assert.Contains("Mobile Devices|2", overview);

                Select(window, "Mobile Devices");
                Assert.Equal(new[] { "DEV1|Android|bob@a.com|" + Day.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"), "DEV2|Android|bob@a.com|" + Day.ToString("yyyy-MM-dd HH:mm:ss") },
                    SnapinTests.Rows(window));
            }
        }

        [Fact]
        public void ImapLogShowsTheDaysSessionsNewestFirstAndTheFiltersAndPagesNarrowThem()
        {
            string db = SnapinTests.NewDatabase();
            string sql = "INSERT INTO McImapLog (sl_btime, sl_etime, sl_clientip, sl_user, sl_errcode) VALUES (@p0, @p1, @p2, @p3, @p4)";
            Insert(db, sql, Day, Day.AddSeconds(42), "10.0.0.5", "alice@a.com", 0);
            Insert(db, sql, Day.AddHours(1), Day.AddHours(1), "10.0.0.9", "bob@a.com", 1);
            Insert(db, sql, Day.AddDays(-2), Day.AddDays(-2), "10.0.0.9", "bob@a.com", 3);
            Insert(db, sql, Day.AddDays(-20), Day.AddDays(-20), "10.0.0.5", "alice@a.com", 0);
            using (ConsoleWindow window = SnapinTests.Open(db))
            {
                Select(window, "Mail Server", "IMAP Server", "Logs");
                ImapLogControl log = View<ImapLogControl>(window);
                Assert.Equal(new[]
                {
                    string.Format("{0:s} (0sec)|10.0.0.9|bob@a.com|Authentication failed", Day.AddHours(1)),
                    string.Format("{0:s} (42sec)|10.0.0.5|alice@a.com|OK", Day),
                    string.Format("{0:s} (0sec)|10.0.0.9|bob@a.com|Blocked (RTDS)", Day.AddDays(-2)),
                }, Lines(log.List));

                Forms.Field<TextBox>(log, "_user").Text = "bob@a.com";
                Press(log, "Apply");
                Assert.Equal(2, log.List.Items.Count);
                Forms.Field<CheckBox>(log, "_exceptRtds").Checked = true;
                Press(log, "Apply");
                Assert.Equal("bob@a.com|Authentication failed", string.Join("|", Lines(log.List).Single().Split('|').Skip(2)));

                Forms.Field<TextBox>(log, "_user").Text = "";
                Forms.Field<CheckBox>(log, "_exceptRtds").Checked = false;
                Forms.Field<ComboBox>(log, "_result").SelectedIndex = 1;
                Forms.Field<DateTimePicker>(log, "_beginDate").Value = Day.AddDays(-30);
                Forms.Field<NumericUpDown>(log, "_pageSize").Value = 1;
                Press(log, "Apply");
                Assert.Equal(new[] { "alice@a.com" }, Lines(log.List).Select(l => l.Split('|')[2]));
                Press(log, "Next >");
                Assert.Equal(string.Format("{0:s} (0sec)|10.0.0.5|alice@a.com|OK", Day.AddDays(-20)), Lines(log.List).Single());
                Press(log, "Next >");
                Assert.Equal(string.Format("{0:s} (0sec)|10.0.0.5|alice@a.com|OK", Day.AddDays(-20)), Lines(log.List).Single());
            }
        }

        [Fact]
        public void FileboxLogNamesTheOperationsAndFiltersByOne()
        {
            string db = SnapinTests.NewDatabase();
            string sql = "INSERT INTO McFileboxLog (fbl_time, fbl_ip, fbl_loginaddr, fbl_operation, fbl_filename) VALUES (@p0, '10.0.0.5', 'alice@a.com', @p1, @p2)";
            Insert(db, sql, Day, 1, "a.pdf");
            Insert(db, sql, Day.AddMinutes(5), 2, "a.pdf");
            Insert(db, sql, Day.AddMinutes(9), 3, "b.txt");
            using (ConsoleWindow window = SnapinTests.Open(db))
            {
                Select(window, "Mail Server", "File Box", "Logs");
                FileboxLogControl log = View<FileboxLogControl>(window);
                Assert.Equal(new[] { "Delete|b.txt", "Download|a.pdf", "Upload|a.pdf" }, Lines(log.List).Select(l => string.Join("|", l.Split('|').Skip(3))));

                Forms.Field<ComboBox>(log, "_operation").SelectedIndex = 2;
                Press(log, "Apply");
                Assert.Equal(new[] { string.Format("{0:s}|10.0.0.5|alice@a.com|Download|a.pdf", Day.AddMinutes(5)) }, Lines(log.List));
            }
        }

        [Fact]
        public void LogFilesListTheServersFolderNewestFirstAndOpenShowsTheFile()
        {
            string db = SnapinTests.NewDatabase();
            string app = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(app, "LogFiles", "IMAP"));
            Directory.CreateDirectory(Path.Combine(app, "LogFiles", "POP3"));
            File.WriteAllText(Path.Combine(app, "LogFiles", "IMAP", "imap1.log"), "LOGIN alice OK\n");
            File.SetLastWriteTime(Path.Combine(app, "LogFiles", "IMAP", "imap1.log"), Day);
            File.WriteAllText(Path.Combine(app, "LogFiles", "IMAP", "imap2.log"), new string('x', 2048));
            File.WriteAllText(Path.Combine(app, "LogFiles", "POP3", "pop3.log"), "");
            using (ConsoleWindow window = SnapinTests.Open(db))
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
                {
                    key.SetValue("", app + "\\");
                }
                Select(window, "Mail Server", "IMAP Server", "Log Files");
                Assert.Equal(new[] { "imap2.log|2KB", "imap1.log|1KB|" + Day.ToString("yyyy-MM-dd HH:mm:ss") }, SnapinTests.Rows(window).Select((r, i) => i == 0 ? r.Substring(0, r.LastIndexOf('|')) : r));

                window.ResultList.Items[1].Selected = true;
                string text = null;
                SnapinTests.Click(window, "Open", f =>
                {
                    text = ((LogFileForm)f).LogText;
                    f.Close();
                    return true;
                });
                Assert.Equal("LOGIN alice OK\n", text);

                Select(window, "Mail Server", "POP3 Server", "Log Files");
                Assert.Equal(new[] { "pop3.log" }, SnapinTests.Rows(window).Select(r => r.Split('|')[0]));
            }
        }

        [Fact]
        public void UnlockRemovesTheSelectedLock()
        {
            string db = SnapinTests.NewDatabase();
            string sql = "INSERT INTO McImapLock (ilk_user, ilk_ip, ilk_failcount, ilk_time) VALUES (@p0, '10.0.0.9', @p1, @p2)";
            Insert(db, sql, "bob@a.com", 5, Day.AddHours(1));
            Insert(db, sql, "carol@a.com", 7, Day);
            using (ConsoleWindow window = SnapinTests.Open(db))
            {
                Select(window, "Mail Server", "IMAP Server", "IMAP Locks");
                Assert.Equal(new[] { "bob@a.com|10.0.0.9|5|" + Day.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"), "carol@a.com|10.0.0.9|7|" + Day.ToString("yyyy-MM-dd HH:mm:ss") },
                    SnapinTests.Rows(window));

                window.ResultList.Items[0].Selected = true;
                SnapinTests.Click(window, "Unlock", f => false);
                Assert.Equal(new[] { "carol@a.com" }, SnapinTests.Rows(window).Select(r => r.Split('|')[0]));
            }
            Assert.Equal("carol@a.com", SqlServer.Scalar(db, "SELECT ilk_user FROM McImapLock"));
        }
    }
}
