using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using TABS.MailCarrier.StgBase;

namespace Tests.Web
{
    /// <summary>The domain list, a domain's settings, its message filters and spam options, over HTTP.</summary>
    public class DomainTests
    {

        private static string NewName(string prefix)
        {
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example";
        }

        /// <summary>A domain as the list page makes it, with a spam option set.</summary>
        private static Guid AddDomain(string name)
        {
            Guid id = Site.AddDomain(name);
            Site.Sql("UPDATE McDomainSpam SET dms_flag = 512 WHERE dm_id = @id", "@id", id);
            return id;
        }

        private static int Count(string sql, Guid id)
        {
            return Convert.ToInt32(Site.Sql(sql, "@id", id));
        }

        /// <summary>Whether the response runs the script (the AJAX manager's response scripts).</summary>
        private static bool Runs(Browser browser, string call)
        {
            return Regex.IsMatch(browser.Html, "';\\s*\\n" + Regex.Escape(call));
        }

        [Fact]
        public void DomainListCreatesWithItsGroupsRefusesADuplicateShowsLimitsAndDeletesWithWhatItHolds()
        {
            string limited = NewName("limited");
            Guid limitedId = AddDomain(limited);
            Site.Sql("UPDATE McDomain SET dm_maxuser = 5, dm_maxmbox = 1572864 WHERE dm_id = @id", "@id", limitedId);
            string name = NewName("new");

            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Domain/DomainList.aspx");
            browser.PostBack("DomainGrid$CommandItem$AddButton", "");
            browser.Click("DomainGrid$InsertItem$InsertButton", "DomainGrid$InsertItem$DomainTextBox", " " + name.ToUpper() + " ",
                "DomainGrid$InsertItem$DescTextBox", "Branch");
            Guid id = (Guid)Site.Sql("SELECT dm_id FROM McDomain WHERE dm_name = @name", "@name", name);
            Assert.True(Runs(browser, "RefreshMainTree()"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McDomainSpam WHERE dm_id = @id", id));
            Assert.Equal("2:Domain administrators,3:Domain users", string.Join(",", new[] { 2, 3 }.Select(type => type + ":"
                + Site.Sql("SELECT ag_name FROM McAccessGroup WHERE dm_id = @id AND ag_type = @type", "@id", id, "@type", type))));
            string text = Regex.Replace(browser.Text, @"\s+", " ");
            Assert.Contains(name + " Branch no limit 0 no limit no limit", text);
            Assert.Contains(limited + " 5 0 no limit 1 MB", text);

            browser.PostBack("DomainGrid$CommandItem$AddButton", "");
            browser.Click("DomainGrid$InsertItem$InsertButton", "DomainGrid$InsertItem$DomainTextBox", name, "DomainGrid$InsertItem$DescTextBox", "");
            Assert.True(Runs(browser, "ShowErrorDupDomain()"));
            Assert.False(Runs(browser, "RefreshMainTree()"));
            Assert.Equal(1, Convert.ToInt32(Site.Sql("SELECT COUNT(*) FROM McDomain WHERE dm_name = @name", "@name", name)));

            // What the domain holds: an account with a mailbox in its users' group, a calendar with rights and a mailing list.
            Guid du = Guid.NewGuid(), mb = Guid.NewGuid(), cl = Guid.NewGuid();
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name) VALUES (@du, @id, 'ann', 'Ann')", "@du", du, "@id", id);
            Site.Sql("INSERT INTO McRsMailBox(mb_id, mb_owner_id, mb_name, mb_resourceType, mb_order, mb_usedSize) VALUES (@mb, @du, 'mcInbox', 1, 1, 0)", "@mb", mb, "@du", du);
            Site.Sql("INSERT INTO McAccessGroupUser(ag_id, du_id) SELECT ag_id, @du FROM McAccessGroup WHERE dm_id = @id AND ag_type = 3", "@du", du, "@id", id);
            Site.Sql("INSERT INTO McRsCalendar(cl_id, cl_owner_id, cl_name, cl_order) VALUES (@cl, @id, 'Holidays', 1)", "@cl", cl, "@id", id);
            Site.Sql("INSERT INTO McResourceAccessGroup(ag_id, rs_id, ra_rights) SELECT ag_id, @cl, 9 FROM McAccessGroup WHERE dm_id = @id", "@cl", cl, "@id", id);
            Site.Sql("INSERT INTO McMailingList(ml_id, dm_id, ml_mailId, ml_name, ml_list, ml_flag) VALUES (NEWID(), @id, 'all', 'All', '', 0)", "@id", id);

            int row = Convert.ToInt32(Site.Sql("SELECT COUNT(*) FROM McDomain WHERE dm_name < @name", "@name", name));
            browser.PostBack("DomainGrid$Item" + row + "$DeleteButton", "");
            Assert.True(Runs(browser, "RefreshMainTree()"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McDomain WHERE dm_id = @id", id));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McDomainSpam WHERE dm_id = @id", id));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McDomainUser WHERE dm_id = @id", id) + Count("SELECT COUNT(*) FROM McRsMailBox WHERE mb_owner_id = @id", du)
                + Count("SELECT COUNT(*) FROM McAccessGroupUser WHERE du_id = @id", du) + Count("SELECT COUNT(*) FROM McAccessGroup WHERE dm_id = @id", id)
                + Count("SELECT COUNT(*) FROM McRsCalendar WHERE cl_owner_id = @id", id) + Count("SELECT COUNT(*) FROM McResourceAccessGroup WHERE rs_id = @id", cl)
                + Count("SELECT COUNT(*) FROM McMailingList WHERE dm_id = @id", id));
            Assert.DoesNotContain(name, browser.Text);
        }

