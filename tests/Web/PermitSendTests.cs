using System;
using System.IO;
using System.Text.RegularExpressions;
using TABS.MailCarrier.StgBase;
using Xunit;

namespace Tests.Web
{
    /// <summary>Send permission over HTTP: settings and the tree node, rules, the queue, the held mail viewer and its download.</summary>
    public class PermitSendTests
    {

        private static Guid AddDomain()
        {
            Guid id = Guid.NewGuid();
            Site.Sql("INSERT INTO McDomain(dm_id, dm_name) VALUES (@id, @name)", "@id", id, "@name", "ps-" + id.ToString("N").Substring(0, 6) + ".example");
            return id;
        }

        /// <summary>An account with an inbox (a mailbox mcInbox and its root folder).</summary>
        private static Guid AddUser(Guid dmId, string user)
        {
            Guid du = Guid.NewGuid(), mb = Guid.NewGuid();
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name) VALUES (@du, @dm, @u, @n)", "@du", du, "@dm", dmId, "@u", user, "@n", user + " Name");
            Site.Sql("INSERT INTO McRsMailBox(mb_id, mb_owner_id, mb_name, mb_resourceType, mb_order, mb_usedSize) VALUES (@mb, @du, 'mcInbox', 1, 1, 0)", "@mb", mb, "@du", du);
            Site.Sql("INSERT INTO McMailboxFolder(md_id, mb_id, md_name, md_parent) VALUES (NEWID(), @mb, 'mcInbox', @root)", "@mb", mb, "@root", Guid.Empty);
            return du;
        }

        /// <summary>The storage folder of that file group type, made when the site has none.</summary>
        private static string FileGroup(int type, out Guid fgId)
        {
            object id = Site.Sql("SELECT fg_id FROM McFileGroup WHERE fg_type = @t", "@t", type);
            if (id == null)
            {
                id = Guid.NewGuid();
                string dir = Path.Combine(Path.GetTempPath(), "admin-tests-fg-" + Guid.NewGuid().ToString("N"));
                Site.Sql("INSERT INTO McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES (@id, @t, 'g', @p, 100)", "@id", id, "@t", type, "@p", dir);
            }
            fgId = (Guid)id;
            return ((string)Site.Sql("SELECT fg_path FROM McFileGroup WHERE fg_id = @id", "@id", id)).Replace('\\', '/');
        }

