using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Initializer;
using Xunit;

namespace Tests.Initializer
{
    public class FileGroupTests
    {
        private static string CreateDatabase()
        {
            string db = SqlServer.NewDatabase("Fg");
            SqlServer.Scalar(db, "INSERT INTO McFileGroup VALUES ('7f1d19cb-9553-4785-836f-f3165d44a0f1', 1, 'Mailbox', '/m', 100)");
            Setup.SetRegistry("Conn String", string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID=sa;Password=pw", SqlServer.Server, db));
            return db;
        }

        /// <summary>Answers the input dialog with the path and weight, and every message box with OK.</summary>
        private static Func<Form, bool> Input(string path, decimal weight, List<string> messages)
        {
            return f =>
            {
                if (Forms.Messages(messages, DialogResult.OK)(f))
                {
                    return true;
                }
                if (f is FileGroupInputForm)
                {
                    Forms.Field<TextBox>(f, "FgPathTextBox").Text = path;
                    var weightBox = Forms.Field<NumericUpDown>(f, "FgWeightUpDown");
                    weightBox.DecimalPlaces = 1;
                    weightBox.Value = weight;
                    // Clicked after this tick, so that the message boxes it opens are answered.
                    f.BeginInvoke((Action)(() =>
                    {
                        Forms.Call(f, "OKButton_Click", f, EventArgs.Empty);
                        if (f.Visible && f.DialogResult == DialogResult.None)
                        {
                            f.Close();
                        }
                    }));
                    return true;
                }
                return false;
            };
        }

        [Fact]
        public void FileGroupsAreListedAddedAndRemoved()
        {
            string db = CreateDatabase();
            string folder = Path.Combine(Path.GetTempPath(), Setup.Unique("Filebox"));
            Directory.CreateDirectory(folder);
            var messages = new List<string>();
            using (var form = new FileGroupForm())
            {
                form.Show();
                var mailboxes = Forms.Field<ListView>(form, "MailboxListView");
                var fileboxes = Forms.Field<ListView>(form, "FileboxListView");
                Assert.Equal(new[] { "7f1d19cb-9553-4785-836f-f3165d44a0f1", "/m", "100" },
                    new[] { mailboxes.Items[0].Text, mailboxes.Items[0].SubItems[1].Text, mailboxes.Items[0].SubItems[2].Text });

                Forms.Answer(() => Forms.Call(form, "AddFileboxButton_Click", form, EventArgs.Empty), Input(folder, 30, messages));
                Assert.Equal(1, fileboxes.Items.Count);
                Assert.Equal(30, SqlServer.Scalar(db, "SELECT fg_weight FROM McFileGroup WHERE fg_type = 2 AND fg_name = 'Filebox' AND fg_path = @p", "@p", folder));

                fileboxes.Items[0].Selected = true;
                fileboxes.Items[0].Focused = true;
                Forms.Answer(() => Forms.Call(form, "RemoveFileboxButton_Click", form, EventArgs.Empty), Forms.Messages(messages, DialogResult.Yes));
                Assert.Equal(0, fileboxes.Items.Count);
            }
            Assert.Equal(new[] { "The file groups were saved.", "Remove the selected file group?", "The file groups were saved." }, messages);
            Assert.Equal(1, SqlServer.Scalar(db, "SELECT COUNT(*) FROM McFileGroup"));
        }

        [Fact]
        public void AMissingFolderOrAFractionalWeightIsRefused()
        {
            string db = CreateDatabase();
            var messages = new List<string>();
            using (var form = new FileGroupForm())
            {
                form.Show();
                Forms.Answer(() => Forms.Call(form, "AddMailboxButton_Click", form, EventArgs.Empty),
                    Input(Path.Combine(Path.GetTempPath(), Setup.Unique("Missing")), 100, messages));
                Forms.Answer(() => Forms.Call(form, "AddMailboxButton_Click", form, EventArgs.Empty),
                    Input(Path.GetTempPath(), 10.5m, messages));
            }
            Assert.Equal(new[] { "The folder does not exist.", "The file group could not be added." }, messages);
            Assert.Equal(1, SqlServer.Scalar(db, "SELECT COUNT(*) FROM McFileGroup"));
        }
    }
}
