using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using TABS.MailCarrier.StgBase;

namespace Tests.Web
{
    /// <summary>The mail server settings pages over HTTP: global settings, POP3, SMTP servers, real-time log.</summary>
    public class MailServerTests
    {

        /// <summary>The page's text with its white space runs made one space.</summary>
        private static string Text(Browser browser)
        {
            return Regex.Replace(browser.Text, @"\s+", " ");
        }

        private static string Config(string name)
        {
            return (string)Site.Sql("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @n", "@n", name);
        }

        [Fact]
        public void MtConfigSavesRetentionAndDomesticRangeAndClampsPop3Retrieval()
        {
            Site.Sql("INSERT INTO McGlobalConfig VALUES ('AutoPop3RetrInterval', '200')");
            Site.Sql("INSERT INTO McGlobalConfig VALUES ('AutoPop3MaxRetrCount', '50')");
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/MtConfig.aspx");
            // Out of range (5-120) shows the default 10; in range stays.
            Assert.Equal("10", browser.Field("Pop3RetrPage$IntervalTextBox"));
            Assert.Equal("50", browser.Field("Pop3RetrPage$RetrCountTextBox"));
            Assert.Equal("30", browser.Field("Pop3RetrPage$TimeoutTextBox"));

            browser.PostBack("RadAjaxManager1", "Ip4Domestic|10.20.0.0|10.20.255.255");
            Assert.Contains("10.20.0.0 ~ 10.20.255.255", Text(browser));
            var fields = new System.Collections.Generic.List<string>();
            foreach (string box in new[] { "RLog", "SLog", "PLog", "WLog", "ELog", "SFail", "Trash", "MassAttach" })
            {
                fields.Add("MaintenancePage$" + box + "TextBox");
                fields.Add(box == "RLog" ? "45" : box == "MassAttach" ? "12" : "30");
            }
            fields.AddRange(new[] { "ProtectServerPage$SendQueueTextBox", "1024", "NotifyMailPage$MboxLimitTextBox", "90", "NotifyMailPage$NotifyDaysTextBox", "7",
                "Pop3RetrPage$IntervalTextBox", "10", "Pop3RetrPage$RetrCountTextBox", "50", "Pop3RetrPage$TimeoutTextBox", "30" });
            browser.Click("ApplyButton", fields.ToArray());
            Assert.Contains("OptionChangeApplied();", browser.Html);

            Assert.Equal(45, (int)Site.Sql("SELECT KeepSmtpRLogDay FROM McGlobal"));
            Assert.Equal("12", Config("MassMailAttachRetainDays"));
            Assert.Equal("10", Config("AutoPop3RetrInterval"));
            Assert.Equal(1, (int)Site.Sql("SELECT COUNT(*) FROM McIp4DomesticUserDefined WHERE mi_snoip = '10.20.0.0' AND mi_sip = 169082880 AND mi_eip = 169148415"));
        }

        [Fact]
        public void Pop3ConfigSavesBindAndLock()
        {
            Guid id = (Guid)Site.Sql("SELECT p3_id FROM McPop3");
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/Pop3Config.aspx?value=" + id);
            Assert.Contains("POP3 server: POP3", Text(browser));
            Assert.Equal("10", browser.Field("LockPage$LockTimeTextBox"));
            browser.Click("ApplyButton", "NetBindPage$NetBind", "AllowIpButton", "NetBindPage$IpTextBox", "127.0.0.1", "NetBindPage$PortTextBox", "1110",
                "NetBindPage$SslPortTextBox", "995", "IpAccessPage$IpAccess", "AllowButton", "LockPage$LockCheckBox", "on",
                "LockPage$LockTimeTextBox", "15", "LockPage$LockFailTextBox", "4", "LogOptionPage$FileCheckBox", "on");
            Assert.Contains("OptionChangeApplied();", browser.Html);
            Assert.Equal("127.0.0.1 1110 1 900 4 1", Site.Sql("SELECT p3_ip + ' ' + CAST(p3_port AS nvarchar) + ' ' + CAST(p3_uselock AS nvarchar) + ' ' "
                + "+ CAST(p3_locktime AS nvarchar) + ' ' + CAST(p3_lockfail AS nvarchar) + ' ' + CAST(p3_reqflag AS nvarchar) FROM McPop3 WHERE p3_id = @id", "@id", id));
        }

        [Fact]
        public void SmtpsConfigEmptiesQueueAndSavesReturnMailAndSmartHost()
        {
            Guid id = (Guid)Site.Sql("SELECT ss_id FROM McSmtpS");
            for (int i = 0; i < 3; i++)
            {
                Site.Sql("INSERT INTO McSmtpsMsgQueue(sq_msgid, ss_id, fg_id) VALUES (NEWID(), @id, NEWID())", "@id", id);
            }
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/SmtpsConfig.aspx?value=" + id);
            Assert.Contains("Messages in the queue: 3", Text(browser));
            browser.Click("SenderQueuePage$DeleteButton", "NetBindPage$NetBind4Smtps", "AllowAllButton");
            Assert.Contains("Messages in the queue: 0", Text(browser));
            Assert.Equal(0, (int)Site.Sql("SELECT COUNT(*) FROM McSmtpsMsgQueue WHERE ss_id = @id", "@id", id));

            browser.Click("ApplyButton", "SenderQueuePage$HeloTextBox", "mail.example.com", "SenderQueuePage$RetFromTextBox", "postmaster",
                "NetBindPage$NetBind4Smtps", "AllowAllButton", "OutboundPage$OutboundCheckBox", "on", "OutboundPage$IPTextBox", "10.0.0.25",
                "OutboundPage$PortTextBox", "587", "OutboundPage$IDTextBox", "relay", "LogOptionPage$DbCheckBox", "on");
            Assert.Contains("OptionChangeApplied();", browser.Html);
            Assert.Equal("mail.example.com postmaster 1 10.0.0.25 587 relay 2", Site.Sql("SELECT ss_helo + ' ' + ss_retFrom + ' ' + CAST(ss_outbound AS nvarchar) + ' ' "
                + "+ ss_outboundIp + ' ' + CAST(ss_outboundPort AS nvarchar) + ' ' + ss_outboundId + ' ' + CAST(ss_etcflag AS nvarchar) FROM McSmtpS WHERE ss_id = @id", "@id", id));
        }

