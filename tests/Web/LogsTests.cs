using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// The log lists (filters, pages), web logon locks (unlock) and the SMTP reports (sums), over
    /// HTTP on log rows inserted here; each test keeps to days of its own.
    /// </summary>
    public class LogsTests
    {

        /// <summary>The page's text with the white space of the markup made single spaces.</summary>
        private static string Flat(Browser browser)
        {
            return Regex.Replace(browser.Text, @"\s+", " ");
        }

        private static string[] Days(DateTime first, DateTime last, params string[] fields)
        {
            var all = new string[fields.Length + 4];
            all[0] = "BeginDatePicker"; all[1] = first.ToString("yyyy-MM-dd");
            all[2] = "EndDatePicker"; all[3] = last.ToString("yyyy-MM-dd");
            fields.CopyTo(all, 4);
            return all;
        }

        private static void SmtprRow(DateTime begin, int seconds, string ip, string from, int spamType, int auth)
        {
            Site.Sql("INSERT INTO McSmtprLog (sl_btime, sl_etime, sl_clientip, sl_fromaddr, sl_fromdomain, sl_spamtype, sl_auth) VALUES (@b, @e, @ip, @from, @dom, @spam, @auth)",
                "@b", begin, "@e", begin.AddSeconds(seconds), "@ip", ip, "@from", from, "@dom", from.Substring(from.IndexOf('@') + 1), "@spam", spamType, "@auth", auth);
        }

        private static void SmtpsRow(DateTime time, string from, string to, int errType, int bytes)
        {
            Site.Sql("INSERT INTO McSmtpsLog (sl_time, sl_from, sl_to, sl_from_domain, sl_to_domain, sl_errtype, sl_bytes) VALUES (@t, @from, @to, @fd, @td, @err, @bytes)",
                "@t", time, "@from", from, "@to", to, "@fd", from.Substring(from.IndexOf('@') + 1), "@td", to.Substring(to.IndexOf('@') + 1), "@err", errType, "@bytes", bytes);
        }

        [Fact]
        public void SmtpReceiveLogFiltersPagesAndShowsSessionSecondsAndSpamTypes()
        {
            DateTime day = new DateTime(2021, 5, 10, 9, 0, 0);
            SmtprRow(day.AddHours(3), 75, "10.1.1.1", "a@f1.test", 0, 0);
            SmtprRow(day.AddHours(2), 5, "10.1.1.2", "b@f2.test", 4, 0);
            SmtprRow(day.AddHours(1), 5, "10.1.1.2", "c@f2.test", 13, 0);
            SmtprRow(day.AddDays(-3), 5, "10.1.1.2", "d@f2.test", 0, 0);

            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/SmtprLogList.aspx");
            browser.Click("ApplyButton", Days(day, day, "SpamTypeList", "all", "PageTextBox", "2"));
            string text = Flat(browser);
            Assert.Contains("Page 1 of 2 (3 items)", text);
            // Only the seconds part of the 75-second session shows; the end day is inclusive.
            Assert.Contains("2021-05-10T12:00:00 (15sec) 10.1.1.1 a@f1.test f1.test", text);
            Assert.Contains("10.1.1.2 b@f2.test f2.test RBL", text);
            Assert.DoesNotContain("c@f2.test", text);

            browser.PostBack("LogGrid$Pager$NextButton", "", Days(day, day, "SpamTypeList", "all", "PageTextBox", "2"));
            text = Flat(browser);
            Assert.Contains("Page 2 of 2 (3 items)", text);
            Assert.Contains("c@f2.test", text);
            Assert.DoesNotContain("b@f2.test", text);

            // A sender without '@' is a domain; Except RTDS drops code 13 (shown blank).
            browser.Click("ApplyButton", Days(day, day, "FromaddTextBox", "f2.test", "SpamTypeList", "all", "PageTextBox", "10"));
            Assert.Contains("(2 items)", Flat(browser));
            browser.Click("ApplyButton", Days(day, day, "FromaddTextBox", "f2.test", "ExceptRtdsCheckBox", "on", "SpamTypeList", "all", "PageTextBox", "10"));
            Assert.Contains("(1 items)", Flat(browser));
            Assert.Contains("b@f2.test", Flat(browser));
            browser.Click("ApplyButton", Days(day, day, "FromaddTextBox", "a@f1.test", "SpamTypeList", "all", "PageTextBox", "10"));
            Assert.Contains("(1 items)", Flat(browser));
            browser.Click("ApplyButton", Days(day, day, "ClientipTextBox", "10.1.1.2", "FromaddTextBox", "", "SpamTypeList", "rbl", "PageTextBox", "10"));
            Assert.Contains("(1 items)", Flat(browser));
            Assert.Contains("b@f2.test", Flat(browser));
            browser.Click("ApplyButton", Days(day.AddDays(-3), day, "ClientipTextBox", "", "SpamTypeList", "spamno", "PageTextBox", "10"));
            Assert.Contains("(2 items)", Flat(browser));
        }

        [Fact]
        public void SendImapAndWebMailLogsFilterAndNameResults()
        {
            DateTime day = new DateTime(2021, 6, 7, 10, 0, 0);
            SmtpsRow(day, "a@s1.test", "x@r1.test", 0, 100);
            SmtpsRow(day.AddMinutes(1), "a@s1.test", "y@r2.test", 1, 200);
            SmtpsRow(day.AddMinutes(2), "b@s1.test", "y@r2.test", 3, 300);
            Site.Sql("INSERT INTO McImapLog VALUES (@b, @e, '10.3.0.1', 'alice@i.test', 0)", "@b", day, "@e", day.AddSeconds(75));
            Site.Sql("INSERT INTO McImapLog VALUES (@b, @b, '10.3.0.2', 'bob@i.test', 1)", "@b", day.AddMinutes(1));
            Guid dom = Guid.NewGuid();
            Site.Sql("INSERT INTO McDomain (dm_id, dm_name) VALUES (@id, 'w.test')", "@id", dom);
            Site.Sql("INSERT INTO McWebAccessLog (wl_time, wl_domain, wl_ip, wl_loginaddr, wl_operation) VALUES (@t, @d, '10.4.0.1', 'alice@w.test', 1)", "@t", day, "@d", dom);
            Site.Sql("INSERT INTO McWebAccessLog (wl_time, wl_domain, wl_ip, wl_loginaddr, wl_operation) VALUES (@t, @d, '10.4.0.2', 'bob@w.test', 2)", "@t", day, "@d", dom);
            Site.Sql("INSERT INTO McWebAccessLog (wl_time, wl_domain, wl_ip, wl_loginaddr, wl_operation) VALUES (@t, NULL, '10.4.0.3', 'sa', 2)", "@t", day);

            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/SmtpsLogList.aspx");
            browser.Click("ApplyButton", Days(day, day, "ErrTypeList", "all", "PageTextBox", "10"));
            Assert.Contains("(3 items)", Flat(browser));
            Assert.Contains("b@s1.test y@r2.test 300 SMTP", Flat(browser));
            browser.Click("ApplyButton", Days(day, day, "ToTextBox", "y@r2.test", "ErrTypeList", "dns", "PageTextBox", "10"));
            Assert.Contains("(1 items)", Flat(browser));
            Assert.Contains("a@s1.test y@r2.test 200 DNS", Flat(browser));

            browser.Get("MailServer/ImapLogList.aspx");
            browser.Click("ApplyButton", Days(day, day, "ErrCodeList", "all", "PageTextBox", "10"));
            // Here the whole length shows, unlike the SMTP receive log.
            Assert.Contains("2021-06-07T10:00:00 (75sec) 10.3.0.1 alice@i.test OK", Flat(browser));
            browser.Click("ApplyButton", Days(day, day, "UserTextBox", "bob@i.test", "ErrCodeList", "authenticationfail", "PageTextBox", "10"));
            Assert.Contains("(1 items)", Flat(browser));
            Assert.Contains("10.3.0.2 bob@i.test Authentication failed", Flat(browser));

            browser.Get("MailServer/WebAccessLogList.aspx");
            browser.Click("ApplyButton", Days(day, day, "DomainList", "all", "OperationList", "2", "PageTextBox", "10"));
            Assert.Contains("(2 items)", Flat(browser));
            browser.Click("ApplyButton", Days(day, day, "DomainList", dom.ToString(), "OperationList", "2", "PageTextBox", "10"));
            Assert.Contains("(1 items)", Flat(browser));
            Assert.Contains("w.test 10.4.0.2 bob@w.test Logon failed", Flat(browser));
        }

        [Fact]
        public void UnlockRemovesTheWebLogonLock()
        {
            Site.Sql("INSERT INTO McWebAccessLock (wlk_email, wlk_ip, wlk_failcount, wlk_locktime) VALUES ('locked@l.test', '10.5.0.1', 5, GETDATE())");
            Site.Sql("INSERT INTO McWebAccessLock (wlk_email, wlk_ip, wlk_failcount, wlk_locktime) VALUES ('trying@l.test', '10.5.0.2', 1, NULL)");

            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/WebAccessLockUser.aspx");
            Assert.Contains("locked@l.test 10.5.0.1 5", Flat(browser));
            Assert.DoesNotContain("trying@l.test", Flat(browser));
            Assert.Contains("return confirm(&#39;Unlock the web logon of locked@l.test from 10.5.0.1?&#39;);", browser.Html);

            browser.PostBack("LockGrid$Item0$UnlockButton", "");
            Assert.Contains("No web mail logon is locked.", Flat(browser));
            Assert.Equal(0, (int)Site.Sql("SELECT COUNT(*) FROM McWebAccessLock WHERE wlk_email = 'locked@l.test'"));
        }

        [Fact]
        public void ReportGridsSumTheLogRows()
        {
            DateTime first = new DateTime(2021, 7, 1), last = new DateTime(2021, 7, 3);
            SmtprRow(first.AddHours(1), 1, "10.6.0.1", "a@x.test", 0, 1);
            SmtprRow(first.AddHours(2), 1, "10.6.0.1", "a@x.test", 0, 1);
            SmtprRow(last.AddHours(23), 1, "10.6.0.2", "b@x.test", 0, 2);
            SmtprRow(last.AddHours(24), 1, "10.6.0.2", "b@x.test", 0, 2);
            SmtpsRow(first.AddHours(8), "a@s.test", "x@r.test", 0, 1000);
            SmtpsRow(first.AddHours(9), "a@s.test", "y@r.test", 0, 500);
            SmtpsRow(last.AddHours(8), "a@s.test", "z@bad.test", 2, 70);
            SmtpsRow(last.AddHours(9), "b@s.test", "z@bad.test", 2, 30);

            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("MailServer/Report/SmtprReportList.aspx");
            Assert.Contains("href=\"SmtprReport3.aspx\"", browser.Html);
            browser.Get("MailServer/Report/SmtprReport3.aspx");
            browser.Click("ApplyButton", Days(first, last));
            string text = Flat(browser);
            Assert.Contains("10.6.0.1 SMTP AUTH 2", text);
            Assert.Contains("10.6.0.2 Allowed IP 1", text);
            Assert.Contains("SMTP AUTH: 2 (66.67", browser.Html);

            browser.Get("MailServer/Report/SmtpsReportList.aspx");
            Assert.Contains("href=\"SmtpsReport1.aspx\"", browser.Html);
            browser.Get("MailServer/Report/SmtpsReport1.aspx");
            browser.Click("ApplyButton", Days(first, last));
            text = Flat(browser);
            Assert.Contains("7/1/2021 2 0 1500 7/2/2021 0 0 0 7/3/2021 0 2 100 Total 2 2 1600", text);
            Assert.Contains("r.test 2 2 0 1500", text);
            Assert.Contains("bad.test 2 0 2 100", text);
            Assert.Contains("s.test OK 2 s.test TCP 2", text);

            browser.Get("MailServer/Report/SmtpsReport2.aspx");
            browser.Click("ApplyButton", Days(first, last));
            Assert.Contains("7/3/2021 2 Total 2", Flat(browser));
            Assert.Contains("s.test bad.test 2 TCP 2", Flat(browser));
            browser.PostBack("Grid2$Item0$ExpandButton", "", Days(first, last));
            text = Flat(browser);
            Assert.Contains("2021-07-03T08:00:00 a@s.test z@bad.test 70", text);
            Assert.Contains("2021-07-03T09:00:00 b@s.test z@bad.test 30", text);
        }
    }
}
