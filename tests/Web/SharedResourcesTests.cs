using System;
using Xunit;
using TABS.MailCarrier.StgBase;

namespace Tests.Web
{
    /// <summary>A domain's shared address books, calendars, file boxes, boards and mailing lists, over HTTP as the system admin.</summary>
    public class SharedResourcesTests
    {
        private readonly Guid _dm, _admins, _users, _bob = Guid.NewGuid();
        private readonly Browser _browser = new Browser();

        public SharedResourcesTests()
        {
            _dm = Site.AddDomain("r" + _bob.ToString("N").Substring(0, 8) + ".example");
            _admins = Site.Group(_dm, Mcsp.AccessGroupType.DomainAdmin);
            _users = Site.Group(_dm, Mcsp.AccessGroupType.DomainUser);
            Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name, du_maxFbox) VALUES (@du, @dm, 'bob', 'Bob', @fbox)", "@du", _bob, "@dm", _dm, "@fbox", 80L << 20);
            _browser.LogOn("sa", "admin");
        }

        private int Rights(string table, string owner, Guid ownerId, Guid rs)
        {
            object v = Site.Sql("SELECT " + (table == "McResourceAccessGroup" ? "ra_rights" : "rd_rights") + " FROM " + table + " WHERE " + owner + " = @o AND rs_id = @rs", "@o", ownerId, "@rs", rs);
            return v == null ? -1 : Convert.ToInt32(v);
        }

        private void AssertLandsOn(string list)
        {
            Assert.EndsWith("/Domain/" + list, _browser.Address.AbsolutePath);
            Assert.Contains("value=" + _dm, _browser.Address.Query);
        }

        [Fact]
        public void AddressBookIsCreatedWithRightsEditedAndDeleted()
        {
            _browser.Get("Domain/Addrbook/AddrbookConfig.aspx?new=true&domain=" + _dm);
            _browser.Click("ApplyButton", "NameTextBox", "Partners", "DescTextBox", "Our partners", "ShowOrder", "3", "LdapCheckBox", "on");
            AssertLandsOn("Addrbook/AddrbookList.aspx");
            Assert.Contains("Our partners", _browser.Text);
            Guid ab = (Guid)Site.Sql("SELECT ab_id FROM McRsAddressBook WHERE ab_owner_id = @dm", "@dm", _dm);
            Assert.Equal(1, Convert.ToInt32(Site.Sql("SELECT ab_flag FROM McRsAddressBook WHERE ab_id = @id", "@id", ab)));
            Assert.Equal(0x19, Rights("McResourceAccessGroup", "ag_id", _admins, ab));
            Assert.Equal(0x09, Rights("McResourceAccessGroup", "ag_id", _users, ab));

            // ResourceAccess: pick the users' group, tick Read and Manage; add bob (the picker's answer); remove the admins.
            _browser.Get("Domain/Addrbook/AddrbookConfig.aspx?id=" + ab + "&domain=" + _dm);
            string users = "G" + _users + ";9";
            _browser.PostBack("ResAccess$UserListBox", "", "ResAccess$UserListBox", users, "NameTextBox", "Partners", "ShowOrder", "3");
            Assert.Matches("checked=\"checked\"[^>]*value=\"8\"", _browser.Html);
            _browser.PostBack("ResAccess$AuthorityList$2", "", "ResAccess$UserListBox", users, "ResAccess$AuthorityList$0", "1", "ResAccess$AuthorityList$2", "16", "NameTextBox", "Partners", "ShowOrder", "3");
            _browser.PostBack("ResAccess$RadAjaxManager1", "U" + _bob, "NameTextBox", "Partners", "ShowOrder", "3");
            Assert.Contains(">bob (Bob)<", _browser.Html);
            _browser.Click("ResAccess$DelButton", "ResAccess$UserListBox", "G" + _admins + ";25", "NameTextBox", "Partners", "ShowOrder", "3");
            _browser.Click("ApplyButton", "NameTextBox", "Suppliers", "DescTextBox", "", "ShowOrder", "4");
            AssertLandsOn("Addrbook/AddrbookList.aspx");
            Assert.Contains("Suppliers", _browser.Text);
            Assert.Equal(17, Rights("McResourceAccessGroup", "ag_id", _users, ab));
            Assert.Equal(-1, Rights("McResourceAccessGroup", "ag_id", _admins, ab));
            Assert.Equal(1, Rights("McResourceDomainUser", "du_id", _bob, ab));
            Assert.Equal(0, Convert.ToInt32(Site.Sql("SELECT ab_flag FROM McRsAddressBook WHERE ab_id = @id", "@id", ab)));

            _browser.PostBack("AddrbookGrid$Item0$DeleteButton", "");
            Assert.DoesNotContain("Suppliers", _browser.Text);
            Assert.Null(Site.Sql("SELECT ab_id FROM McRsAddressBook WHERE ab_id = @id", "@id", ab));
            Assert.Equal(-1, Rights("McResourceAccessGroup", "ag_id", _users, ab));
        }

