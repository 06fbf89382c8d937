using System;
using System.Text.RegularExpressions;
using Xunit;
using TABS.MailCarrier.StgBase;

namespace Tests.Web
{
    /// <summary>
    /// The system administration pages over HTTP: administrators, their access log, antivirus,
    /// password policy, spamout and the blocked IPs.
    /// </summary>
    public class SysAdminTests
    {

        private static string NewId(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        private static string Config(string name)
        {
            return (string)Site.Sql("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @n", "@n", name);
        }

        private static bool Disabled(Browser browser, string name)
        {
            return Regex.Match(browser.Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>").Value.Contains("disabled");
        }

        [Fact]
        public void AdministratorIsCreatedLogsOnIsEditedAndDeletedButSaStays()
        {
            string id = NewId("adm");
            Browser sa = new Browser().LogOn("sa", "admin");
            sa.Get("SysAdmin/AdminConfig.aspx?new=true");
            sa.Click("ApplyButton", "AdminIdTextBox", " " + id + " ", "PwdTextBox1", "pw-" + id, "PwdTextBox2", "pw-" + id, "DescTextBox", "Night shift");
            Assert.EndsWith("/SysAdmin/AdminList.aspx", sa.Address.AbsolutePath);
            Assert.Contains(id, sa.Text);
            // Only the other rows have a delete button: sa's row has none.
            int rows = (int)Site.Sql("SELECT COUNT(*) FROM McSystemAdmin");
            Assert.Equal(rows - 1, Regex.Matches(sa.Html, "name=\"AdminGrid\\$Item\\d+\\$DeleteColumn\"").Count);
            Match saRow = Regex.Match(sa.Html, "<tr[^>]*>(?:(?!</tr>).)*id=sa\"(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            Assert.True(saRow.Success);
            Assert.DoesNotContain("DeleteColumn", saRow.Value);

            // The new administrator logs on and is sent from the list to the own account page.
            Browser admin = new Browser().LogOn(id, "pw-" + id);
            Assert.EndsWith("/Default.aspx", admin.Address.AbsolutePath);
            admin.Get("SysAdmin/AdminList.aspx");
            Assert.EndsWith("/SysAdmin/admininfo.aspx", admin.Address.AbsolutePath);
            Assert.Equal(id, admin.Field("AdminIdTextBox"));

            sa.Get("SysAdmin/AdminConfig.aspx?id=" + id);
            Assert.Equal("Night shift", sa.Field("DescTextBox"));
            sa.Click("ApplyButton", "PwdTextBox1", "", "PwdTextBox2", "", "DescTextBox", "Day shift");
            Assert.Equal("Day shift", (string)Site.Sql("SELECT sa_desc FROM McSystemAdmin WHERE sa_id = @id", "@id", id));
            Assert.Equal("pw-" + id, (string)Site.Sql("SELECT sa_pwd FROM McSystemAdmin WHERE sa_id = @id", "@id", id));

            string button = Regex.Match(sa.Html, "id=" + id + "\">.*?name=\"(AdminGrid\\$Item\\d+\\$DeleteColumn)\"", RegexOptions.Singleline).Groups[1].Value;
            sa.Click(button, button + ".x", "3", button + ".y", "3");
            Assert.DoesNotContain(id, sa.Text);
            Assert.Equal(0, (int)Site.Sql("SELECT COUNT(*) FROM McSystemAdmin WHERE sa_id = @id", "@id", id));
            Assert.Equal(3, (int)Site.Sql("SELECT COUNT(*) FROM McAdminAccessLog WHERE al_operation = 9 AND al_desc LIKE @d", "@d", "%" + id));
            Assert.Equal(1, (int)Site.Sql("SELECT COUNT(*) FROM McSystemAdmin WHERE sa_id = 'sa'"));
        }

        [Fact]
        public void OwnAccountRefusesAMismatchedConfirmationAndSavesAMatchingOne()
        {
            string id = NewId("own");
            Site.Sql("INSERT INTO McSystemAdmin(sa_id, sa_pwd, sa_desc) VALUES (@id, 'old', 'before')", "@id", id);
            Browser admin = new Browser().LogOn(id, "old");
            admin.Get("SysAdmin/admininfo.aspx");
            Assert.Equal("before", admin.Field("DescTextBox"));

            admin.Click("ApplyButton", "PwdTextBox1", "new-1", "PwdTextBox2", "new-2", "DescTextBox", "after");
            Assert.Contains("The passwords do not match.", admin.Text);
            Assert.Equal("old", (string)Site.Sql("SELECT sa_pwd FROM McSystemAdmin WHERE sa_id = @id", "@id", id));

            admin.Click("ApplyButton", "PwdTextBox1", "new-1", "PwdTextBox2", "new-1", "DescTextBox", "after");
            Assert.Contains("Saved.", admin.Text);
            Assert.Equal("new-1", (string)Site.Sql("SELECT sa_pwd FROM McSystemAdmin WHERE sa_id = @id", "@id", id));
            Assert.Equal("after", (string)Site.Sql("SELECT sa_desc FROM McSystemAdmin WHERE sa_id = @id", "@id", id));
        }

        [Fact]
        public void AccessLogFiltersByAccountIpAndOperationAndPages()
        {
            string account = NewId("log");
            string[] ips = { "10.1.0.1", "10.1.0.2", "10.1.0.3" };
            int[] ops = { 1, 3, 3 };
            for (int i = 0; i < 3; i++)
            {
                Site.Sql("INSERT INTO McAdminAccessLog(al_id, al_time, al_ip, al_loginaddr, al_operation, al_desc) VALUES (NEWID(), DATEADD(minute, @m, GETDATE()), @ip, @a, @op, NULL)",
                    "@m", i - 10, "@ip", ips[i], "@a", account, "@op", ops[i]);
            }
            Site.Sql("INSERT INTO McAdminAccessLog(al_id, al_time, al_ip, al_loginaddr, al_operation) VALUES (NEWID(), DATEADD(day, -40, GETDATE()), '10.1.0.9', @a, 3)", "@a", account);
            string today = DateTime.Today.ToString("yyyy-MM-dd"), before = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd");

            Browser sa = new Browser().LogOn("sa", "admin");
            sa.Get("SysAdmin/AdminAccessLogList.aspx");
            Assert.Equal(DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"), sa.Field("BeginDatePicker"));
            sa.Click("ApplyButton", "BeginDatePicker", before, "EndDatePicker", today, "ClientipTextBox", "", "AccountTextBox", account, "OperationList", "3", "PageTextBox", "1");
            Assert.Contains("Page 1 of 2 (2 items)", sa.Text);
            Assert.Contains("10.1.0.3", sa.Text);
            Assert.Contains("Logon failed", sa.Text);
            sa.PostBack("LogGrid$Pager$NextButton", "", "BeginDatePicker", before, "EndDatePicker", today, "ClientipTextBox", "", "AccountTextBox", account, "OperationList", "3", "PageTextBox", "1");
            Assert.Contains("Page 2 of 2 (2 items)", sa.Text);
            Assert.Contains("10.1.0.2", sa.Text);

            sa.Click("ApplyButton", "BeginDatePicker", before, "EndDatePicker", today, "ClientipTextBox", "10.1.0.1", "AccountTextBox", account, "OperationList", "0", "PageTextBox", "20");
            Assert.Contains("Page 1 of 1 (1 items)", sa.Text);
            Assert.Contains("Logon", sa.Text);
            // The row older than the dates given stays out.
            sa.Click("ApplyButton", "BeginDatePicker", before, "EndDatePicker", today, "ClientipTextBox", "10.1.0.9", "AccountTextBox", account, "OperationList", "0", "PageTextBox", "20");
            Assert.Contains("No log rows match.", sa.Text);
        }

        [Fact]
        public void AntivirusSettingsAreSaved()
        {
            Browser sa = new Browser().LogOn("sa", "admin");
            sa.Get("Antivirus/AvConfig.aspx");
            Assert.Contains("exe;com;bat", sa.Text);
            sa.Click("ApplyButton", "SophosCheckBox", "on", "Engine", "AvastButton", "DenyVbaCheckBox", "on", "UnsafeAttach2", " docm;xlsm ");
            Assert.Contains("OptionChangeApplied();", sa.Html);
            Assert.Equal(1, (int)Site.Sql("SELECT UseAv FROM McGlobal"));
            Assert.Equal("avast", Config("AvEngine"));
            Assert.Equal("true", Config("DenyRecvVbaScript"));
            Assert.Equal("false", Config("DenyRecvMalware"));
            Assert.Equal("docm;xlsm", Config("UnsafeAttach2"));
        }

        [Fact]
        public void PasswordPolicyIsSavedAndAppliedToAllDomains()
        {
            Guid dmId = Guid.NewGuid();
            Site.Sql("INSERT INTO McDomain(dm_id, dm_name) VALUES (@id, @name)", "@id", dmId, "@name", NewId("pp") + ".example");
            Browser sa = new Browser().LogOn("sa", "admin");
            sa.Get("Domain/PasswordPolicy.aspx");
            string minLen = sa.Field("MinLenTextBox"), maxAge = sa.Field("MaxAgeTextBox"), rules = Config("PasswordMatchRuleCount");
            try
            {
                sa.Click("ApplyButton", "MinLenTextBox", "11", "MaxAgeTextBox", "45", "MatchCountDropDownList", "4");
                Assert.Contains("OptionChangeApplied();", sa.Html);
                Assert.Equal("11", Config("PasswordMinLen"));
                Assert.Equal("45", Config("PasswordMaxAge"));
                Assert.Equal("4", Config("PasswordMatchRuleCount"));

                sa.Click("ApplyAllButton");
                Assert.Contains("AllDomainChangeApplied();", sa.Html);
                Assert.Equal(4, (int)Site.Sql("SELECT dm_flag FROM McDomain WHERE dm_id = @id", "@id", dmId) & 4);
            }
            finally
            {
                Site.Sql("UPDATE McGlobalConfig SET gc_attrvalue = @v WHERE gc_attrname = 'PasswordMinLen'", "@v", minLen);
                Site.Sql("UPDATE McGlobalConfig SET gc_attrvalue = @v WHERE gc_attrname = 'PasswordMaxAge'", "@v", maxAge);
                Site.Sql("UPDATE McGlobalConfig SET gc_attrvalue = @v WHERE gc_attrname = 'PasswordMatchRuleCount'", "@v", rules);
            }
        }

        [Fact]
        public void SpamoutLimitsAreSavedAndTheCorpusRebuilt()
        {
            Guid corpus = new Guid("8484AECE-E369-4753-84BD-7ED8F4B18EED");
            Site.Sql("DELETE FROM McSpamoutCorpus WHERE dm_id = @dm", "@dm", corpus);
            Site.Sql("INSERT INTO McSpamoutCorpus(dm_id, so_word, so_ham, so_spam) VALUES (@dm, '--------hnjhsbfhfhsbfhv_hamspam----', 30, 120)", "@dm", corpus);
            Site.Sql("INSERT INTO McSpamoutCorpus(dm_id, so_word, so_ham, so_spam) VALUES (@dm, 'offer', 1, 40)", "@dm", corpus);
            Guid msg = Guid.NewGuid();
            Site.Sql("INSERT INTO McSpamoutMsg(sm_id, sm_type, sm_learned, sm_time) VALUES (@id, 1, 1, GETDATE())", "@id", msg);

            Browser sa = new Browser().LogOn("sa", "admin");
            sa.Get("Spamout/SpamoutConfig.aspx");
            Assert.Matches("Learnt messages 150 Spam 120 Ham 30 Ham to spam 25[.,]00 ?% Words 2", Regex.Replace(sa.Text, "\\s+", " "));
            sa.Click("ApplyButton", "SpamLimitTextBox", "7.5", "HamLimitTextBox", "15.00", "KeepDayTextBox", "14");
            Assert.Equal(7.5, (double)Site.Sql("SELECT SpamLimit FROM McGlobal"));
            Assert.Equal(14, (int)Site.Sql("SELECT KeepSoMailDay FROM McGlobal"));

            sa.Click("RebuildCorpusButton");
            Assert.Matches("Learnt messages 0 Spam 0 Ham 0 .* Words 0", Regex.Replace(sa.Text, "\\s+", " "));
            Assert.Equal(0, (int)Site.Sql("SELECT COUNT(*) FROM McSpamoutCorpus WHERE dm_id = @dm", "@dm", corpus));
            Assert.Equal(0, (int)Site.Sql("SELECT sm_learned FROM McSpamoutMsg WHERE sm_id = @id", "@id", msg));
        }

        [Fact]
        public void BlockedIpsAreListedAndUnblocked()
        {
            Site.Sql("DELETE FROM McBlockedIP");
            Site.Sql("INSERT INTO McBlockedIP(bi_ip, bi_category, bi_time) VALUES ('192.0.2.7', 2, GETDATE())");
            Site.Sql("INSERT INTO McBlockedIP(bi_ip, bi_category, bi_time) VALUES ('192.0.2.8', 3, DATEADD(minute, -5, GETDATE()))");
            Browser sa = new Browser().LogOn("sa", "admin");
            sa.Get("Rtds/RtdsBlockedIPs.aspx");
            Assert.Matches("192\\.0\\.2\\.7 POP3 .* 192\\.0\\.2\\.8 IMAP", Regex.Replace(sa.Text, "\\s+", " "));
            sa.PostBack("RtdsGrid$Item0$DeleteColumn", "");
            Assert.DoesNotContain("192.0.2.7", sa.Text);
            Assert.Contains("192.0.2.8", sa.Text);
            Assert.Equal(0, (int)Site.Sql("SELECT COUNT(*) FROM McBlockedIP WHERE bi_ip = '192.0.2.7'"));
        }

        [Fact]
        public void DomainAdminIsKeptOutOfSystemPages()
        {
            string domain = NewId("dom") + ".example";
            Guid dmId = Site.AddDomain(domain), du = Guid.NewGuid();
            Guid admins = Site.Group(dmId, Mcsp.AccessGroupType.DomainAdmin);
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name, du_password) VALUES (@du, @dm, 'boss', 'Boss', 'secret')", "@du", du, "@dm", dmId);
            Site.Sql("INSERT INTO McAccessGroupUser(ag_id, du_id) VALUES (@ag, @du)", "@ag", admins, "@du", du);

            Browser boss = new Browser().LogOn("boss@" + domain, "secret");
            Assert.EndsWith("/Default.aspx", boss.Address.AbsolutePath);
            boss.Get("SysAdmin/AdminList.aspx");
            Assert.EndsWith("/SysAdmin/admininfo.aspx", boss.Address.AbsolutePath);
            Assert.DoesNotContain("System administrator", boss.Field("DescTextBox") ?? "");
            Assert.True(Disabled(boss, "ApplyButton"));
            boss.Get("Antivirus/AvConfig.aspx");
            Assert.True(Disabled(boss, "ApplyButton"));
        }
    }
}