        /// <summary>A held mail: its .eml in a filebox file, its list row and one queued message per stored recipient.</summary>
        private static Guid AddHeldMail(Guid confirmer, Guid sender, string subject, DateTime date, string to, string cc, string bcc)
        {
            Guid fgId, flId = Guid.NewGuid(), clId = Guid.NewGuid();
            string file = Path.Combine(FileGroup(2, out fgId), McspUtil.GetHashValueFromGuid(flId).ToString("d4"), flId + ".dat");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "From: Sender <s@example.com>\r\nTo: " + to + "\r\nCc: " + cc + "\r\nSubject: " + subject
                + "\r\nDate: Mon, 7 Dec 2026 09:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n"
                + "--b\r\nContent-Type: text/plain\r\n\r\nBody of " + subject + "\r\n--b\r\nContent-Type: text/plain\r\n"
                + "Content-Disposition: attachment; filename=\"notes.txt\"\r\n\r\nattached notes\r\n--b--\r\n");
            Site.Sql("INSERT INTO McFileBoxFile(fl_id, fg_id, fl_name, fl_creatorName, fl_createTime) VALUES (@fl, @fg, 'm.eml', 's', GETDATE())", "@fl", flId, "@fg", fgId);
            Site.Sql("INSERT INTO PsConfirmList(cl_id, cl_rulerid, cl_senderid, cl_from, cl_to, cl_subject, cl_date, cl_flag, cl_count, cl_fl_id) "
                + "VALUES (@cl, @cr, @s, 's@example.com', @to, @subject, @date, 0, 3, @fl)",
                "@cl", clId, "@cr", confirmer, "@s", sender, "@to", to, "@subject", subject, "@date", date, "@fl", flId);
            foreach (string rcpt in new[] { to, cc, bcc })
            {
                Guid msgId = Guid.NewGuid(), mrrId = Guid.NewGuid();
                Site.Sql("INSERT INTO PsConfirmListMsg(cl_id, cm_msgid, cm_to, mrr_id) VALUES (@cl, @m, @to, @r)", "@cl", clId, "@m", msgId, "@to", rcpt, "@r", mrrId);
                Site.Sql("INSERT INTO McSmtpsMsgQueue(sq_msgid, ss_id, fg_id, sq_flag) VALUES (@m, NEWID(), NEWID(), 33)", "@m", msgId);
                Site.Sql("INSERT INTO McMailboxRr(mrr_id, mrr_sendstatus) VALUES (@r, 0)", "@r", mrrId);
            }
            return clId;
        }

        private static string Flat(Browser browser)
        {
            return Regex.Replace(browser.Text, @"\s+", " ");
        }

        private static object Count(string sql, Guid clId)
        {
            return Site.Sql(sql, "@cl", clId);
        }

        [Fact]
        public void SettingsEnableSendPermissionAndTheTreeShowsItsNode()
        {
            Guid dmId = AddDomain();
            Browser browser = new Browser().LogOn("sa", "admin");
            try
            {
                browser.Get("Navigator/Navigator.aspx");
                Assert.DoesNotContain("data-value=\"permit_send|" + dmId + "\"", browser.Html);

                browser.Get("Domain/PermitSend/Settings.aspx?domain=" + dmId);
                Assert.Equal("30", browser.Field("RetainDaysTextBox"));
                browser.Click("ApplyButton", "ApplyCheckBox", "on", "RetainDaysTextBox", "7.9", "FilterCheckBox2", "on", "FilterUrlTextBox", "http://filter.example/",
                    "FromAddrTextBox", " postmaster@example.com ", "SubjectTextBox", "No: <$src_subject$>", "BodyTextBox", "line 1\r\nline 2");
                Assert.EndsWith("/Domain/PermitSend/List.aspx", browser.Address.AbsolutePath);
                Assert.Equal("true", Site.Sql("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'PermitSendEnable'"));
                Assert.Equal("7", Site.Sql("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'PermitSendRetainDays'"));
                Assert.Equal("2", Site.Sql("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'PermitSendFilterFlag'"));
                Assert.Equal("postmaster@example.com", Site.Sql("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'PermitSendRejectMailFromAddr'"));
                Assert.Equal("line 1\r\nline 2", Site.Sql("SELECT gc2_attrvalue FROM McGlobalConfig2 WHERE gc2_attrname = 'PermitSendRejectMailBody'"));

                browser.Get("Navigator/Navigator.aspx");
                Assert.Contains("data-value=\"permit_send|" + dmId + "\"", browser.Html);
            }
            finally
            {
                Site.Sql("UPDATE McGlobalConfig SET gc_attrvalue = 'false' WHERE gc_attrname = 'PermitSendEnable'");
            }
        }

        [Fact]
        public void RuleIsCreatedListedRefusedTwiceAndDeletedWithItsSenders()
        {
            Guid dmId = AddDomain();
            Guid boss = AddUser(dmId, "boss"), clerk = AddUser(dmId, "clerk");
            Browser browser = new Browser().LogOn("sa", "admin");

            browser.Get("Domain/PermitSend/Confirmer.aspx?new=true&domain=" + dmId);
            browser.Click("AddButton", "ConfirmerComboBox", boss.ToString(), "UserListBox", clerk.ToString());
            browser.Click("ApplyButton", "ConfirmerComboBox", boss.ToString(), "DescTextBox", " Sales ");
            Assert.EndsWith("/Domain/PermitSend/List.aspx", browser.Address.AbsolutePath);
            Assert.Contains("boss Name", browser.Text);
            Assert.Contains("Sales", browser.Text);
            Assert.Equal("clerk Name (clerk)", Site.Sql("SELECT cr_sendername FROM PsConfirmRuleSender WHERE cr_id = @cr AND cr_senderid = @s", "@cr", boss, "@s", clerk));

            browser.Get("Domain/PermitSend/Confirmer.aspx?new=true&domain=" + dmId);
            browser.Click("ApplyButton", "ConfirmerComboBox", boss.ToString(), "DescTextBox", "again");
            Assert.Contains("선택한 승인자가 이미 존재합니다.", browser.Text);

            browser.Get("Domain/PermitSend/List.aspx?value=" + dmId);
            string delete = Regex.Match(browser.Html, @"__doPostBack\(&#39;(PsGrid[^&]*DeleteButton)&#39;").Groups[1].Value;
            browser.PostBack(delete, "");
            Assert.Contains("No confirmer is set for this domain.", browser.Text);
            Assert.Equal(0, Site.Sql("SELECT COUNT(*) FROM PsConfirmRuleSender WHERE cr_id = @cr", "@cr", boss));
        }

        [Fact]
        public void HeldMailsAreViewedApprovedFromTheQueueAndRejectedWithAMailToTheSender()
        {
            Guid dmId = AddDomain();
            Guid confirmer = AddUser(dmId, "chief"), sender = AddUser(dmId, "writer");
            Site.Sql("UPDATE McGlobalConfig SET gc_attrvalue = 'true' WHERE gc_attrname = 'PermitSendRejectMailApply'");
            Site.Sql("UPDATE McGlobalConfig SET gc_attrvalue = 'Rejected: <$src_subject$>' WHERE gc_attrname = 'PermitSendRejectMailSubject'");
            Site.Sql("UPDATE McGlobalConfig2 SET gc2_attrvalue = 'To <$rcpt_addr$>, by <$confirmer_name$> <$confirmer_addr$>' WHERE gc2_attrname = 'PermitSendRejectMailBody'");
            Guid fgId;
            FileGroup(1, out fgId);
            Guid report = AddHeldMail(confirmer, sender, "Report", DateTime.UtcNow, "to@out.example", "cc@out.example", "hidden@out.example");
            Guid party = AddHeldMail(confirmer, sender, "Party", DateTime.UtcNow.AddHours(-1), "p1@out.example", "p2@out.example", "p3@out.example");
            Browser browser = new Browser().LogOn("sa", "admin");

            // The viewer: Bcc is the stored recipients that are in neither To nor Cc.
            browser.Get("Mail/PermitSend/View.aspx?clid=" + report);
            string text = Flat(browser);
            Assert.Contains("To to@out.example Cc cc@out.example Bcc hidden@out.example Date", text);
            Assert.Contains("Body of Report", text);
            string link = Regex.Match(browser.Html, "href=\"(Download.ashx\\?file=[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
            Assert.Contains("name=notes.txt", link);
            Assert.Equal("attached notes", browser.Get("Mail/PermitSend/" + link));

            // The queue: newest first; approve the first row, then search by subject.
            browser.Get("Domain/PermitSend/ConfirmerList.aspx?crid=" + confirmer);
            Assert.Contains("chief Name(chief@", browser.Text);
            Assert.Matches("Report.*대기.*Party.*대기", Flat(browser));
            browser.PostBack("RadAjaxManager1", "Confirm", "MsgGridView$Select", "0");
            Assert.Equal(1, Count("SELECT cl_flag FROM PsConfirmList WHERE cl_id = @cl", report));
            Assert.Equal(3, Count("SELECT COUNT(*) FROM McSmtpsMsgQueue WHERE sq_flag = 65 AND sq_msgid IN (SELECT cm_msgid FROM PsConfirmListMsg WHERE cl_id = @cl)", report));
            Assert.DoesNotContain("Report", browser.Text);
            browser.PostBack("RadAjaxManager1", "SearchMessage", "SearchFieldList", "subject", "SearchTextBox", "nothing like it");
            Assert.DoesNotContain("Party", browser.Text);

            // The frame rejects: the queue loses the messages, and the sender's inbox gets the reject mail.
            browser.Get("Mail/PermitSend/ViewFrame.aspx?clid=" + party);
            Assert.Contains("src=\"View.aspx?clid=" + party + "\"", browser.Html);
            browser.PostBack("RadAjaxManager1", "Reject");
            Assert.Contains("RefreshOpenerAndClose()", browser.Html);
            Assert.Equal(2, Count("SELECT cl_flag FROM PsConfirmList WHERE cl_id = @cl", party));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McSmtpsMsgQueue WHERE sq_msgid IN (SELECT cm_msgid FROM PsConfirmListMsg WHERE cl_id = @cl)", party));
            Assert.Equal(3, Count("SELECT COUNT(*) FROM McMailboxRr WHERE mrr_sendstatus = 8 AND mrr_id IN (SELECT mrr_id FROM PsConfirmListMsg WHERE cl_id = @cl)", party));
            object mmId = Site.Sql("SELECT m.mm_id FROM McMailboxMsg m, McMailboxFolder f, McRsMailBox b WHERE m.md_id = f.md_id AND f.mb_id = b.mb_id "
                + "AND b.mb_owner_id = @du AND b.mb_name = 'mcInbox' AND m.mm_subject = 'Rejected: Party'", "@du", sender);
            Assert.NotNull(mmId);
            Guid msgFg = (Guid)Site.Sql("SELECT fg_id FROM McMailboxMsg WHERE mm_id = @id", "@id", mmId);
            string eml = File.ReadAllText(Path.Combine(((string)Site.Sql("SELECT fg_path FROM McFileGroup WHERE fg_id = @id", "@id", msgFg)).Replace('\\', '/'),
                McspUtil.GetHashValueFromGuid((Guid)mmId).ToString("d4"), mmId + ".eml"));
            Assert.Contains("To p1@out.example; p2@out.example; p3@out.example, by chief Name chief@", eml.Replace("=\r\n", ""));

            // Status texts in the whole list.
            browser.Get("Domain/PermitSend/ConfirmerList.aspx?crid=" + confirmer);
            browser.PostBack("RadAjaxManager1", "SetListMode|ListAll");
            Assert.Matches(@"Report.*승인\(.*Party.*거부\(", Flat(browser));
        }
    }
}
