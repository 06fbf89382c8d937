using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Tests.Initializer
{
    /// <summary>What the Initializer finds on a machine where it is installed.</summary>
    public static class Setup
    {
        static Setup()
        {
            Forms.UseTestRegistry();
        }

        public const string SystemKey = @"SOFTWARE\Tab\MailCarrier Enterprise\7\System";

        /// <summary>
        /// The forms read their scripts from Schema beside the running program, which under the
        /// test runner is the test host: the scripts are put there once.
        /// </summary>
        public static string SchemaFolder
        {
            get
            {
                string folder = Path.Combine(Application.StartupPath, "Schema");
                Directory.CreateDirectory(folder);
                foreach (string script in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema")))
                {
                    File.Copy(script, Path.Combine(folder, Path.GetFileName(script)), true);
                }
                return folder;
            }
        }

        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static object Registry(string name)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SystemKey))
            {
                return key == null ? null : key.GetValue(name);
            }
        }

        public static void SetRegistry(string name, string value)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(SystemKey))
            {
                key.SetValue(name, value);
                // Mono writes a changed key to disk later unless flushed; programs the tests start read the disk.
                key.Flush();
            }
        }

        /// <summary>Types the values into the fields that the three connection forms share.</summary>
        public static void Fill(Form form, string database)
        {
            Forms.Field<TextBox>(form, "ServerTextbox").Text = SqlServer.Server;
            Forms.Field<TextBox>(form, "DatabaseTextbox").Text = database;
            Forms.Field<TextBox>(form, "UidTextbox").Text = "sa";
            Forms.Field<TextBox>(form, "PwdTextbox").Text = "pw";
        }
    }
}
