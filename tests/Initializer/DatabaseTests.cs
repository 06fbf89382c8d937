using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Initializer;
using Xunit;

namespace Tests.Initializer
{
    public class DatabaseTests
    {
        /// <summary>InitializerForm's Create Database with every dialog answered as the handler says.</summary>
        private static List<Type> Create(string database, List<string> messages, Func<Form, bool> handler)
        {
            string schema = Setup.SchemaFolder;
            using (var form = new InitializerForm())
            {
                form.Show();
                Setup.Fill(form, database);
                return Forms.Answer(() => Forms.Call(form, "CreateDatabaseButton_Click", form, EventArgs.Empty),
                    f => Forms.Messages(messages, DialogResult.OK)(f) || handler(f));
            }
        }

        [Fact]
        public void CreateDatabaseRunsTheScriptsThenTheUpdatesAndSavesTheSettings()
        {
            string db = Setup.Unique("Create");
            var messages = new List<string>();

            var opened = Create(db, messages, f => false);

            Assert.Contains(typeof(DbUpProgressForm), opened);
            Assert.Equal(new[] { "The database was updated." }, messages);
            Assert.Equal("744", SqlServer.Scalar(db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'SchemaVersion'"));
            Assert.Equal(2, SqlServer.Scalar(db, "SELECT COUNT(*) FROM McFileGroup"));
            Assert.Equal("text/html", SqlServer.Scalar(db, "SELECT mm_mime FROM McMimeMap WHERE mm_ext = 'htm'"));
            Assert.Equal(string.Format("Server={0};Database={1};Uid=sa;Pwd=pw;IsWindowAuth=False", SqlServer.Server, db),
                Setup.Registry("Init Conn String"));
        }

        [Fact]
        public void AnExistingDatabaseIsRenamedReusedOrKept()
        {
            // Rename: the new name is asked for, saved as the connection string, and created.
            string taken = Setup.Unique("Taken");
            string renamed = Setup.Unique("Renamed");
            SqlServer.Scalar("master", "CREATE DATABASE [" + taken + "]");
            var messages = new List<string>();
            var opened = Create(taken, messages, f =>
            {
                if (f is ChkDatabaseForm)
                {
                    f.DialogResult = DialogResult.OK;
                    return true;
                }
                if (f is InputForm)
                {
                    Forms.Field<TextBox>(f, "DBNameTextBox").Text = renamed;
                    Forms.Call(f, "OKButton_Click", f, EventArgs.Empty);
                    return true;
                }
                return false;
            });
            Assert.Contains(typeof(InputForm), opened);
            Assert.Equal(2, SqlServer.Scalar(renamed, "SELECT COUNT(*) FROM McFileGroup"));
            Assert.Contains("Initial Catalog=" + renamed + ";", (string)Setup.Registry("Conn String"));

            // Reuse: the scripts run in the database that is there.
            messages.Clear();
            Create(taken, messages, f => { if (f is ChkDatabaseForm) { f.DialogResult = DialogResult.Ignore; return true; } return false; });
            Assert.Equal(new[] { "The database was updated." }, messages);
            Assert.Equal(2, SqlServer.Scalar(taken, "SELECT COUNT(*) FROM McFileGroup"));

            // Stop: nothing more is done, and the user is told so.
            string kept = Setup.Unique("Kept");
            SqlServer.Scalar("master", "CREATE DATABASE [" + kept + "]");
            messages.Clear();
            opened = Create(kept, messages, f => { if (f is ChkDatabaseForm) { f.DialogResult = DialogResult.Cancel; return true; } return false; });
            Assert.Equal(new[] { "The database initialization was stopped." }, messages);
            Assert.DoesNotContain(typeof(DbUpProgressForm), opened);
            Assert.Throws<System.Data.SqlClient.SqlException>(() => SqlServer.Scalar(kept, "SELECT COUNT(*) FROM McFileGroup"));
        }

        [Fact]
        public void UpdateRunsTheScriptsNewerThanTheStoredVersion()
        {
            string db = Setup.Unique("Update");
            Create(db, new List<string>(), f => false);
            SqlServer.Scalar(db, "UPDATE McGlobalConfig SET gc_attrvalue = '740' WHERE gc_attrname = 'SchemaVersion'");
            string schema = Setup.SchemaFolder;
            string older = Path.Combine(schema, "Update740.sql");
            string newer = Path.Combine(schema, "Update744.sql");
            string failing = Path.Combine(schema, "Update743.sql");
            File.WriteAllText(older, "INSERT INTO McGlobalConfig VALUES ('Ran740', '1')\r\n");
            // Batches end at a line that is only GO, in any case; the text after the last one is a batch too.
            File.WriteAllText(newer, "INSERT INTO McGlobalConfig VALUES ('Ran744', '1')\r\ngo\r\n"
                + "UPDATE McGlobalConfig SET gc_attrvalue = '744' WHERE gc_attrname = 'SchemaVersion'\r\n");
            try
            {
                var messages = new List<string>();
                using (var form = new UpdatorForm())
                {
                    form.Show();
                    Setup.Fill(form, db);
                    var opened = Forms.Answer(() => Forms.Call(form, "UpdateDatabaseButton_Click", form, EventArgs.Empty),
                        Forms.Messages(messages, DialogResult.OK));
                    Assert.Equal(typeof(DbUpProgressForm), opened[0]);
                }

                Assert.Equal(new[] { "The database was updated." }, messages);
                Assert.Equal("1", SqlServer.Scalar(db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'Ran744'"));
                Assert.Null(SqlServer.Scalar(db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'Ran740'"));
                Assert.Equal("744", SqlServer.Scalar(db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'SchemaVersion'"));
                Assert.Contains("Database=" + db + ";", (string)Setup.Registry("Init Conn String"));

                // A script that fails stops the update: the newer ones do not run.
                SqlServer.Scalar(db, "UPDATE McGlobalConfig SET gc_attrvalue = '742' WHERE gc_attrname = 'SchemaVersion'");
                File.WriteAllText(failing, "INSERT INTO NoSuchTable VALUES (1)\r\n");
                File.WriteAllText(newer, "INSERT INTO McGlobalConfig VALUES ('After743', '1')\r\n");
                messages.Clear();
                using (var form = new UpdatorForm())
                {
                    form.Show();
                    Setup.Fill(form, db);
                    Forms.Answer(() => Forms.Call(form, "UpdateDatabaseButton_Click", form, EventArgs.Empty), Forms.Messages(messages, DialogResult.OK));
                }
                Assert.NotEqual(new[] { "The database was updated." }, messages);
                Assert.Null(SqlServer.Scalar(db, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'After743'"));
            }
            finally
            {
                File.Delete(older);
                File.Delete(failing);
                File.Delete(newer);
            }
        }
    }
}
