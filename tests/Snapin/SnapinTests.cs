using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.MceSnapin;
using Tests.Initializer;
using Xunit;

namespace Tests.Snapin
{
    /// <summary>The snap-in in the console window, over a database with the Initializer's first rows.</summary>
    public class SnapinTests
    {
        internal static string NewDatabase()
        {
            string db = SqlServer.NewDatabase("Snap");
            string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "Initialize.sql"));
            foreach (string batch in text.Split(new[] { "\nGO" }, StringSplitOptions.RemoveEmptyEntries).Where(b => b.Trim() != ""))
            {
                SqlServer.Scalar(db, batch);
            }
            return db;
        }

        internal static ConsoleWindow Open(string db)
        {
            Setup.SetRegistry("Conn String", string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID=sa;Password=pw", SqlServer.Server, db));
            var window = new ConsoleWindow(new MceSnapIn());
            window.Show();
            return window;
        }

        private static TreeNode Domains(ConsoleWindow window)
        {
            TreeNode node = window.Tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Domains");
            window.Tree.SelectedNode = node;
            return node;
        }

        private static List<string> Actions(ConsoleWindow window)
        {
            return window.ActionsPane.Controls.OfType<Button>().Select(b => b.Text).ToList();
        }

        internal static List<Type> Click(ConsoleWindow window, string action, Func<Form, bool> handler)
        {
            Button button = window.ActionsPane.Controls.OfType<Button>().Single(b => b.Text == action);
            return Forms.Answer(button.PerformClick, handler);
        }

        private static List<string> Rows(ConsoleWindow window)
        {
            return window.ResultList.Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();
        }

        private static Func<Form, bool> Wizard(string name, string desc)
        {
            return f =>
            {
                Forms.Field<TextBox>(f, "_nameTextBox").Text = name;
                Forms.Field<TextBox>(f, "_descTextBox").Text = desc;
                f.DialogResult = DialogResult.OK;
                return true;
            };
        }

        [Fact]
        public void NewDomainAddsARowAndANodeAndOnlyTheFirstIsDefault()
        {
            string db = NewDatabase();
            using (ConsoleWindow window = Open(db))
            {
                TreeNode domains = Domains(window);
                Assert.Empty(Rows(window));

                Assert.Equal(new[] { typeof(DomainWizard) }, Click(window, "New Domain...", Wizard("Example.COM", "First")));
                Click(window, "New Domain...", Wizard("b.org", ""));

                Assert.Equal(new[] { "b.org||0|Unlimited|Unlimited|Unlimited|Unlimited|Unlimited", "example.com (default)|First|0|Unlimited|Unlimited|Unlimited|Unlimited|Unlimited" }, Rows(window));
                Assert.Equal(new[] { "example.com (default)", "b.org" }, domains.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
            Assert.Equal(1, SqlServer.Scalar(db, "SELECT COUNT(*) FROM McDomain WHERE dm_default = 1 AND dm_name = 'example.com'"));
            Assert.Equal("sa 9 도메인 생성: b.org", SqlServer.Scalar(db, "SELECT TOP 1 al_loginaddr + ' ' + CAST(al_operation AS nvarchar(9)) + ' ' + al_remark FROM McAdminAccessLog ORDER BY al_time DESC, al_remark"));
        }

        [Fact]
        public void TheListShowsEachDomainsLimitsInColumnOrderAndRefreshReadsNewRows()
        {
            string db = NewDatabase();
            SqlServer.Scalar(db, "INSERT INTO McDomain (dm_id, dm_name, dm_desc, dm_default, dm_maxuser, dm_maxmbox, dm_maxfbox, dm_maxboard, dm_maxsenddaily, dm_flag) "
                + "VALUES (NEWID(), 'a.com', 'A', 0, 50, 1572864, 1024, -1, 300, 4)");
            SqlServer.Scalar(db, "INSERT INTO McDomainUser (du_id, dm_id, du_userId) SELECT NEWID(), dm_id, 'bob' FROM McDomain");
            using (ConsoleWindow window = Open(db))
            {
                TreeNode domains = Domains(window);
                Assert.Equal(new[] { "Domain", "Description", "Users", "Max Users", "Daily Send Limit", "Mailbox Quota", "File Box Quota", "Board Quota" },
                    window.ResultList.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                Assert.Equal(new[] { "a.com|A|1|50|300|1.5MB|1KB|Unlimited" }, Rows(window));
                Assert.Equal(4, ((DomainNode)domains.Nodes[0].Tag).Flag);

                // Below schema 701 dm_flag is not read.
                SqlServer.Scalar(db, "UPDATE McGlobalConfig SET gc_attrvalue = '700' WHERE gc_attrname = 'SchemaVersion'");
                SqlServer.Scalar(db, "INSERT INTO McDomain (dm_id, dm_name, dm_flag) VALUES (NEWID(), 'c.com', 4)");
                Click(window, "Refresh", f => false);
                Assert.Equal(new[] { "a.com", "c.com" }, domains.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(2, Rows(window).Count);
                Assert.Equal(0, ((DomainNode)domains.Nodes[1].Tag).Flag);
            }
        }

        [Fact]
        public void PasswordPolicySavesFromSchema715Only()
        {
            string db = NewDatabase();
            using (ConsoleWindow window = Open(db))
            {
                Domains(window);
                Click(window, "Password Policy...", f =>
                {
                    Assert.Equal(8m, Forms.Field<NumericUpDown>(f, "_minLen").Value);
                    Forms.Field<NumericUpDown>(f, "_minLen").Value = 10;
                    Forms.Field<NumericUpDown>(f, "_maxAge").Value = 30;
                    Forms.Field<NumericUpDown>(f, "_matchCount").Value = 3;
                    f.DialogResult = DialogResult.OK;
                    return true;
                });
            }
            Assert.Equal("10 30 3", SqlServer.Scalar(db, "SELECT a.gc_attrvalue + ' ' + b.gc_attrvalue + ' ' + c.gc_attrvalue FROM McGlobalConfig a, McGlobalConfig b, McGlobalConfig c "
                + "WHERE a.gc_attrname = 'PasswordMinLen' AND b.gc_attrname = 'PasswordMaxAge' AND c.gc_attrname = 'PasswordMatchRuleCount'"));
            Assert.Equal(1, SqlServer.Scalar(db, "SELECT COUNT(*) FROM McAdminAccessLog WHERE al_remark LIKE '%MinPasswordLen(10)%'"));

            SqlServer.Scalar(db, "UPDATE McGlobalConfig SET gc_attrvalue = '714' WHERE gc_attrname = 'SchemaVersion'");
            using (ConsoleWindow window = Open(db))
            {
                Domains(window);
                Assert.Equal(new[] { "New Domain...", "Refresh" }, Actions(window));
            }
        }
    }
}
