using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using TABS.MailCarrier.StgBase;
using Tests.Initializer;

namespace Tests.Tools
{
    /// <summary>
    /// A database with one message file group in a new storage folder and the user
    /// alice@example.com, saved as the tools' connection string.
    /// </summary>
    public class Mail
    {
        public readonly string Database;
        public readonly string Storage;

        public Mail()
        {
            Database = SqlServer.NewDatabase("Mail");
            Storage = Path.Combine(Path.GetTempPath(), Setup.Unique("Storage"));
            Directory.CreateDirectory(Storage);
            SqlServer.Scalar(Database, "INSERT INTO McFileGroup VALUES (NEWID(), 1, 'Mailbox', @path, 100)", "@path", Storage);
            Guid domain;
            using (var conn = new SqlConnection(SqlServer.ConnString(Database)))
            {
                conn.Open();
                domain = Mcsp.McDomainInsert(conn, null, "example.com", "");
            }
            SqlServer.Scalar(Database, "INSERT INTO McDomainUser (du_id, dm_id, du_userId) VALUES (NEWID(), @dm, 'alice')", "@dm", domain);
            Setup.SetRegistry("Conn String", string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID=sa;Password=pw", SqlServer.Server, Database));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Setup.SystemKey))
            {
                key.DeleteValue("Impersonation", false);
            }
        }

        /// <summary>Runs the tool's Main with the arguments and returns what it printed.</summary>
        public static string Run(string tool, params string[] args)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assembly.Load(tool).EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Setup.Unique("Eml"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes a small message; returns its path.</summary>
        public static string Eml(string folder, string file, string subject, string date)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, file);
            File.WriteAllText(path, "From: Bob <bob@example.org>\r\nTo: alice@example.com\r\nSubject: " + subject
                + "\r\nDate: " + date + "\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\nHello " + file + "\r\n");
            return path;
        }
    }
}
