using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using TABS.MailCarrier.AuxLib;
using Xunit;

namespace Tests.TABS
{
    /// <summary>ArchiveClient against the archive server stand-in (stubs/ArchiveServer), started on
    /// a free port over a folder holding two archived messages of one user's inbox.</summary>
    public class ArchiveClientTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "archive-" + Guid.NewGuid().ToString("N"));
        private readonly Guid _user = Guid.NewGuid();
        private readonly Guid _november = Guid.NewGuid();
        private readonly Guid _december = Guid.NewGuid();
        private readonly Process _server;
        private readonly int _port;

        public ArchiveClientTests()
        {
            string inbox = Path.Combine(_dir, _user.ToString(), "inbox");
            Directory.CreateDirectory(inbox);
            File.WriteAllText(Path.Combine(inbox, _november + ".eml"),
                "From: Bob <bob@example.com>\r\nTo: alice@example.com\r\nSubject: Monthly report\r\nDate: Tue, 10 Nov 2026 09:00:00 +0000\r\n\r\nNovember figures.\r\n");
            File.WriteAllText(Path.Combine(inbox, _december + ".eml"),
                "From: Carol <carol@example.com>\r\nTo: alice@example.com\r\nSubject: =?UTF-8?B?TW9udGhseSByZXBvcnQ=?=\r\nDate: Thu, 10 Dec 2026 18:00:00 +0900\r\n\r\nDecember figures.\r\n");

            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string dll = Path.Combine(root, "stubs", "ArchiveServer", "bin", "Release", "net10.0", "ArchiveServer.dll");
            _server = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port 0 --data \"{1}\"", dll, _dir))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            string line = _server.StandardOutput.ReadLine();
            _port = int.Parse(line.Split(':', ',')[1]);
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill();
                _server.WaitForExit();
            }
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void SearchFindsBySubjectWithinTheDates()
        {
            ArchiveClient client = new ArchiveClient("127.0.0.1", _port);
            ArchiveClient.SearchQuery query = new ArchiveClient.SearchQuery();
            query.Add(new ArchiveClient.SearchItem("rstime", new DateTime(2026, 12, 1).ToUniversalTime().ToString("s"), ArchiveClient.SearchItem.Compare.Greater));
            query.Add(new ArchiveClient.SearchItem("rstime", new DateTime(2027, 1, 1).ToUniversalTime().ToString("s"), ArchiveClient.SearchItem.Compare.Less));
            query.Add(new ArchiveClient.SearchItem("subject", "monthly", ArchiveClient.SearchItem.Compare.Contain));
            string xml;
            Assert.True(client.Search(_user, "inbox", 100, query, out xml));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            Assert.Equal(1, doc.DocumentElement.ChildNodes.Count);
            XmlElement hit = (XmlElement)doc.DocumentElement.ChildNodes[0];
            Assert.Equal(_december.ToString(), hit["msgid"].InnerText);
            Assert.Equal("Monthly report", hit["subject"].InnerText);
            Assert.Equal("2026-12-10T09:00:00", hit["rstime"].InnerText);
        }

        [Fact]
        public void GetMessageIsLoggedAndCountedInTheStat()
        {
            ArchiveClient client = new ArchiveClient("127.0.0.1", _port);
            byte[] eml;
            Assert.True(client.GetMessage(_user, "inbox", _november, "10.1.2.3", "admin", "recover", out eml));
            Assert.Equal(File.ReadAllBytes(Path.Combine(_dir, _user.ToString(), "inbox", _november + ".eml")), eml);

            string xml;
            Assert.True(client.GetLogList(0, 50, out xml));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            Assert.Equal("1", doc.DocumentElement.GetAttribute("total"));
            XmlElement log = (XmlElement)doc.DocumentElement.ChildNodes[0];
            Assert.Equal("admin", log["adminid"].InnerText);
            Assert.Equal("10.1.2.3", log["browserip4"].InnerText);
            Assert.Equal("recover", log["command"].InnerText);
            Assert.Equal(_user.ToString(), log["msgownerid"].InnerText);
            Assert.Equal(_november.ToString(), log["msgid"].InnerText);

            ArchiveClient.StatInfo stat = new ArchiveClient.StatInfo();
            Assert.True(client.GetStat(stat));
            long emls = 0;
            foreach (string file in Directory.GetFiles(Path.Combine(_dir, _user.ToString(), "inbox")))
            {
                emls += new FileInfo(file).Length;
            }
            Assert.Equal(emls, stat.DBDatasize);
            Assert.True(stat.DBDisktotal > 0);
        }

        [Fact]
        public void FailuresSetTheReturnCode()
        {
            ArchiveClient client = new ArchiveClient("127.0.0.1", _port);
            Assert.False(client.Search(Guid.NewGuid(), "inbox", 100, new ArchiveClient.SearchQuery(), out _));
            Assert.Equal(ArchiveClient.ReturnCode.msgBoxNotExist, client.LastErrorCode);

            _server.Kill();
            _server.WaitForExit();
            string xml;
            Assert.False(client.GetLogList(0, 50, out xml));
            Assert.Equal(ArchiveClient.ReturnCode.ErrorNetwork, client.LastErrorCode);
            Assert.Equal(ArchiveClient.ReturnCode.ErrorNetwork, client.LastErrorCode);
        }
    }
}
