using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using TABS.MailCarrier.StgBase;

namespace Tests.Web
{
    /// <summary>Accounts (list, edit, details and photo) and security groups, over HTTP as the system admin.</summary>
    public class UsersTests
    {

        private static Guid AddDomain()
        {
            return Site.AddDomain("u" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".example");
        }

        private static Guid AddUser(Guid dmId, string uid, string pwd, long maxMbox = 100L << 20, int etcFlag = 0)
        {
            Guid du = Guid.NewGuid();
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name, du_password, du_status, du_maxMbox, du_serviceFlag, du_etcflag) "
                + "VALUES (@du, @dm, @uid, @uid, @pwd, 1, @max, 15, @etc)", "@du", du, "@dm", dmId, "@uid", uid, "@pwd", pwd, "@max", maxMbox, "@etc", etcFlag);
            return du;
        }

        private static int Count(string sql, params object[] nameValues)
        {
            return Convert.ToInt32(Site.Sql(sql, nameValues));
        }

        [Fact]
        public void UserListFiltersShowsPolicyCodesAndDeletes()
        {
            Guid dm = AddDomain();
            Guid alice = AddUser(dm, "alice", "abc");
            AddUser(dm, "bob", "Str0ng!pass99", etcFlag: 1);
            // 900 KB of 1 MB used (under a megabyte, so the site's total on About stays 0 MB).
            Guid carol = AddUser(dm, "carol", "An0ther!pass7", 1L << 20);
            Site.Sql("INSERT INTO McRsMailBox(mb_id, mb_owner_id, mb_name, mb_resourceType, mb_order, mb_usedSize) VALUES (NEWID(), @du, 'mcInbox', 1, 1, @used)",
                "@du", carol, "@used", 900L << 10);
            Browser browser = new Browser().LogOn("sa", "admin");
            string list = "Domain/User/UserList.aspx?value=" + dm;

            browser.Get(list);
            Assert.Contains("alice", browser.Text);
            Assert.Contains("carol", browser.Text);
            // The weak password breaks the kinds (C) and length (L) rules; the others meet all four.
            Assert.Matches("<span class=\"policy\">A-D-</span>", browser.Html);
            Assert.Equal(2, Regex.Matches(browser.Html, "<span class=\"policy\">ACDL</span>").Count);

            browser.Click("ApplyButton", "NoComplexCheckBox", "on");
            Assert.Contains("alice", browser.Text);
            Assert.DoesNotContain("carol", browser.Text);
            browser.Click("ApplyButton", "FullMailboxCheckBox", "on");
            Assert.Contains("carol", browser.Text);
            Assert.DoesNotContain("alice", browser.Text);
            browser.Click("ApplyButton", "BlockSendingCheckBox", "on");
            Assert.Contains("bob", browser.Text);
            Assert.DoesNotContain("carol", browser.Text);

            browser.Get(list);
            browser.PostBack("UserGrid$Item0$DeleteButton", "");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McDomainUser WHERE du_id = @du", "@du", alice));
            Assert.DoesNotContain("alice", browser.Text);
        }

        [Fact]
        public void AccountIsNeitherCreatedNorEditedWithoutLicenceOnANewDatabase()
        {
            Guid dm = AddDomain();
            Guid bob = AddUser(dm, "bob", "Str0ng!pass99");
            Browser browser = new Browser().LogOn("sa", "admin");

            browser.Get("Domain/User/UserConfig.aspx?newuser=true&domain=" + dm);
            Assert.Contains("The licence does not permit more accounts.", browser.Text);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", browser.Html);

            // No trial end date is written on a new database, so the trial counts as over.
            browser.Get("Domain/User/UserConfig.aspx?user=" + bob + "&domain=" + dm);
            Assert.Contains("The licence does not permit more accounts.", browser.Text);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", browser.Html);
        }

        [Fact]
        public void AccountIsEditedWhileTheTrialLasts()
        {
            Guid dm = AddDomain();
            Guid bob = AddUser(dm, "bob", "Str0ng!pass99");
            Guid staff = Site.Group(dm, Mcsp.AccessGroupType.DomainUser);
            Browser browser = new Browser().LogOn("sa", "admin");
            Site.Sql("UPDATE McGlobal SET ExpireDate = @date", "@date", DateTime.Now.AddDays(1));
            try
            {
                browser.Get("Domain/User/UserConfig.aspx?user=" + bob + "&domain=" + dm);
                Assert.Equal("bob", browser.Field("UserTextBox"));
                browser.Click("GroupAddButton", "GroupListBox", "N" + staff, "UseCheckBox", "on", "MaxRelay", "LimitMaxRelayButton");
                Assert.Matches("<option value=\"A" + staff + "\">Domain users", browser.Html);
                browser.Click("ApplyButton", "NameTextBox", "Bob Builder", "SizeTextBox", "200", "FileboxSizeTextBox", "50",
                    "UseCheckBox", "on", "SmtpCheckBox", "on", "ImapCheckBox", "on", "BlockCheckBox", "on", "ClientDropDownList", "0", "MaxRelay", "LimitMaxRelayButton", "MaxRelayTextBox", "300");
                Assert.EndsWith("/Domain/User/UserList.aspx", browser.Address.AbsolutePath);
                Assert.Contains("Bob Builder", browser.Text);
                Assert.Equal(200L << 20, Convert.ToInt64(Site.Sql("SELECT du_maxMbox FROM McDomainUser WHERE du_id = @du", "@du", bob)));
                Assert.Equal(1 | 8, Convert.ToInt32(Site.Sql("SELECT du_serviceFlag FROM McDomainUser WHERE du_id = @du", "@du", bob)));
                Assert.Equal(1, Convert.ToInt32(Site.Sql("SELECT du_etcflag FROM McDomainUser WHERE du_id = @du", "@du", bob)));
                Assert.Equal(300, Convert.ToInt32(Site.Sql("SELECT du_permitSentDaily FROM McDomainUser WHERE du_id = @du", "@du", bob)));
                Assert.Equal(1, Count("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @ag AND du_id = @du", "@ag", staff, "@du", bob));
            }
            finally
            {
                Site.Sql("UPDATE McGlobal SET ExpireDate = NULL");
            }
        }

        [Fact]
        public void UserInfoAndPhotoAreSaved()
        {
            Guid dm = AddDomain();
            Guid dan = AddUser(dm, "dan", "Str0ng!pass99");
            byte[] photo = { 0x89, (byte)'P', (byte)'N', (byte)'G', 1, 2, 3, 0, 4, 5 };
            File.WriteAllBytes(Path.Combine(Site.Folder, "WebTemp", "dan.png"), photo);
            Browser browser = new Browser().LogOn("sa", "admin");

            browser.Get("Domain/User/UserInfo.aspx?user=" + dan + "&domain=" + dm);
            browser.Click("ApplyButton", "DispNameTextBox", "Dan Smith", "JobCompanyTextBox", "Example Ltd", "ImageIDHiddenField", "dan.png");
            Assert.EndsWith("/Domain/User/UserList.aspx", browser.Address.AbsolutePath);
            Assert.Equal("Dan Smith", Site.Sql("SELECT du_name FROM McDomainUser WHERE du_id = @du", "@du", dan));
            Assert.Equal("Example Ltd", Site.Sql("SELECT du_job_company FROM McDomainUserInfo WHERE du_id = @du", "@du", dan));
            Assert.Equal(photo, (byte[])Site.Sql("SELECT du_picture FROM McDomainUserInfo WHERE du_id = @du", "@du", dan));

            browser.Get("Domain/User/UserInfo.aspx?user=" + dan + "&domain=" + dm);
            Assert.Equal("Example Ltd", browser.Field("JobCompanyTextBox"));
            Assert.Contains("UserIDPhotoHandler.ashx?IDPhoto=" + dan, browser.Html);
        }

        [Fact]
        public void SecurityGroupIsMadeEditedListedAndDeleted()
        {
            Guid dm = AddDomain();
            Guid eve = AddUser(dm, "eve", "x"), fay = AddUser(dm, "fay", "x");
            Browser browser = new Browser().LogOn("sa", "admin");

            browser.Get("Domain/Access/AccessGroupConfig.aspx?new=true&domain=" + dm);
            browser.Click("AddButton", "UserListBox", "N" + eve);
            Assert.Matches("<option value=\"A" + eve + "\">eve", browser.Html);
            browser.Click("ApplyButton", "NameTextBox", "Sales", "DescTextBox", "The sales team");
            Assert.EndsWith("/Domain/Access/AccessGroupList.aspx", browser.Address.AbsolutePath);
            Assert.Contains("The sales team", browser.Text);
            Guid ag = (Guid)Site.Sql("SELECT ag_id FROM McAccessGroup WHERE dm_id = @dm AND ag_name = 'Sales'", "@dm", dm);

            // Markers: eve taken out and put back stays a member (N), fay goes in (A).
            browser.Get("Domain/Access/AccessGroupConfig.aspx?group=" + ag + "&domain=" + dm);
            browser.Click("DelButton", "GroupListBox", "N" + eve, "NameTextBox", "Sales");
            Assert.Matches("<option value=\"D" + eve + "\">eve", browser.Html);
            browser.Click("AddButton", "UserListBox", "D" + eve, "NameTextBox", "Sales");
            Assert.Matches("<option value=\"N" + eve + "\">eve", browser.Html);
            browser.Click("AddButton", "UserListBox", "N" + fay, "NameTextBox", "Sales");
            browser.Click("ApplyButton", "NameTextBox", "Sales", "DescTextBox", "Sales and more");
            Assert.EndsWith("/Domain/Access/AccessGroupList.aspx", browser.Address.AbsolutePath);
            Assert.Equal(2, Count("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @ag", "@ag", ag));

            // The list shows the domain's administrators' and users' groups first.
            browser.PostBack("AccessGroupGrid$Item2$DeleteButton", "");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McAccessGroup WHERE ag_id = @ag", "@ag", ag));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @ag", "@ag", ag));
        }

        [Fact]
        public void DomainAdminIsKeptToItsOwnDomain()
        {
            Guid own = AddDomain(), other = AddDomain();
            Guid boss = AddUser(own, "boss", "secret");
            Site.Sql("INSERT INTO McAccessGroupUser(ag_id, du_id) VALUES (@ag, @du)", "@ag", Site.Group(own, Mcsp.AccessGroupType.DomainAdmin), "@du", boss);
            Guid stranger = AddUser(other, "stranger", "x");
            Guid group = Site.Group(other, Mcsp.AccessGroupType.DomainUser);
            Browser browser = new Browser().LogOn("boss@" + Site.Sql("SELECT dm_name FROM McDomain WHERE dm_id = @dm", "@dm", own), "secret");

            browser.Get("Domain/User/UserList.aspx?value=" + other);
            Assert.DoesNotContain("stranger", browser.Text);
            browser.Get("Domain/User/UserList.aspx?value=" + own);
            Assert.Contains("boss", browser.Text);
            browser.Get("Domain/Access/AccessGroupConfig.aspx?new=true&domain=" + other);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", browser.Html);

            // Its own domain with another domain's account or group is refused too, also when posted.
            browser.Get("Domain/User/UserInfo.aspx?domain=" + own + "&user=" + stranger);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", browser.Html);
            browser.Click("ApplyButton", "FNameTextBox", "Changed");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McDomainUserInfo WHERE du_id = @du", "@du", stranger));
            browser.Get("Domain/Access/AccessGroupConfig.aspx?domain=" + own + "&group=" + group);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", browser.Html);
            browser.Click("ApplyButton", "NameTextBox", "Changed");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McAccessGroup WHERE ag_name = 'Changed'"));
        }
    }
}