        [Fact]
        public void CalendarIsCreatedListedEditedAndDeleted()
        {
            _browser.Get("Domain/Calendar/CalendarConfig.aspx?new=true&domain=" + _dm);
            _browser.Click("ApplyButton", "NameTextBox", "Holidays", "DescTextBox", "Days off", "ShowOrder", "2");
            AssertLandsOn("Calendar/CalendarList.aspx");
            Assert.Contains("Days off", _browser.Text);
            Guid cal = (Guid)Site.Sql("SELECT cl_id FROM McRsCalendar WHERE cl_owner_id = @dm", "@dm", _dm);
            Assert.Equal(25, Rights("McResourceAccessGroup", "ag_id", _admins, cal));
            Assert.Equal(9, Rights("McResourceAccessGroup", "ag_id", _users, cal));

            _browser.Get("Domain/Calendar/CalendarConfig.aspx?id=" + cal + "&domain=" + _dm);
            Assert.Equal("Holidays", _browser.Field("NameTextBox"));
            _browser.Click("ApplyButton", "NameTextBox", "Meetings", "DescTextBox", "Rooms", "ShowOrder", "5");
            AssertLandsOn("Calendar/CalendarList.aspx");
            Assert.Contains("Meetings", _browser.Text);

            _browser.PostBack("CalendarGrid$Item0$DeleteButton", "");
            Assert.DoesNotContain("Meetings", _browser.Text);
            Assert.Null(Site.Sql("SELECT cl_id FROM McRsCalendar WHERE cl_id = @id", "@id", cal));
        }

        [Fact]
        public void FileboxStaysWithinTheDomainQuota()
        {
            // 100 MB for the domain's file boxes, 80 of them bob's: 20 left.
            Site.Sql("UPDATE McDomain SET dm_maxfbox = @max WHERE dm_id = @dm", "@max", 100L << 20, "@dm", _dm);
            _browser.Get("Domain/Filebox/FileboxConfig.aspx?new=true&domain=" + _dm);
            Assert.Matches(@"left in the domain:\s*20 MB", _browser.Text);
            Assert.Equal("20", _browser.Field("MaxSizeTextBox"));
            _browser.Click("ApplyButton", "NameTextBox", "Docs", "DescTextBox", "Shared docs", "ShowOrder", "1", "MaxSizeTextBox", "20");
            AssertLandsOn("Filebox/FileboxList.aspx");
            Assert.Contains("20 MB", _browser.Text);
            Guid fb = (Guid)Site.Sql("SELECT fb_id FROM McRsFilebox WHERE fb_owner_id = @dm", "@dm", _dm);

            _browser.Get("Domain/Filebox/FileboxConfig.aspx?new=true&domain=" + _dm);
            Assert.Matches(@"left in the domain:\s*0 MB", _browser.Text);
            // Editing counts the box's own size as free again.
            _browser.Get("Domain/Filebox/FileboxConfig.aspx?id=" + fb + "&domain=" + _dm);
            Assert.Matches(@"left in the domain:\s*20 MB", _browser.Text);
            _browser.Click("ApplyButton", "NameTextBox", "Documents", "DescTextBox", "", "ShowOrder", "1", "MaxSizeTextBox", "10");
            AssertLandsOn("Filebox/FileboxList.aspx");
            Assert.Contains("Documents", _browser.Text);
            Assert.Equal(10L << 20, Convert.ToInt64(Site.Sql("SELECT fb_maxSize FROM McRsFilebox WHERE fb_id = @id", "@id", fb)));

            _browser.PostBack("FileboxGrid$Item0$DeleteButton", "");
            Assert.Null(Site.Sql("SELECT fb_id FROM McRsFilebox WHERE fb_id = @id", "@id", fb));
        }

