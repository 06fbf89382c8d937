using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Tests.Web
{
    /// <summary>Organisation charts over HTTP: the chart tree, its dialogs, job titles and send-mail referers.</summary>
    public class OrganizationTests
    {
        private readonly Guid _dm = Guid.NewGuid(), _or = Guid.NewGuid();
        private readonly string _domain = "orgz-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example";
        private readonly Dictionary<string, Guid> _users = new Dictionary<string, Guid>();

        public OrganizationTests()
        {
            Site.Sql("INSERT INTO McDomain(dm_id, dm_name) VALUES (@id, @name)", "@id", _dm, "@name", _domain);
            foreach (string uid in new[] { "alice", "bob" })
            {
                _users[uid] = Guid.NewGuid();
                Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name) VALUES (@du, @dm, @uid, @uid)", "@du", _users[uid], "@dm", _dm, "@uid", uid);
            }
            Site.Sql("INSERT INTO McRsOrganization(or_id, or_owner_id, or_name) VALUES (@id, @dm, 'Head office')", "@id", _or, "@dm", _dm);
        }


        /// <summary>The tree's nodes in page order: (text, "type|node id|account id").</summary>
        private static List<KeyValuePair<string, string>> Nodes(Browser browser)
        {
            return Regex.Matches(browser.Html, "data-value=\"(\\d\\|[^\"]*)\"[^>]*>([^<]*)<").Cast<Match>()
                .Select(m => new KeyValuePair<string, string>(HttpUtility.HtmlDecode(m.Groups[2].Value), m.Groups[1].Value)).ToList();
        }

        private static string Place(Browser browser, string text)
        {
            return Nodes(browser).FindIndex(n => n.Key == text).ToString();
        }

        private static string NodeId(Browser browser, string text)
        {
            return Nodes(browser).First(n => n.Key == text).Value.Split('|')[1];
        }

        private string Editor
        {
            get { return "Domain/Organization/OrganizationEdit.aspx?id=" + _or + "&domain=" + _dm; }
        }

        private int GroupMembers(string nodeId)
        {
            return (int)Site.Sql("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @ag", "@ag", new Guid(nodeId));
        }

        [Fact]
        public void ChartIsBuiltMovedRenamedAndShownAgain()
        {
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Domain/Organization/OrganizationList.aspx?value=" + _dm);
            browser.Get("Domain/Organization/" + HttpUtility.HtmlDecode(Regex.Match(browser.Html, "id=\"NewButton\" href=\"([^\"]*)\"").Groups[1].Value));
            browser.Click("ApplyButton", "NameTextBox", "Branch office", "DescTextBox", "Busan");
            Assert.EndsWith("/OrganizationList.aspx", browser.Address.AbsolutePath);
            Assert.Contains("Head office", browser.Text);
            Guid branch = (Guid)Site.Sql("SELECT or_id FROM McRsOrganization WHERE or_owner_id = @dm AND or_name = 'Branch office'", "@dm", _dm);
            Assert.Contains("OrganizationEdit.aspx?new=false&id=" + branch, browser.Html);
            string editor = "Domain/Organization/OrganizationEdit.aspx?id=" + branch + "&domain=" + _dm;

            browser.Get(editor);
            browser.PostBack("RadAjaxManager1", "AddPart", "OrgzTree$selected", "0", "PartTextBox", "Sales");
            browser.PostBack("RadAjaxManager1", "AddPart", "OrgzTree$selected", "0", "PartTextBox", "Support");
            browser.PostBack("RadAjaxManager1", "AddMember", "OrgzTree$selected", Place(browser, "Sales"), "MemberList", _users["alice"].ToString());
            // Support dragged onto Sales; a member added to Support joins Support's and Sales's groups.
            browser.PostBack("OrgzTree", "drop:" + Place(browser, "Support") + ":" + Place(browser, "Sales"));
            browser.PostBack("RadAjaxManager1", "AddMember", "OrgzTree$selected", Place(browser, "Support"), "MemberList", _users["bob"].ToString());
            string sales = NodeId(browser, "Sales"), support = NodeId(browser, "Support");
            Assert.Equal(2, GroupMembers(sales));
            Assert.Equal(1, GroupMembers(support));

            // The move dialog offers neither Sales nor anything below it.
            browser.Get("Domain/Organization/OrgzPartSelect.aspx?orid=" + branch + "&id=" + sales);
            Assert.DoesNotContain("Sales", browser.Text);
            Assert.DoesNotContain("Support", browser.Text);
            browser.Get("Domain/Organization/OrgzPartSelect.aspx?orid=" + branch + "&id=" + support);
            Assert.Contains("Sales", browser.Text);

            browser.Get("Domain/Organization/OrgzPartItem.aspx?id=" + sales);
            browser.Click("OKButton", "NameTextBox", "Sales and Marketing", "ViewOrderTextBox", "2");
            Assert.Contains("CloseOnReload();", browser.Html);
            Assert.Equal("Sales and Marketing", Site.Sql("SELECT ag_name FROM McAccessGroup WHERE ag_id = @id", "@id", new Guid(sales)));

            browser.Get(editor);
            var nodes = Nodes(browser).Select(n => n.Key).ToList();
            Assert.Equal(new[] { "Sales and Marketing", "Support", "bob", "alice" }, nodes.Skip(1));

            // The rights picker offers the departments' groups.
            browser.Get("Domain/Access/OrgzDlg.aspx?domain=" + _dm);
            browser.PostBack("OrgzComboBox", "", "OrgzComboBox", branch.ToString());
            Assert.Contains("value=\"" + sales + "\"", browser.Html);
            browser.Get(editor);

            // Deleting bob's node takes him out of both groups; deleting Support drops its group.
            browser.PostBack("RadAjaxManager1", "Delete", "OrgzTree$selected", Place(browser, "bob"));
            Assert.Equal(1, GroupMembers(sales));
            browser.PostBack("RadAjaxManager1", "Delete", "OrgzTree$selected", Place(browser, "Support"));
            Assert.Equal(0, (int)Site.Sql("SELECT COUNT(*) FROM McAccessGroup WHERE ag_id = @id", "@id", new Guid(support)));
            Assert.DoesNotContain("Support", browser.Text);

            // An empty view order box still saves the name.
            browser.Get("Domain/Organization/OrgzPartItem.aspx?id=" + sales);
            browser.Click("OKButton", "NameTextBox", "Sales", "ViewOrderTextBox", "");
            Assert.Contains("CloseOnReload();", browser.Html);
            Assert.Equal("Sales", Site.Sql("SELECT ag_name FROM McAccessGroup WHERE ag_id = @id", "@id", new Guid(sales)));
        }

        [Fact]
        public void TitlesAreEditedAndGivenToMembers()
        {
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Domain/Organization/OrgzTitleEdit.aspx?id=" + _or + "&domain=" + _dm);
            foreach (string title in new[] { "Manager", "Director", "Manager" })
            {
                browser.PostBack("TitleGrid$CommandItem$AddButton", "");
                browser.Click("TitleGrid$InsertItem$InsertButton", "TitleGrid$InsertItem$NameTextBox", title, "TitleGrid$InsertItem$ViewOrderComboBox", "3");
            }
            // A second title of the same name is refused with the page's message.
            Assert.Contains("already has a title of that name", browser.Text);
            Assert.Equal(2, (int)Site.Sql("SELECT COUNT(*) FROM McOrgzTitle WHERE or_id = @or", "@or", _or));

            browser.PostBack("TitleGrid$Item1$EditColumn", "");
            Assert.Equal("Manager", browser.Field("TitleGrid$EditItem$NameTextBox"));
            browser.Click("TitleGrid$EditItem$UpdateButton", "TitleGrid$EditItem$NameTextBox", "Team manager", "TitleGrid$EditItem$ViewOrderComboBox", "5");
            Assert.Contains("Team manager", browser.Text);

            browser.Get(Editor);
            browser.PostBack("RadAjaxManager1", "AddMember", "OrgzTree$selected", "0", "MemberList", _users["alice"].ToString());
            Guid ortId = (Guid)Site.Sql("SELECT ort_id FROM McOrgzTitle WHERE ort_name = 'Team manager' AND or_id = @or", "@or", _or);
            browser.Get("Domain/Organization/OrgzItem.aspx?orid=" + _or + "&id=" + NodeId(browser, "alice"));
            browser.Click("OKButton", "NameTextBox", "Alice", "TitleComboBox", ortId.ToString());
            browser.Get(Editor);
            Assert.Contains("Team manager Alice", browser.Text);
        }

        [Fact]
        public void RefererListIsSavedWithinItsLengthLimit()
        {
            Guid part = Guid.NewGuid();
            string line = "";
            while (line.Length < 480) line += "someone@" + _domain + ";";
            Site.Sql("INSERT INTO McOrganization(orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, orz_referer) VALUES (@id, @or, @e, 1, 'Sales', @e, @ref)",
                "@id", part, "@or", _or, "@e", Guid.Empty, "@ref", line);
            string page = "Domain/Organization/AddSendMailReferer.aspx?id=" + part + "&orid=" + _or + "&domain=" + _dm;
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get(page);
            // The list would pass 500 characters: the address is not added.
            browser.Click("AddRefererButton", "DomainUserList", "alice@" + _domain);
            Assert.DoesNotContain("alice@", Regex.Match(browser.Html, "<select[^>]*name=\"RefererListBox\".*?</select>", RegexOptions.Singleline).Value);

            Site.Sql("UPDATE McOrganization SET orz_referer = @ref WHERE orz_id = @id", "@id", part, "@ref", "bob@" + _domain + ";");
            browser.Get(page);
            browser.Click("AddRefererButton", "DomainUserList", "alice@" + _domain);
            browser.Click("OKButton");
            Assert.Contains("CancelClicked();", browser.Html);
            Assert.Equal("bob@" + _domain + ";alice@" + _domain + ";", Site.Sql("SELECT orz_referer FROM McOrganization WHERE orz_id = @id", "@id", part));
        }
    }
}
