using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.MceSnapin;
using Microsoft.ManagementConsole.MceSnapin.MailServer.Archive;
using Microsoft.Win32;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;
using Xunit;

namespace Tests.Snapin
{
    /// <summary>
    /// The mail server branch in the console window, over a database with the Initializer's first
    /// rows (one SMTP receive server) and the archive server stand-in holding two messages of
    /// alice@example.com's inbox.
    /// </summary>
    public class ServerNodeTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "snapin-archive-" + Guid.NewGuid().ToString("N"));
        private readonly string _db = SnapinTests.NewDatabase();
        private readonly Process _archive;
        private readonly Guid _alice;
        private readonly Guid _plan = Guid.NewGuid();

        public ServerNodeTests()
        {
            using (SqlConnection conn = new SqlConnection(SqlServer.ConnString(_db)))
            {
                conn.Open();
                Guid domain = Mcsp.McDomainInsert(conn, null, "example.com", "");
                _alice = Mcsp.McDomainUserInsert(conn, null, domain, "alice", "Alice", "pw", 0, 0, "", 0, 0, 0, 0);
                Mcsp.McRsMailboxInsert(conn, null, _alice, Mcsp.mce2MboxType.mcInbox, "", 1, 1);
                Mcsp.McFileGroupInsert(conn, null, Guid.NewGuid(), 1, "Mailbox", Path.Combine(_dir, "store"), 100);
            }
            string inboxDir = Path.Combine(_dir, _alice.ToString(), "inbox");
            Directory.CreateDirectory(inboxDir);
            // Received today at noon: found only because the end day counts in full.
            File.WriteAllText(Path.Combine(inboxDir, _plan + ".eml"), "From: Bob <bob@example.org>\r\nTo: alice@example.com\r\nSubject: Quarterly plan\r\nDate: "
                + DateTime.Today.AddHours(12).ToString("ddd, dd MMM yyyy HH:mm:ss ", System.Globalization.CultureInfo.InvariantCulture) + DateTime.Now.ToString("zzz").Replace(":", "") + "\r\n\r\nThe plan.\r\n");
            File.WriteAllText(Path.Combine(inboxDir, "old.eml"), "From: Carol <carol@example.net>\r\nTo: alice@example.com\r\nSubject: Old news\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\n\r\nOld.\r\n");

            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string dll = Path.Combine(root, "stubs", "ArchiveServer", "bin", "Release", "net10.0", "ArchiveServer.dll");
            _archive = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port 0 --data \"{1}\"", dll, _dir)) { UseShellExecute = false, RedirectStandardOutput = true });
            string port = _archive.StandardOutput.ReadLine().Split(':', ',')[1];
            SqlServer.Scalar(_db, "UPDATE McGlobalConfig SET gc_attrvalue = @port WHERE gc_attrname = 'MajListenPort'", "@port", port);
        }

        public void Dispose()
        {
            if (!_archive.HasExited)
            {
                _archive.Kill();
                _archive.WaitForExit();
            }
            Directory.Delete(_dir, true);
        }

        private static void Select(ConsoleWindow window, params string[] path)
        {
            TreeNode node = window.Tree.Nodes[0];
            foreach (string text in path)
            {
                node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
            }
            window.Tree.SelectedNode = node;
        }

        private static T Page<T>(Form sheet) where T : Control
        {
            return sheet.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().SelectMany(t => t.Controls.OfType<T>()).Single();
        }

        private static void Press(Form sheet, string button)
        {
            sheet.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }

        private static T ViewControl<T>(ConsoleWindow window)
        {
            return (T)(object)((FormView)window.CurrentView).Control;
        }

        [Fact]
        public void SmtprPropertiesAreLoadedChangedAndSavedWithTheSizeInWholeMegabytes()
        {
            SqlServer.Scalar(_db, "UPDATE McGlobalConfig SET gc_attrvalue = '16777215' WHERE gc_attrname = 'MaxSmtpRecvMsgSize'");
            var shown = new List<string>();
            using (ConsoleWindow window = SnapinTests.Open(_db))
            {
                Select(window, "Mail Server", "SMTP receiving");
                SnapinTests.Click(window, "Properties", f =>
                {
                    Assert.Equal(new[] { "General", "DNS", "Authentication", "IP Access", "Relay", "Options", "Account Lock", "Intranet", "SSL", "Message Size" },
                        f.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(t => t.Text));
                    shown.Add(Forms.Field<NumericUpDown>(Page<SmtprSvrPropControl1>(f), "_portUpDown").Value.ToString());
                    shown.Add(Forms.Field<NumericUpDown>(Page<SmtprSvrPropControl8>(f), "_sizeUpDown").Value.ToString());
                    Forms.Field<NumericUpDown>(Page<SmtprSvrPropControl1>(f), "_portUpDown").Value = 2525;
                    Forms.Field<CheckBox>(Page<SvrPropLock>(f), "_lockCheckBox").Checked = true;
                    Forms.Field<NumericUpDown>(Page<SvrPropLock>(f), "_timeUpDown").Value = 15;
                    IpListBox relay = Forms.Field<IpListBox>(Page<SmtprSvrPropControl5>(f), "_allowList");
                    relay.Entry.Text = "10.0.0.0/255.0.0.0";
                    Assert.True(relay.AddEntry());
                    Press(f, "OK");
                    return true;
                });
            }
            Assert.Equal(new[] { "25", "15" }, shown);
            Assert.Equal("2525 1 900 b10.0.0.0,255.0.0.0;", SqlServer.Scalar(_db, "SELECT CAST(sr_port AS nvarchar(9)) + ' ' + CAST(sr_uselock AS nvarchar(9)) + ' ' + CAST(sr_locktime AS nvarchar(9)) + ' ' + CAST(sr_relayAllowIps AS nvarchar(99)) FROM McSmtpR"));
            Assert.Equal("15728640", SqlServer.Scalar(_db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'MaxSmtpRecvMsgSize'"));
            Assert.Equal(1, SqlServer.Scalar(_db, "SELECT COUNT(*) FROM McAdminAccessLog WHERE al_operation = 9 AND al_desc LIKE '%Port(2525)%'"));
        }

        [Fact]
        public void TheReceiveLogPagesTheSessionsOfTheDaysNewestFirstAndFiltersByClient()
        {
            DateTime start = DateTime.Today.AddHours(8);
            for (int i = -1; i < 52; i++)
            {
                DateTime begin = i < 0 ? start.AddDays(-10) : start.AddMinutes(i);
                SqlServer.Scalar(_db, "INSERT INTO McSmtprLog (sl_btime, sl_etime, sl_clientip, sl_fromaddr, sl_fromdomain, sl_spamtype) VALUES (@b, @e, @ip, 'bob@example.org', 'example.org', @spam)",
                    "@b", begin, "@e", begin.AddSeconds(30), "@ip", i == 51 ? "198.51.100.7" : "192.0.2.1", "@spam", i == 51 ? 4 : 0);
            }
            using (ConsoleWindow window = SnapinTests.Open(_db))
            {
                Select(window, "Mail Server", "SMTP receiving", "Logs");
                SmtprLogControl log = ViewControl<SmtprLogControl>(window);
                ListView list = Forms.Field<ListView>(log, "_list");
                Assert.Equal(50, list.Items.Count);
                Assert.Equal(new[] { start.AddMinutes(51).ToString("s"), "30sec", "198.51.100.7", "bob@example.org", "example.org", "RBL" },
                    list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));
                Assert.Equal("of 2 (52 sessions)", Forms.Field<Label>(log, "_pagesLabel").Text);
                Forms.Field<NumericUpDown>(log, "_pageUpDown").Value = 2;
                Assert.Equal(2, list.Items.Count);

                Forms.Field<TextBox>(log, "_clientIpTextBox").Text = "198.51.100.7";
                Forms.Field<Button>(log, "_searchButton").PerformClick();
                Assert.Equal(1, list.Items.Count);
                Assert.Equal(1m, Forms.Field<NumericUpDown>(log, "_pageUpDown").Value);
            }
        }

        [Fact]
        public void ArchivePropertiesBumpTheChangeCounterBeforeSavingAndStopOnABadCounter()
        {
            SqlServer.Scalar(_db, "UPDATE McGlobalConfig SET gc_attrvalue = '41' WHERE gc_attrname = 'MajCurrentChange'");
            using (ConsoleWindow window = SnapinTests.Open(_db))
            {
                Select(window, "Mail Server", "Archive Server");
                Assert.Contains("Database version: 100\n", window.Controls.Cast<Control>().SelectMany(Labels).Select(l => l.Text).Single(t => t.Contains("Keeps a copy")));
                SnapinTests.Click(window, "Properties", f =>
                {
                    Forms.Field<NumericUpDown>(Page<ArchiveSvrPropControl4>(f), "_daysUpDown").Value = 30;
                    Press(f, "OK");
                    return true;
                });
                Assert.Equal("42 30", SqlServer.Scalar(_db, "SELECT a.gc_attrvalue + ' ' + b.gc_attrvalue FROM McGlobalConfig a, McGlobalConfig b WHERE a.gc_attrname = 'MajCurrentChange' AND b.gc_attrname = 'MajLogRetainDays'"));

                SqlServer.Scalar(_db, "UPDATE McGlobalConfig SET gc_attrvalue = 'x' WHERE gc_attrname = 'MajCurrentChange'");
                var texts = new List<string>();
                bool pressed = false;
                SnapinTests.Click(window, "Properties", f =>
                {
                    if (Forms.MessageText(f) != null)
                    {
                        return Forms.Messages(texts, DialogResult.OK)(f);
                    }
                    if (!pressed)
                    {
                        // The error shows while OK runs: OK is pressed after this answer returns.
                        pressed = true;
                        Forms.Field<NumericUpDown>(Page<ArchiveSvrPropControl4>(f), "_daysUpDown").Value = 60;
                        f.BeginInvoke((MethodInvoker)(() => Press(f, "OK")));
                        return false;
                    }
                    if (texts.Count == 0)
                    {
                        return false;
                    }
                    Press(f, "Cancel");
                    return true;
                });
                Assert.Single(texts);
            }
            Assert.Equal("30", SqlServer.Scalar(_db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'MajLogRetainDays'"));
        }

        private static IEnumerable<Label> Labels(Control control)
        {
            return control.Controls.OfType<Label>().Concat(control.Controls.Cast<Control>().SelectMany(Labels));
        }

        [Fact]
        public void ASearchHitOfTheEndDayIsRecoveredIntoTheInbox()
        {
            var texts = new List<string>();
            using (ConsoleWindow window = SnapinTests.Open(_db))
            {
                Select(window, "Mail Server", "Archive Server", "Archive Search");
                ArchiveSearchControl search = ViewControl<ArchiveSearchControl>(window);
                Forms.Field<TextBox>(search, "mailAddrTextBox").Text = "alice@example.com";
                Forms.Answer(Forms.Field<Button>(search, "searchButton").PerformClick, Forms.Messages(texts, DialogResult.OK));
                DataGridView grid = Forms.Field<DataGridView>(search, "msgGrid");
                Assert.Equal(new[] { "Quarterly plan" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[3].Value));

                grid.Rows[0].Cells[0].Value = true;
                Forms.Answer(Forms.Field<Button>(search, "recoverButton").PerformClick, Forms.Messages(texts, DialogResult.Yes));
            }
            Assert.Equal(new[] { "1 messages were found.", "Recover the checked messages into the mailbox?", "1 messages were recovered." }, texts);
            Assert.Equal("Quarterly plan", SqlServer.Scalar(_db, "SELECT m.mm_subject FROM McMailboxMsg m, McMailboxFolder f, McRsMailBox b "
                + "WHERE m.md_id = f.md_id AND f.mb_id = b.mb_id AND b.mb_name = 'mcInbox' AND b.mb_owner_id = @du", "@du", _alice));
        }

        [Fact]
        public void TheAccessLogIsExportedToCsvWithTheOwnersAddress()
        {
            byte[] eml;
            Assert.True(new ArchiveClient("127.0.0.1", int.Parse((string)SqlServer.Scalar(_db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'MajListenPort'")))
                .GetMessage(_alice, "inbox", _plan, "10.1.2.3", "mmc|sa", "save", out eml));
            string csv = Path.Combine(_dir, "log.csv");
            using (ConsoleWindow window = SnapinTests.Open(_db))
            {
                Select(window, "Mail Server", "Archive Server", "Archive Access Log");
                Assert.Equal(1, Forms.Field<DataGridView>(ViewControl<ArchiveAccessLogControl>(window), "logGrid").Rows.Count);
                ViewControl<ArchiveAccessLogControl>(window).ExportToCsv(csv);
            }
            byte[] bytes = File.ReadAllBytes(csv);
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3));
            string[] lines = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3).Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.Equal("접속날짜,접속 IP,접속 계정,처리 명령,메시지 소유자,메시지 ID", lines[0]);
            Assert.EndsWith(",10.1.2.3,mmc|sa,save,alice@example.com," + _plan, lines[1]);
            Assert.Equal(2, lines.Length);
        }

        [Fact]
        public void SavedNamesAreCutToFiftyAndNeverOverwrite()
        {
            ArchiveSearchControl search = new ArchiveSearchControl();
            Assert.Equal("No subject", Forms.Call(search, "GetValidFileName", ""));
            Assert.Equal("a_b" + new string('x', 47), Forms.Call(search, "GetValidFileName", "a/b" + new string('x', 60)));

            File.WriteAllText(Path.Combine(_dir, "plan.eml"), "");
            File.WriteAllText(Path.Combine(_dir, "plan[1].eml"), "");
            File.WriteAllText((string)Forms.Call(search, "RenameToUnique", _dir, "plan.eml"), "");
            Assert.True(File.Exists(Path.Combine(_dir, "plan[2].eml")));
        }
        [Fact]
        public void CertificateFilesMissingFromCertAreMadeBySollenoInTheToolsFolder()
        {
            string install = Path.Combine(_dir, "install");
            Directory.CreateDirectory(Path.Combine(install, "Tools"));
            Directory.CreateDirectory(Path.Combine(install, "Cert"));
            foreach (string file in new[] { "solleno.exe", "TABS.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(install, "Tools", file));
            }
            File.WriteAllText(Path.Combine(install, "Cert", "a.example.com.pem"), "");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
            {
                key.SetValue("", install);
                key.Flush();
            }
            Tests.Initializer.Setup.SetRegistry("Conn String", SqlServer.ConnString(_db));

            string error;
            Assert.False(GlobalUtil.MakePemFileFromCertStore("a.example.com.pem;b.example.com.pem", out error));
            Assert.Equal("CN=b.example.com - No valid certificate for the host is in the certificate store.\n", error);
            Assert.False(GlobalUtil.MakePemFileFromCertStore("a.example.com.crt", out error));
            Assert.True(GlobalUtil.MakePemFileFromCertStore("a.example.com.pem", out error));
        }
    }
}
