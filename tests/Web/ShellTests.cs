using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using TABS.MailCarrier.StgBase;

namespace Tests.Web
{
    /// <summary>Logon, the shell with its menu and tree, About and License, over HTTP.</summary>
    public class ShellTests
    {
        private static string Sha256(string text)
        {
            var sb = new StringBuilder();
            foreach (byte b in SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(text))) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        private static int LogCount(string loginId, int op)
        {
            return (int)Site.Sql("SELECT COUNT(*) FROM McAdminAccessLog WHERE al_loginaddr = @id AND al_operation = @op", "@id", loginId, "@op", op);
        }

        [Fact]
        public void SystemAdminSeesAdminMenuAndTreeAndLogsOff()
        {
            string first = "first-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example";
            Site.AddDomain(first);
            int logons = LogCount("sa", 1);

            Browser browser = new Browser().LogOn("sa", "admin");
            Assert.EndsWith("/Default.aspx", browser.Address.AbsolutePath);
            Assert.Contains("System administrators", browser.Text);
            Assert.Contains("src=\"Navigator/Navigator.aspx\"", browser.Html);
            Assert.Equal(logons + 1, LogCount("sa", 1));

            browser.Get("Navigator/Navigator.aspx");
            Assert.Contains(first, browser.Text);
            Assert.Contains("data-value=\"config|\"", browser.Html);
            Assert.Contains("SMTP receiving", browser.Text);

            // A domain added meanwhile shows once the tree is rebuilt (the pages' RefreshMainTree).
            string second = "second-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example";
            Guid secondId = Site.AddDomain(second);
            browser.PostBack("MainTree1$RadAjaxManager1", "RefreshAll");
            Assert.Contains("data-value=\"domain_cfg|" + secondId + "\"", browser.Html);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(browser.Html, "data-value=\"root\\|\""));

            int logoffs = LogCount("sa", 2);
            browser.Get("Logon.aspx");
            Assert.Equal(logoffs + 1, LogCount("sa", 2));
            browser.Get("Default.aspx");
            Assert.EndsWith("/Logon.aspx", browser.Address.AbsolutePath);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndLogged()
        {
            int refusals = LogCount("sa", 3);
            Browser browser = new Browser().LogOn("sa", "not-the-password");
            Assert.EndsWith("/Logon.aspx", browser.Address.AbsolutePath);
            Assert.Contains("The user name or password is wrong.", browser.Text);
            Assert.Equal(refusals + 1, LogCount("sa", 3));
        }

        [Fact]
        public void DomainAdminLogsOnWithOneWayPasswordsAndSeesOwnDomainOnly()
        {
            string domain = "own-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example";
            string other = "other-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example";
            Guid dmId = Site.AddDomain(domain);
            Site.AddDomain(other);
            Guid admins = Site.Group(dmId, Mcsp.AccessGroupType.DomainAdmin);
            Guid users = Site.Group(dmId, Mcsp.AccessGroupType.DomainUser);
            foreach (string uid in new[] { "boss", "clerk" })
            {
                Guid du = Guid.NewGuid();
                Site.Sql("INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name, du_password) VALUES (@du, @dm, @uid, @uid, @pwd)",
                    "@du", du, "@dm", dmId, "@uid", uid, "@pwd", Sha256(uid + ":secret"));
                Site.Sql("INSERT INTO McAccessGroupUser(ag_id, du_id) VALUES (@ag, @du)", "@ag", uid == "boss" ? admins : users, "@du", du);
            }
            Site.Sql("INSERT INTO McGlobalConfig(gc_attrname, gc_attrvalue) VALUES ('UseOnewayPassword', 'true')");
            try
            {
                var browser = new Browser();
                browser.Get("Logon.aspx");
                Assert.Contains("onclick=\"GeneralLogin()", browser.Html);
                browser.Click("LogonButton", "UserTextbox", "clerk@" + domain, "PwdTextbox", "secret", "LangComboBox", "en");
                Assert.Contains("The user name or password is wrong.", browser.Text);

                browser.Get("Logon.aspx");
                browser.Click("LogonButton", "UserTextbox", "boss@" + domain, "PwdTextbox", "secret", "LangComboBox", "en");
                Assert.EndsWith("/Default.aspx", browser.Address.AbsolutePath);
                Assert.Contains("src=\"Etc/About2.aspx\"", browser.Html);
                Assert.DoesNotContain("System administrators", browser.Text);

                browser.Get("Navigator/Navigator.aspx");
                Assert.Contains("data-value=\"domain_cfg|" + dmId + "\"", browser.Html);
                Assert.DoesNotContain(other, browser.Text);
                Assert.DoesNotContain("data-value=\"domain_spam|", browser.Html);
            }
            finally
            {
                Site.Sql("DELETE FROM McGlobalConfig WHERE gc_attrname = 'UseOnewayPassword'");
            }
        }

        [Fact]
        public void AboutShowsVersionsLicenceAndUsageAndTheUpdateCheckFailure()
        {
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Etc/About.aspx");
            string text = System.Text.RegularExpressions.Regex.Replace(browser.Text, @"\s+", " ");
            Assert.Contains("Version 7.4.4", text);
            Assert.Contains("Database schema 744", text);
            Assert.Contains("Trial period over", text);
            int users = (int)Site.Sql("SELECT COUNT(*) FROM McDomainUser");
            Assert.Contains("Users / licensed " + users + " / 0", text);
            Assert.Contains("Mail storage 0 MB", text);

            browser.Click("CheckNewButton");
            Assert.Contains("The update server cannot be reached.", browser.Text);
        }

        [Fact]
        public void LicenseListsTheKeysAndRefusesANewOne()
        {
            Site.Sql("UPDATE McGlobalConfig SET gc_attrvalue = 'ABCDEFGHIJKLMNOPQRSTU' WHERE gc_attrname = 'MaintenanceKey'");
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Etc/License.aspx");
            Assert.Contains("ABCDEFG-HIJKLMN-OPQRSTU", browser.Text);
            Assert.Contains("Invalid key", browser.Text);

            browser.PostBack("LicenseGrid$CommandItem$AddButton", "");
            Assert.Contains("LicKeyTextBox", browser.Html);
            browser.Click("LicenseGrid$InsertItem$InsertButton", "LicenseGrid$InsertItem$LicKeyTextBox", "zzzzzzz-yyyyyyy-xxxxxxx");
            Assert.Contains("The licence key is not valid.", browser.Text);
            Assert.Equal("", Site.Sql("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'LicenseKey'"));
        }
    }
}