        [Fact]
        public void SmtprConfigShowsRelayListsByTypeAndSavesThemBackUnchanged()
        {
            Guid id = (Guid)Site.Sql("SELECT sr_id FROM McSmtpR");
            Site.Sql("UPDATE McSmtpR SET sr_relayType = 1, sr_relayAllowIps = 'a10.0.0.1;b10.1.0.0,255.255.0.0;', sr_relayDenyIps = 'c1.1.1.1,1.1.1.9;', sr_etcflag = 3");
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/SmtprConfig.aspx?value=" + id);
            // The allowed addresses are the exceptions of "relay for none", the denied ones those of "relay for all".
            Assert.Contains("except: 1.1.1.1~1.1.1.9 Relay for no address, except: 10.0.0.1 10.1.0.0(255.255.0.0)", Text(browser));
            browser.PostBack("RadAjaxManager1", "Relay|1|2.2.2.2|a2.2.2.2", "RelayPage$Relay", "DenyButton");
            browser.Click("ApplyButton", "RelayPage$Relay", "DenyButton", "BlockSendingPage$BlockCheckBox", "on", "DnsPage$Dns1TextBox", "8.8.8.8");
            Assert.Equal("a10.0.0.1;b10.1.0.0,255.255.0.0;a2.2.2.2;|c1.1.1.1,1.1.1.9;|1|7|8.8.8.8", Site.Sql("SELECT sr_relayAllowIps + '|' + sr_relayDenyIps + '|' "
                + "+ CAST(sr_relayType AS nvarchar) + '|' + CAST(sr_etcflag AS nvarchar) + '|' + sr_dnsIp1 FROM McSmtpR WHERE sr_id = @id", "@id", id));
        }

        [Fact]
        public void RealTimeLogViewShowsTheLogFilteredByService()
        {
            // The site runs with its copy as the temp folder, where the daemons' log is.
            string site = null;
            foreach (string dir in Directory.GetDirectories(Path.GetTempPath(), "admin-tests-web-*"))
            {
                if (File.Exists(Path.Combine(dir, "Web.config")) && File.ReadAllText(Path.Combine(dir, "Web.config")).Contains("Catalog=" + Site.Database + ";")) site = dir;
            }
            File.WriteAllText(Path.Combine(site, "mc7rtlog.txt"), "2026-12-14 05:01:02\t2\tconnection from 10.0.0.5\n2026-12-14 05:01:03\t3\tuser kim logged on\nnot a log line\n");
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/RealTimeLogView.aspx");
            Assert.Contains("SMTP connection from 10.0.0.5", Text(browser));
            Assert.Contains("POP3 user kim logged on", Text(browser));
            Assert.DoesNotContain("not a log line", browser.Text);
            File.AppendAllText(Path.Combine(site, "mc7rtlog.txt"), "2026-12-14 05:02:00\t3\tuser lee logged on\n");
            browser.PostBack("ServiceList", "", "ServiceList", "POP3");
            Assert.Contains("user lee logged on", browser.Text);
            Assert.DoesNotContain("connection from 10.0.0.5", browser.Text);
        }

        [Fact]
        public void ApplyIsDisabledForADomainAdmin()
        {
            string domain = "dom-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example";
            Guid dmId = Site.AddDomain(domain), du = Guid.NewGuid();
            Guid group = Site.Group(dmId, Mcsp.AccessGroupType.DomainAdmin);
            var sha = new StringBuilder();
            foreach (byte b in SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes("boss:secret"))) sha.Append(b.ToString("x2"));
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name, du_password) VALUES (@du, @dm, 'boss', 'boss', @pwd)", "@du", du, "@dm", dmId, "@pwd", sha.ToString());
            Site.Sql("INSERT INTO McAccessGroupUser(ag_id, du_id) VALUES (@ag, @du)", "@ag", group, "@du", du);
            Site.Sql("INSERT INTO McGlobalConfig(gc_attrname, gc_attrvalue) VALUES ('UseOnewayPassword', 'true')");
            try
            {
                var browser = new Browser();
                browser.Get("Logon.aspx");
                browser.Click("LogonButton", "UserTextbox", "boss@" + domain, "PwdTextbox", "secret", "LangComboBox", "en");
                browser.Get("MailServer/MtConfig.aspx");
                Assert.Matches("<input[^>]*name=\"ApplyButton\"[^>]*disabled", browser.Html);
                int before = (int)Site.Sql("SELECT KeepTrashboxDay FROM McGlobal");
                browser.Click("ApplyButton", "MaintenancePage$TrashTextBox", (before + 1).ToString());
                Assert.Equal(before, (int)Site.Sql("SELECT KeepTrashboxDay FROM McGlobal"));
            }
            finally
            {
                Site.Sql("DELETE FROM McGlobalConfig WHERE gc_attrname = 'UseOnewayPassword'");
            }
        }
    }
}
