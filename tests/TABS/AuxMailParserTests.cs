using System;
using System.IO;
using System.Text;
using TABS.MailCarrier.AuxNet;
using Xunit;

namespace Tests.TABS
{
    public class AuxMailParserTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "auxmail-" + Guid.NewGuid().ToString("N"));

        public AuxMailParserTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string WriteEml(params string[] lines)
        {
            string path = Path.Combine(_dir, "mail.eml");
            File.WriteAllText(path, string.Join("\r\n", lines), Encoding.ASCII);
            return path;
        }

        [Fact]
        public void ParseHeaderConvertsTheDateWithItsNumericZoneToLocalTime()
        {
            string path = WriteEml(
                "Received: from mx.example.com",
                "From: alice@example.com",
                "Date: Tue, 5 Mar 2024 09:30:15",
                " +0900 (KST)",
                "",
                "body");
            var parser = new AuxMailParser();

            Assert.True(parser.ParseHeader(path));
            Assert.Equal(DateTimeKind.Local, parser.SentTime.Kind);
            Assert.Equal(new DateTime(2024, 3, 5, 0, 30, 15, DateTimeKind.Utc), parser.SentTime.ToUniversalTime());
            Assert.Equal("Tue, 5 Mar 2024 09:30:15 +0900 (KST)", parser.FindFieldValue("Date:"));
            Assert.Equal(new FileInfo(path).Length, parser.Size);

            Assert.False(parser.ParseHeader(Path.Combine(_dir, "missing.eml")));
            Assert.Equal(DateTime.MinValue, parser.SentTime);
        }

        [Fact]
        public void EncodedWordsInSubjectAndAddressesAreDecodedAndJoined()
        {
            string path = WriteEml(
                "From: =?UTF-8?B?w4lsb2TDqWU=?= =?ISO-8859-1?Q?_M=FCller?= <elodie@example.com>",
                "To: \"Smith, John\" <john@example.com>, bob@example.com (Bob B),",
                "  Team: carol@example.com, Dave <dave@example.com>;",
                "Subject: =?UTF-8?Q?Caf=C3=A9?= =?UTF-8?B?IOKCrDU=?= ok",
                "",
                "hi");
            var parser = new AuxMailParser();

            Assert.True(parser.ParseHeader(path));
            Assert.Equal("Caf\u00e9 \u20ac5 ok", parser.Subject);
            Assert.Equal("\u00c9lod\u00e9e M\u00fcller", parser.FromName);
            Assert.Equal("elodie@example.com", parser.FromAddress);
            Assert.Equal(new[] { "john@example.com", "bob@example.com", "carol@example.com", "dave@example.com" },
                parser.To.ConvertAll(r => r.Address).ToArray());
            Assert.Equal(new[] { "Smith, John", "Bob B", "", "Dave" }, parser.To.ConvertAll(r => r.Name).ToArray());
            Assert.Empty(parser.Cc);
        }

        [Fact]
        public void MultipartMixedGivesTextHtmlAndASavedAttachment()
        {
            byte[] pdf = new byte[300];
            for (int i = 0; i < pdf.Length; i++) pdf[i] = (byte)(i * 7);
            string path = WriteEml(
                "From: a@example.com",
                "Subject: report",
                "MIME-Version: 1.0",
                "Content-Type: multipart/mixed; boundary=\"outer\"",
                "",
                "preamble",
                "--outer",
                "Content-Type: multipart/alternative; boundary=inner",
                "",
                "--inner",
                "Content-Type: text/plain; charset=iso-8859-1",
                "Content-Transfer-Encoding: quoted-printable",
                "",
                "Gr=FC=DFe, long line=",
                " joined",
                "--inner",
                "Content-Type: text/html; charset=utf-8",
                "Content-Transfer-Encoding: base64",
                "",
                Convert.ToBase64String(Encoding.UTF8.GetBytes("<p>Gr\u00fc\u00dfe</p>")),
                "--inner--",
                "--outer",
                "Content-Type: application/pdf",
                "Content-Disposition: attachment;",
                " filename*=UTF-8''%E5%A0%B1%E5%91%8A.pdf",
                "Content-Transfer-Encoding: base64",
                "",
                Convert.ToBase64String(pdf, Base64FormattingOptions.InsertLineBreaks),
                "--outer--",
                "epilogue");
            var parser = new AuxMailParser();

            Assert.True(parser.ParseAll(path, _dir, "msg1", AuxMailParser.AttachFlag.ATTACH_SAVE));
            Assert.Equal("Gr\u00fc\u00dfe, long line joined", parser.Text);
            Assert.Equal("<p>Gr\u00fc\u00dfe</p>", parser.HtmlText);
            AuxAttachContent ac = Assert.Single(parser.Attachments);
            Assert.Equal(AuxAttachContent.AttachType.ATTACH_NORMAL, ac.Type);
            Assert.Equal("\u5831\u544a.pdf", ac.FileName);
            Assert.Equal("", ac.ContentId);
            Assert.Equal(300L, ac.FileSize);
            Assert.StartsWith("msg1", ac.SaveFileName);
            Assert.Equal(pdf, File.ReadAllBytes(Path.Combine(_dir, ac.SaveFileName)));

            // Normal reads the same attachment without writing it
            Assert.True(parser.ParseAll(path, null, null, AuxMailParser.AttachFlag.Normal));
            Assert.Equal(300L, Assert.Single(parser.Attachments).FileSize);
            Assert.Equal(2, Directory.GetFiles(_dir).Length);
        }

        [Fact]
        public void InlineImageInMultipartRelatedHasItsContentId()
        {
            string path = WriteEml(
                "From: a@example.com",
                "Content-Type: multipart/related; type=\"text/html\"; boundary=rel",
                "",
                "--rel",
                "Content-Type: text/html; charset=us-ascii",
                "",
                "<img src=\"cid:logo@example.com\">",
                "--rel",
                "Content-Type: image/png; name=\"=?UTF-8?B?44Ot44K0LnBuZw==?=\"",
                "Content-ID: <logo@example.com>",
                "Content-Transfer-Encoding: base64",
                "",
                "iVBORw0KGgo=",
                "--rel--");
            var parser = new AuxMailParser();

            Assert.True(parser.ParseAll(path, _dir, "m", AuxMailParser.AttachFlag.ATTACH_SAVE));
            Assert.Equal("<img src=\"cid:logo@example.com\">", parser.HtmlText);
            Assert.Equal("", parser.Text);
            AuxAttachContent ac = Assert.Single(parser.Attachments);
            Assert.Equal(AuxAttachContent.AttachType.ATTACH_INLINE, ac.Type);
            Assert.Equal("logo@example.com", ac.ContentId);
            Assert.Equal("\u30ed\u30b4.png", ac.FileName);
            Assert.Equal(8L, ac.FileSize);
        }
    }
}
