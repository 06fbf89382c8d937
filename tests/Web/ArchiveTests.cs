using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Web
{
    /// <summary>The archive server stand-in on a free port, over a folder of one account's
    /// archived inbox, which the site's McGlobalConfig MajServerIP/MajListenPort point at.</summary>
    public sealed class ArchiveServerFixture : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "admin-tests-archive-" + Guid.NewGuid().ToString("N"));
        public readonly string Address;
        public readonly Guid User = Guid.NewGuid();
        public readonly int Port;
        private readonly Process _server;

        public ArchiveServerFixture()
        {
            Guid dmId = Guid.NewGuid(), mb = Guid.NewGuid();
            string domain = "ar-" + dmId.ToString("N").Substring(0, 6) + ".example";
            Address = "alice@" + domain;
            Site.Sql("INSERT INTO McDomain(dm_id, dm_name) VALUES (@id, @name)", "@id", dmId, "@name", domain);
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name) VALUES (@du, @dm, 'alice', 'Alice')", "@du", User, "@dm", dmId);
            Site.Sql("INSERT INTO McRsMailBox(mb_id, mb_owner_id, mb_name, mb_resourceType, mb_order, mb_usedSize) VALUES (@mb, @du, 'mcInbox', 1, 1, 0)", "@mb", mb, "@du", User);
            Site.Sql("INSERT INTO McMailboxFolder(md_id, mb_id, md_name, md_parent) VALUES (NEWID(), @mb, 'mcInbox', @root)", "@mb", mb, "@root", Guid.Empty);
            if (Site.Sql("SELECT fg_id FROM McFileGroup WHERE fg_type = 1") == null)
            {
                Site.Sql("INSERT INTO McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES (NEWID(), 1, 'm', @p, 100)", "@p", Dir + "-store");
            }

            string inbox = Path.Combine(Dir, User.ToString(), "inbox");
            Directory.CreateDirectory(inbox);
            File.WriteAllText(Path.Combine(inbox, "figures.eml"),
                "From: Bob <bob@example.com>\r\nTo: alice@example.com\r\nCc: carol@example.com\r\nSubject: Quarterly figures\r\nDate: Mon, 5 Oct 2026 12:00:00 +0000\r\n"
                + "MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nThe figures are attached.\r\n"
                + "--b\r\nContent-Type: text/plain\r\nContent-Disposition: attachment; filename=\"q3.txt\"\r\n\r\nQ3 1234\r\n--b--\r\n");
            File.WriteAllText(Path.Combine(inbox, "lunch.eml"),
                "From: Carol <carol@example.com>\r\nTo: alice@example.com\r\nSubject: Lunch plans\r\nDate: Sun, 20 Sep 2026 09:00:00 +0000\r\n\r\nFriday?\r\n");

            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string dll = Path.Combine(root, "stubs", "ArchiveServer", "bin", "Release", "net10.0", "ArchiveServer.dll");
            _server = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port 0 --data \"{1}\"", dll, Dir))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Port = int.Parse(_server.StandardOutput.ReadLine().Split(':', ',')[1]);
            SetPort(Port);
            Site.Sql("IF NOT EXISTS (SELECT * FROM McGlobalConfig WHERE gc_attrname = 'MajServerIP') INSERT INTO McGlobalConfig(gc_attrname, gc_attrvalue) VALUES ('MajServerIP', '127.0.0.1')");
        }

        public static void SetPort(int port)
        {
            Site.Sql("DELETE FROM McGlobalConfig WHERE gc_attrname = 'MajListenPort'");
            Site.Sql("INSERT INTO McGlobalConfig(gc_attrname, gc_attrvalue) VALUES ('MajListenPort', @p)", "@p", port.ToString());
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill();
                _server.WaitForExit();
            }
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>Archive search, recovery, download, the archived mail viewer and the access log over HTTP.</summary>
    public class ArchiveTests : IClassFixture<ArchiveServerFixture>
    {
        private readonly ArchiveServerFixture _archive;
        private readonly Browser _browser = new Browser();

        public ArchiveTests(ArchiveServerFixture archive)
        {
            _archive = archive;
            _browser.LogOn("sa", "admin");
            _browser.Get("MailServer/Archive/Search.aspx");
        }

        /// <summary>Clicks a button of the search page with the search fields (and ticked rows).</summary>
        private string Search(string button, string user, string begin, string end, string subject = "", string selected = "")
        {
            return _browser.Click(button, "MailAddrTextBox", user, "MboxDropDownList", "inbox", "BeginDatePicker", begin, "EndDatePicker", end,
                "SubjectTextBox", subject, "AttachCountTextBox", "0", "ResultCountTextBox", "100", "MsgGrid$Select", selected);
        }

        private string Script
        {
            get { return Regex.Match(_browser.Html, @"CDATA\[\s*((?:(?!CDATA).)*?)//\]\]></script>\s*</form>", RegexOptions.Singleline).Groups[1].Value; }
        }

        [Fact]
        public void SearchFindsBySubjectAndDates()
        {
            Search("ApplyButton", _archive.Address, "2026-10-01", "2026-10-31");
            Assert.Contains("Quarterly figures", _browser.Text);
            Assert.Contains("q3.txt(", _browser.Text);
            Assert.DoesNotContain("Lunch plans", _browser.Text);

            Search("ApplyButton", _archive.Address, "2026-09-01", "2026-10-31", "LUNCH");
            Assert.Contains("Lunch plans", _browser.Text);
            Assert.Contains("Carol (carol@example.com)", _browser.Text);
            Assert.DoesNotContain("Quarterly figures", _browser.Text);
        }

        [Fact]
        public void RecoveredMessageIsInTheUsersInbox()
        {
            Search("ApplyButton", _archive.Address, "2026-10-05", "2026-10-05");
            Search("RecoverButton", _archive.Address, "2026-10-05", "2026-10-05", "", "0");
            Assert.Equal("ShowRecoverResult(1)", Script);
            Assert.Equal("bob@example.com", Site.Sql("SELECT m.mm_fromAddr FROM McMailboxMsg m, McMailboxFolder f, McRsMailBox b "
                + "WHERE m.md_id = f.md_id AND f.mb_id = b.mb_id AND b.mb_owner_id = @du AND m.mm_subject = 'Quarterly figures'", "@du", _archive.User));
        }

        [Fact]
        public void DownloadZipHoldsTheSelectedMessages()
        {
            Search("ApplyButton", _archive.Address, "2026-09-01", "2026-10-31");
            Search("DownloadButton", _archive.Address, "2026-09-01", "2026-10-31", "", "0,1");
            string url = Regex.Match(Script, @"DownloadResult\('([^']*)'\)").Groups[1].Value.Replace("\\/", "/");
            Assert.Matches(@"-inbox-[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}\.zip$", url);
            using (var zip = new ZipArchive(new MemoryStream(_browser.Bytes(url))))
            {
                Assert.Equal(2, zip.Entries.Count);
                Assert.Matches(@"^0000-2026-10-0\dT\d\d:00:00\.eml$", zip.Entries[0].FullName);
                using (var reader = new StreamReader(zip.Entries[1].Open()))
                {
                    Assert.Contains("Subject: Lunch plans", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void MailViewShowsHeadersBodyAndAttachment()
        {
            Search("ApplyButton", _archive.Address, "2026-10-01", "2026-10-31");
            string mid = Regex.Match(_browser.Html, @"ViewMail\('([0-9a-f-]{36})'\)").Groups[1].Value;
            _browser.Get("MailServer/Archive/MailView.aspx?mbox=inbox&mid=" + mid);
            string text = Regex.Replace(_browser.Text, @"\s+", " ");
            Assert.Contains("From Bob(bob@example.com)", text);
            Assert.Contains("To alice@example.com", text);
            Assert.Contains("Cc carol@example.com", text);
            Assert.Contains("Subject Quarterly figures", text);
            Assert.Contains("The figures are attached.", text);
            string link = Regex.Match(_browser.Html, "href=\"(Download.ashx\\?file=[^\"]*&name=q3.txt)\"").Groups[1].Value;
            Assert.Equal("Q3 1234", _browser.Get("MailServer/Archive/" + link).Trim());

            _browser.Get("MailServer/Archive/MailFrame.aspx?mbox=inbox&mid=" + mid);
            _browser.PostBack("RadToolBar1", "Enc_euc-kr");
            Assert.Contains("src=\"MailView.aspx?mbox=inbox&amp;mid=" + mid + "&amp;charset=euc-kr\"", _browser.Html);
        }

        [Fact]
        public void LogListsTheAccesses()
        {
            Search("ApplyButton", _archive.Address, "2026-09-01", "2026-09-30");
            string mid = Regex.Match(_browser.Html, @"ViewMail\('([0-9a-f-]{36})'\)").Groups[1].Value;
            _browser.Get("MailServer/Archive/MailView.aspx?mbox=inbox&mid=" + mid);
            _browser.Get("MailServer/Archive/LogList.aspx");
            Assert.Contains("view " + _archive.Address + " " + mid, Regex.Replace(_browser.Text, @"\s+", " "));
        }

        [Fact]
        public void EndDayIsIncludedUnknownUserAndServerDownAreShown()
        {
            Search("ApplyButton", _archive.Address, "2026-10-05", "2026-10-05");
            Assert.Contains("Quarterly figures", _browser.Text);
            Search("ApplyButton", _archive.Address, "2026-10-06", "2026-10-31");
            Assert.DoesNotContain("Quarterly figures", _browser.Text);

            Search("ApplyButton", "nobody@" + _archive.Address.Split('@')[1], "2026-09-01", "2026-10-31");
            Assert.Equal("ShowUserNotFoundError()", Script);

            ArchiveServerFixture.SetPort(SqlServer.FreePort());
            try
            {
                Search("ApplyButton", _archive.Address, "2026-09-01", "2026-10-31");
                Assert.Equal("ShowNetworkError()", Script);
                Assert.Contains("function ShowNetworkError() { ShowStatus('Cannot connect to the archive server.'); }", _browser.Html);
                Assert.DoesNotContain("Quarterly figures", _browser.Text);
            }
            finally
            {
                ArchiveServerFixture.SetPort(_archive.Port);
            }
        }
    }
}
