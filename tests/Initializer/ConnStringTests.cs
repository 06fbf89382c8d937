using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Initializer;
using Xunit;

namespace Tests.Initializer
{
    public class ConnStringTests
    {
        [Fact]
        public void OkSavesTheConnectionStringOnlyAfterATestPassed()
        {
            string db = SqlServer.NewDatabase("Conn");
            Setup.SetRegistry("Conn String", "");
            var messages = new List<string>();
            using (var form = new ConnStringForm())
            {
                form.Show();
                Setup.Fill(form, db);
                Forms.Answer(() => Forms.Call(form, "OKButton_Click", form, EventArgs.Empty), Forms.Messages(messages, DialogResult.OK));
                Assert.Equal("", Setup.Registry("Conn String"));

                Forms.Answer(() => Forms.Call(form, "ConnTestButton_Click", form, EventArgs.Empty), Forms.Messages(messages, DialogResult.OK));
                Forms.Answer(() => Forms.Call(form, "OKButton_Click", form, EventArgs.Empty), Forms.Messages(messages, DialogResult.OK));
            }

            Assert.Equal(new[] { "Test the connection before saving it.", "Connected to the database server.", "The connection string was saved." }, messages);
            Assert.Equal(string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID=sa;Password=pw", SqlServer.Server, db),
                Setup.Registry("Conn String"));
        }

        [Fact]
        public void ATestOfAMissingDatabaseShowsTheServersMessage()
        {
            var messages = new List<string>();
            using (var form = new ConnStringForm())
            {
                form.Show();
                Setup.Fill(form, "NoSuchDatabase");
                Forms.Answer(() => Forms.Call(form, "ConnTestButton_Click", form, EventArgs.Empty), Forms.Messages(messages, DialogResult.OK));
                Assert.False(Forms.Field<bool>(form, "hadConnTest"));
            }
            Assert.Contains("Cannot open database", messages[0]);
        }

        [Fact]
        public void SavedSettingsParseBackAndThePasswordCanBeMasked()
        {
            Setup.SetRegistry("Conn String", "");
            var conn = new DBConnStr { Server = "host,1", Database = "Db", Uid = "user", Pwd = "secret" };
            conn.MakeDatabaseConnectionString();
            conn.SaveDatabaseConnectionString();
            conn.SaveInitDatabaseConnectionString();

            var loaded = new DBConnStr();
            Assert.True(loaded.LoadDatabaseConnectionString());
            Assert.Equal(new[] { "host,1", "Db", "user", "secret" }, new[] { loaded.Server, loaded.Database, loaded.Uid, loaded.Pwd });
            var init = new DBConnStr();
            Assert.True(init.InitLoadDatabaseConnectionString());
            Assert.Equal(new[] { "host,1", "Db", "user", "secret" }, new[] { init.Server, init.Database, init.Uid, init.Pwd });
            Assert.False(init.IsWindowsAuth);

            var masked = new object[] { null, true };
            Forms.Call(conn, "MakeDatabaseConnectionString", masked);
            Assert.EndsWith("Password=s*****", (string)masked[0]);
            conn.Pwd = "x";
            Forms.Call(conn, "MakeDatabaseConnectionString", masked);
            Assert.EndsWith("Password=x", (string)masked[0]);
        }

        [Fact]
        public void DatabaseNamesAreBracketedWithClosingBracketsDoubled()
        {
            foreach (Type form in new[] { typeof(DbProgressForm), typeof(DbUpProgressForm) })
            {
                var quote = form.GetMethod("QuoteName", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                Assert.Equal("[a]]b]", quote.Invoke(null, new object[] { "a]b" }));
                Assert.Equal("[]", quote.Invoke(null, new object[] { null }));
            }
        }
    }
}