        [Fact]
        public void DomainConfigSavesSettingsAndAliases()
        {
            string name = NewName("cfg");
            Guid id = AddDomain(name);
            Site.Sql("INSERT INTO McDomainAlias(dm_id, da_name) VALUES (@id, 'old.example')", "@id", id);

            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Domain/DomainConfig.aspx?value=" + id);
            Assert.Contains("<option value=\"old.example\">", browser.Html);
            // A browser posts each group of radio buttons.
            string[] radios = { "MaxUser", "UnlimitUserButton", "MaxRelay", "UnlimitMaxRelayButton", "Mbox", "UnlimitMboxButton", "Fbox", "UnlimitFboxButton", "Board", "UnlimitBoardButton" };
            browser.Click("AliasAddButton", radios.Concat(new[] { "AliasTextBox", "Mail.Example" }).ToArray());
            browser.Click("AliasDelButton", radios.Concat(new[] { "AliasListBox", "old.example" }).ToArray());
            browser.Click("ApplyButton", "DomainTextBox", name, "DescTextBox", "Head office", "MaxUser", "UnlimitUserButton", "MaxUserTextBox", "0",
                "MaxRelay", "LimitMaxRelayButton", "MaxRelayTextBox", "300", "Mbox", "LimitMboxButton", "MaxMboxTextBox", "200",
                "Fbox", "UnlimitFboxButton", "MaxFboxTextBox", "500", "Board", "UnlimitBoardButton", "MaxBoardTextBox", "500",
                "UseAutoDelCheckBox", "on", "DelDayTextBox", "90", "WorkBeginTimePicker", "08:30", "WorkEndTimePicker", "17:00",
                "NotifyFullCheckBox", "on", "Notify90pCheckBox", "on", "NotifyAddrsTextBox", "admin@" + name);
            Assert.Contains("OptionChangeApplied();", browser.Html);

            Assert.Equal("Head office", Site.Sql("SELECT dm_desc FROM McDomain WHERE dm_id = @id", "@id", id));
            Assert.Equal(200L * 1024 * 1024, Convert.ToInt64(Site.Sql("SELECT dm_maxmbox FROM McDomain WHERE dm_id = @id", "@id", id)));
            Assert.Equal(-1, Count("SELECT dm_maxuser FROM McDomain WHERE dm_id = @id", id));
            Assert.Equal("mail.example", Site.Sql("SELECT da_name FROM McDomainAlias WHERE dm_id = @id", "@id", id));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McDomainAlias WHERE dm_id = @id", id));
            Assert.Equal(8 * 60 + 30, Count("SELECT dc_work_begin FROM McDomainCalendar WHERE dm_id = @id", id));
            Assert.Equal(5, Count("SELECT dmm_notifyfull FROM McDomainManage WHERE dm_id = @id", id));

            browser.Get("Domain/DomainConfig.aspx?value=" + id);
            Assert.Equal("200", browser.Field("MaxMboxTextBox"));
            Assert.Equal("300", browser.Field("MaxRelayTextBox"));
            Assert.Equal("17:00", browser.Field("WorkEndTimePicker"));
            Assert.Contains("<option value=\"mail.example\">", browser.Html);
            Assert.Matches("value=\"LimitMboxButton\" checked", browser.Html);
        }

