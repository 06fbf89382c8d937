using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Web
{
    /// <summary>Approval templates over HTTP: the template page, its approval line dialog, the list and the export.</summary>
    public class ApprovalTests
    {
        private readonly Guid _dm = Guid.NewGuid();

        public ApprovalTests()
        {
            Site.Sql("INSERT INTO McDomain(dm_id, dm_name) VALUES (@id, @name)", "@id", _dm, "@name", "apv-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".example");
        }


        /// <summary>The row keys the line dialog's buttons carry, in grid order.</summary>
        private static string[] Keys(Browser dialog, string opener)
        {
            var keys = Regex.Matches(dialog.Html, opener + @"\(&#39;([0-9a-f-]{36})&#39;");
            var result = new string[keys.Count];
            for (int i = 0; i < keys.Count; i++) result[i] = keys[i].Groups[1].Value;
            return result;
        }

        private int Templates(string code)
        {
            return (int)Site.Sql("SELECT COUNT(*) FROM ApvTemplate WHERE dm_id = @dm AND apt_code = @code", "@dm", _dm, "@code", code);
        }

        [Fact]
        public void TemplateWithLineIsCreatedListedEditedAndDeleted()
        {
            Browser page = new Browser().LogOn("sa", "admin");
            page.Get("Domain/Approval/TemplateEdit.aspx?new=true&domain=" + _dm);

            // The line dialog of the same session: a second step with a person and a caption.
            Browser line = new Browser(page);
            line.Get("Domain/Approval/AppLineEdit.aspx?domain=" + _dm);
            line.Click("AddApvLineButton");
            line.PostBack("RadAjaxPanel1", "SetPerson|" + Keys(line, "OpenPersonSelectDialog")[0] + "|Alice|Sales|" + Guid.Empty);
            // The person goes to the step the dialog's box starts from.
            line.Click("AddApvPersonButton", "StepNoTextBox", line.Field("StepNoTextBox"), "RightsComboBox", "2");
            line.PostBack("RadAjaxPanel1", "SetCaption|" + Keys(line, "OpenCaptionDialog")[2] + "|Team leader");
            line.Click("OKButton");
            Assert.Matches(@"ApvLineDataCreated\('[^']+'\);", line.Html);

            page.PostBack("RadAjaxPanel1", "ApvLineDataUpdated");
            Assert.Contains("Team leader", page.Text);
            page.Click("ApplyButton", "CodeTextBox", "PR-1", "NameTextBox", "Purchase request", "KeepDaysTextBox", "2",
                "RefereesTextBox", "Bob", "RefereesHidden", "#[Bob](b1)", "ContentEditor", "<p>Item</p>");
            Assert.EndsWith("/TemplateList.aspx", page.Address.AbsolutePath);
            Assert.Contains("Purchase request", page.Text);
            Assert.Contains("2 years", page.Text);
            string xml = (string)Site.Sql("SELECT apt_apvline FROM ApvTemplate WHERE dm_id = @dm", "@dm", _dm);
            Assert.Equal(3, Regex.Matches(xml, "<person ").Count);
            Assert.Contains("step=\"2\" right=\"2\" name=\"Team leader\"", xml);

            // A second template of the same code is refused.
            page.Get("Domain/Approval/TemplateEdit.aspx?new=true&domain=" + _dm);
            page.Click("ApplyButton", "CodeTextBox", "PR-1", "NameTextBox", "Copy", "KeepDaysTextBox", "0");
            Assert.Contains("ShowErrorDuplicateCode();", page.Html);
            Assert.Equal(1, Templates("PR-1"));

            Guid id = (Guid)Site.Sql("SELECT apt_id FROM ApvTemplate WHERE dm_id = @dm", "@dm", _dm);
            page.Get("Domain/Approval/TemplateEdit.aspx?new=false&template=" + id + "&domain=" + _dm);
            Assert.Equal("Purchase request", page.Field("NameTextBox"));
            Assert.Equal("Bob", page.Field("RefereesTextBox"));
            page.Click("ApplyButton", "NameTextBox", "Purchase order");
            Assert.Contains("Purchase order", page.Text);
            Assert.Equal(xml, (string)Site.Sql("SELECT apt_apvline FROM ApvTemplate WHERE apt_id = @id", "@id", id));

            page.PostBack("ApvTemplateGrid$Item0$DeleteColumn", "");
            Assert.Equal(0, Templates("PR-1"));
            Assert.Contains("No approval template yet.", page.Text);
        }

        [Fact]
        public void LineDialogKeepsTheWriterStepAndClosesEmptiedSteps()
        {
            Browser page = new Browser().LogOn("sa", "admin");
            page.Get("Domain/Approval/TemplateEdit.aspx?new=true&domain=" + _dm);
            Browser line = new Browser(page);
            line.Get("Domain/Approval/AppLineEdit.aspx?domain=" + _dm);
            // Step 1 (the writer) offers no person and no delete button.
            Assert.DoesNotContain("ApvLineGrid$Item0$Delete", line.Html);
            line.Click("AddApvLineButton");
            line.Click("AddApvLineButton");
            Assert.Contains(">3</td>", line.Html);
            line.PostBack("RadAjaxPanel1", "SetCaption|" + Keys(line, "OpenCaptionDialog")[2] + "|Auditor");
            // Deleting step 2's only person moves step 3 up.
            line.Click("ApvLineGrid$Item1$Delete");
            Assert.DoesNotContain(">3</td>", line.Html);
            line.Click("OKButton");

            // The dialog opened again reads the line back from the session.
            line.Get("Domain/Approval/AppLineEdit.aspx?domain=" + _dm);
            Assert.Matches(">2</td><td[^>]*>Approval</td><td>Auditor</td>", line.Html);
        }

        [Fact]
        public void ExportWritesTheDocumentsOfItsPeriod()
        {
            string code = "X" + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (object[] r in new[]
            {
                new object[] { code + "-1", new DateTime(2016, 3, 5), 1, "Alice", null },
                new object[] { code + "-1", new DateTime(2016, 3, 5), 2, "Bob", "ok, \"fine\"" },
                new object[] { code + "-2", new DateTime(2018, 1, 10), 1, "Carol", null },
            })
            {
                Site.Sql("INSERT INTO ApvDocPerson4Report VALUES (NEWID(), @code, 2, 'Laptop', @date, @step, @name, 'Sales', 2, @date, @reject, 1)",
                    "@code", r[0], "@date", r[1], "@step", r[2], "@name", r[3], "@reject", r[4]);
            }
            Browser browser = new Browser().LogOn("sa", "admin");
            browser.Get("Domain/Approval/Export1.aspx");
            browser.Click("OKButton");
            string[] lines = File.ReadAllLines(Path.Combine(Site.Folder, "WebTemp", "결재.csv"), Encoding.UTF8);
            Assert.StartsWith("품의번호,상태,품의자", lines[0]);
            string row = Array.Find(lines, l => l.StartsWith(code + "-1,"));
            Assert.StartsWith(code + "-1,승인,Alice,Sales,Laptop,", row);
            Assert.Contains(",Bob,", row);
            Assert.Contains(",승인,\"ok, \"\"fine\"\"\",", row);
            Assert.Null(Array.Find(lines, l => l.StartsWith(code + "-2,")));
        }
    }
}