        [Fact]
        public void BoardTypeGivesItsDefaultRights()
        {
            foreach (string type in new[] { "0", "1" })
            {
                _browser.Get("Domain/Board/BoardConfig.aspx?new=true&domain=" + _dm);
                _browser.Click("ApplyButton", "NameTextBox", "Board" + type, "DescTextBox", "", "ShowOrder", type, "TypeComboBox", type, "PushCheckBox", "on");
                AssertLandsOn("Board/BoardList.aspx");
            }
            Assert.Contains("One-to-one", _browser.Text);
            Guid board = (Guid)Site.Sql("SELECT b_id FROM McRsBoard WHERE b_owner_id = @dm AND b_boardType = 0", "@dm", _dm);
            Guid one2one = (Guid)Site.Sql("SELECT b_id FROM McRsBoard WHERE b_owner_id = @dm AND b_boardType = 1", "@dm", _dm);
            // Managers: list, write, comment, manage; users: list, write and comment on a board, only list (and ask) on a one-to-one one.
            Assert.Equal(15, Rights("McResourceAccessGroup", "ag_id", _admins, board));
            Assert.Equal(7, Rights("McResourceAccessGroup", "ag_id", _users, board));
            Assert.Equal(15, Rights("McResourceAccessGroup", "ag_id", _admins, one2one));
            Assert.Equal(1, Rights("McResourceAccessGroup", "ag_id", _users, one2one));
            Assert.Equal(1, Convert.ToInt32(Site.Sql("SELECT b_flag FROM McRsBoard WHERE b_id = @id", "@id", board)));

            _browser.Get("Domain/Board/BoardConfig.aspx?id=" + board + "&domain=" + _dm);
            Assert.Matches("name=\"TypeComboBox\"[^>]*aspNetDisabled", _browser.Html);
            _browser.Click("ApplyButton", "NameTextBox", "News", "DescTextBox", "Company news", "ShowOrder", "0");
            AssertLandsOn("Board/BoardList.aspx");
            Assert.Contains("Company news", _browser.Text);
            Assert.Equal(0, Convert.ToInt32(Site.Sql("SELECT b_flag FROM McRsBoard WHERE b_id = @id", "@id", board)));

            _browser.PostBack("BoardGrid$Item0$DeleteButton", "");
            Assert.DoesNotContain("Company news", _browser.Text);
            Assert.Null(Site.Sql("SELECT b_id FROM McRsBoard WHERE b_id = @id", "@id", board));
        }

        [Fact]
        public void MailingListIsCreatedSummarisedEditedAndDeleted()
        {
            string domain = (string)Site.Sql("SELECT dm_name FROM McDomain WHERE dm_id = @dm", "@dm", _dm);
            _browser.Get("Domain/Mailing/MailingList.aspx?value=" + _dm);
            Assert.Contains("MailingConfig.aspx?new=true&amp;domain=" + _dm, _browser.Html);
            _browser.Get("Domain/Mailing/MailingConfig.aspx?new=true&domain=" + _dm);
            _browser.Click("UserAddButton", "UserListBox", "bob@" + domain, "UserTextBox", "team", "NameTextBox", "Team");
            foreach (string a in new[] { "A@x.org", "b@x.org", "c@x.org", "d@x.org" })
            {
                _browser.Click("EmailAddButton", "EmailTextBox", a, "UserTextBox", "team", "NameTextBox", "Team");
            }
            _browser.Click("ApplyButton", "UserTextBox", "team", "NameTextBox", "Team");
            AssertLandsOn("Mailing/MailingList.aspx");
            // Five members: the list shows four, then "...".
            Assert.Contains("bob@" + domain + ",a@x.org,b@x.org,c@x.org,...", _browser.Text);
            Guid ml = (Guid)Site.Sql("SELECT ml_id FROM McMailingList WHERE dm_id = @dm", "@dm", _dm);

            _browser.Get("Domain/Mailing/MailingConfig.aspx?mailing=" + ml + "&domain=" + _dm);
            _browser.Click("MailingDelButton", "MailingListBox", "a@x.org", "NameTextBox", "Team");
            _browser.Click("ApplyButton", "NameTextBox", "The team", "OnlyAuthCheckBox", "on");
            AssertLandsOn("Mailing/MailingList.aspx");
            Assert.Contains("bob@" + domain + ",b@x.org,c@x.org,d@x.org", _browser.Text);
            Assert.Equal(1, Convert.ToInt32(Site.Sql("SELECT ml_flag FROM McMailingList WHERE ml_id = @id", "@id", ml)));

            _browser.PostBack("MailingGrid$Item0$DeleteColumn", "");
            Assert.Null(Site.Sql("SELECT ml_id FROM McMailingList WHERE ml_id = @id", "@id", ml));
        }
    }
}