        [Fact]
        public void FilterConfigSavesWordsAndKeepsTheSpamBits()
        {
            Guid id = AddDomain(NewName("filter"));
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Domain/FilterConfig.aspx?value=" + id);
            browser.Click("FromFilterPage$AddButton", "FromFilterPage$WordTextBox", "casino");
            browser.Click("FromFilterPage$AddButton", "FromFilterPage$WordTextBox", "Casino");
            browser.Click("SubjectFilterPage$AddButton", "SubjectFilterPage$WordTextBox", "lottery");
            browser.Click("ApplyButton", "FromFilterPage$ApplyCheckBox", "on", "SizeCheckBox", "on", "SizeTextBox", "5120", "NoTitleCheckBox", "on");
            Assert.Contains("OptionChangeApplied();", browser.Html);

            Assert.Equal("casino;Casino;", Site.Sql("SELECT dms_fromFilter FROM McDomainSpam WHERE dm_id = @id", "@id", id));
            Assert.Equal("lottery;", Site.Sql("SELECT dms_subjectFilter FROM McDomainSpam WHERE dm_id = @id", "@id", id));
            Assert.Equal(5120, Count("SELECT dms_maxMailSize FROM McDomainSpam WHERE dm_id = @id", id));
            // From, maximum size and no title, with the spam options' SPF bit (512) kept.
            Assert.Equal(0x1 | 0x20 | 0x40 | 512, Count("SELECT dms_flag FROM McDomainSpam WHERE dm_id = @id", id));

            browser.Get("Domain/FilterConfig.aspx?value=" + id);
            Assert.Contains("<option value=\"Casino\">", browser.Html);
            Assert.Matches("id=\"FromFilterPage_ApplyCheckBox\" type=\"checkbox\" name=\"FromFilterPage\\$ApplyCheckBox\" checked", browser.Html);
            Assert.DoesNotMatch("id=\"SubjectFilterPage_ApplyCheckBox\" type=\"checkbox\" name=\"SubjectFilterPage\\$ApplyCheckBox\" checked", browser.Html);

            // An empty size box saves nothing, and the page still answers.
            browser.Click("ApplyButton", "SizeCheckBox", "on", "SizeTextBox", "");
            Assert.DoesNotContain("OptionChangeApplied();", browser.Html);
            Assert.Equal(5120, Count("SELECT dms_maxMailSize FROM McDomainSpam WHERE dm_id = @id", id));
        }

