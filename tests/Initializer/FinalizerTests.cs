using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.Initializer
{
    public class FinalizerTests
    {
        [Fact]
        public void FinalizeCreatesTheDatabaseAndPointsBothSitesAtIt()
        {
            string install = Path.Combine(Path.GetTempPath(), Setup.Unique("Install"));
            // (local)\MC7 is found through the SQL Server Browser, which a stand-in of its own answers.
            int port = SqlServer.Launch(Path.Combine(Path.GetTempPath(), "admin-tests-sql-" + Setup.Unique("Browser")), "MC7");
            foreach (string site in new[] { "WebAccess", "WebManager" })
            {
                Directory.CreateDirectory(Path.Combine(install, site));
                File.WriteAllText(Path.Combine(install, site, "Web.config"),
                    "<configuration><appSettings><add key=\"Telerik.RadUpload.TempFolder\" value=\"\" /></appSettings>"
                    + "<connectionStrings><add name=\"MC7DB\" connectionString=\"\" /></connectionStrings></configuration>");
            }
            // Installed as the installer lays it out: the program in a folder beside the sites.
            string bin = AppDomain.CurrentDomain.BaseDirectory, program = Path.Combine(install, "Program");
            Directory.CreateDirectory(Path.Combine(program, "Schema"));
            foreach (string file in Directory.GetFiles(bin, "*.dll").Concat(Directory.GetFiles(bin, "Initializer.exe")))
            {
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
            }
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "Schema")))
            {
                File.Copy(file, Path.Combine(program, "Schema", Path.GetFileName(file)));
            }
            var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(program, "Initializer.exe") + "\" /finalize")
            {
                UseShellExecute = false,
            };
            using (var run = System.Diagnostics.Process.Start(start))
            {
                Assert.True(run.WaitForExit(120000));
            }

            Assert.Equal("744", SqlServer.Scalar(port, "MC7", "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'SchemaVersion'"));
            Assert.Equal(2, SqlServer.Scalar(port, "MC7", "SELECT COUNT(*) FROM McFileGroup"));
            // The storage folders and the sites' upload folders are absolute, beside the program's folder.
            Assert.Equal(install + "/Storage\\Mailbox", SqlServer.Scalar(port, "MC7", "SELECT fg_path FROM McFileGroup WHERE fg_name = 'Mailbox'"));
            Assert.Equal(install + "/Storage\\Filebox", SqlServer.Scalar(port, "MC7", "SELECT fg_path FROM McFileGroup WHERE fg_name = 'Filebox'"));
            Assert.Contains("value=\"" + install + "/WebAccess\\WebTemp\"", File.ReadAllText(Path.Combine(install, "WebAccess", "Web.config")));
            string web = File.ReadAllText(Path.Combine(install, "WebManager", "Web.config"));
            Assert.Contains("value=\"" + install + "/WebManager\\WebTemp\"", web);
            Assert.Contains("connectionString=\"Data Source=(local)\\MC7;Initial Catalog=MC7;User ID=sa;", web);
        }
    }
}