        [Fact]
        public void SpamConfigAddsAndRemovesExceptionsAndSavesTheSummaryMail()
        {
            Guid id = AddDomain(NewName("spam"));
            Site.Sql("INSERT INTO McDomainSpamExcept(dm_id, ex_ip, ex_tag) VALUES (@id, '10.0.0.1', 'old')", "@id", id);
            Site.Sql("INSERT INTO McDomainSpamExcept(dm_id, ex_ip, ex_tag) VALUES (@id, '10.0.0.2', 'kept')", "@id", id);
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Domain/SpamConfig.aspx?value=" + id);
            Assert.Contains("postmaster", browser.Field("FromAddrTextBox"));
            browser.Click("RblAddButton", "RblTextBox", "Zen.Example");
            browser.Click("SpamExAddButton", "SpamExTextBox", "10.0.0.9", "SpamExTagTextBox", "new one");
            browser.Click("SpamExDelButton", "SpamExListBox", "10.0.0.1|old");
            browser.Click("SpamExDomainAddButton", "SpamExDomainTextBox", "gmail.com");
            Assert.Contains("public mail portal", browser.Text);
            browser.Click("ApplyButton", "RcptToTextBox", "50", "SPFCheckBox", "on", "RblServerTree$c0", "on", "SnApplyCheckBox", "on",
                "WeekCheckBox2", "on", "TimeListTextBox", "18:00;9:00;09:00", "FromAddrTextBox", "postmaster", "FromNameTextBox", "Spam notice",
                "SubjectTextBox", "Spam summary", "BodyTextBox", "<p>Held as spam:</p>", "LinkValidDayTextBox", "3");
            Assert.Contains("OptionChangeApplied();", browser.Html);

            Assert.Equal("new one", Site.Sql("SELECT ex_tag FROM McDomainSpamExcept WHERE dm_id = @id AND ex_ip = '10.0.0.9'", "@id", id));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McDomainSpamExcept WHERE dm_id = @id AND ex_ip = '10.0.0.1'", id));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM McDomainSpamExcept WHERE dm_id = @id", id));
            Assert.Equal("gmail.com", Site.Sql("SELECT ex_domain FROM McDomainSpamExcept2 WHERE dm_id = @id", "@id", id));
            Assert.Equal("zen.example,T;", Site.Sql("SELECT dms_Rbls FROM McDomainSpam WHERE dm_id = @id", "@id", id));
            Assert.Equal(512, Count("SELECT dms_flag FROM McDomainSpam WHERE dm_id = @id", id));
            Assert.Equal("09:00;18:00", Site.Sql("SELECT dmn_timelist FROM McDomainSpamNotify WHERE dm_id = @id", "@id", id));
            Assert.Equal(72, Count("SELECT dmn_linkvalidhour FROM McDomainSpamNotify WHERE dm_id = @id", id));

            // Saved again after reopening: the listed exceptions are not added twice, and the rest is saved.
            browser.Get("Domain/SpamConfig.aspx?value=" + id);
            Assert.Contains("10.0.0.9 [new one]", browser.Text);
            Assert.DoesNotContain("10.0.0.1", browser.Text);
            browser.Click("ApplyButton", "RcptToTextBox", "50", "FromAddrTextBox", "postmaster", "FromNameTextBox", "Spam notice",
                "SubjectTextBox", "Changed", "BodyTextBox", "<p>Held as spam:</p>", "LinkValidDayTextBox", "3");
            Assert.Equal("Changed", Site.Sql("SELECT dmn_subject FROM McDomainSpamNotify WHERE dm_id = @id", "@id", id));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM McDomainSpamExcept WHERE dm_id = @id", id));
            Assert.Equal("zen.example,F;", Site.Sql("SELECT dms_Rbls FROM McDomainSpam WHERE dm_id = @id", "@id", id));
        }

        [Fact]
        public void DomainAdminIsKeptToItsOwnDomainAndItsLimits()
        {
            string name = NewName("own");
            string otherName = NewName("other");
            Guid own = AddDomain(name), other = AddDomain(otherName);
            Guid admins = Site.Group(own, Mcsp.AccessGroupType.DomainAdmin), du = Guid.NewGuid();
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name, du_password) VALUES (@du, @dm, 'boss', 'Boss', 'secret')", "@du", du, "@dm", own);
            Site.Sql("INSERT INTO McAccessGroupUser(ag_id, du_id) VALUES (@ag, @du)", "@ag", admins, "@du", du);

            Browser browser = new Browser().LogOn("boss@" + name, "secret");
            browser.Get("Domain/DomainConfig.aspx?value=" + own);
            Assert.Equal(name, browser.Field("DomainTextBox"));
            Assert.Matches("name=\"MaxMboxTextBox\"[^>]*disabled", browser.Html);
            Assert.Matches("name=\"AliasAddButton\"[^>]*disabled", browser.Html);
            Assert.DoesNotMatch("name=\"ApplyButton\"[^>]*disabled", browser.Html);

            browser.Get("Domain/DomainConfig.aspx?value=" + other);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", browser.Html);
            Assert.DoesNotContain(otherName, browser.Html);

            browser.Get("Domain/DomainList.aspx");
            Assert.DoesNotContain("DomainGrid", browser.Html);
        }
    }
}
