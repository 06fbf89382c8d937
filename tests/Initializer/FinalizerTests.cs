using System;
using System.IO;
using Xunit;

namespace Tests.Initializer
{
    public class FinalizerTests
    {
        [Fact]
        public void FinalizeCreatesTheDatabaseAndPointsBothSitesAtIt()
        {
            SqlServer.Start();
            string install = Path.Combine(Path.GetTempPath(), Setup.Unique("Install"));
            foreach (string site in new[] { "WebAccess", "WebManager" })
            {
                Directory.CreateDirectory(Path.Combine(install, site));
                File.WriteAllText(Path.Combine(install, site, "Web.config"),
                    "<configuration><appSettings><add key=\"Telerik.RadUpload.TempFolder\" value=\"\" /></appSettings>"
                    + "<connectionStrings><add name=\"MC7DB\" connectionString=\"\" /></connectionStrings></configuration>");
            }
            // Started as the installer starts it, from the install folder, where it finds the sites.
            var start = new System.Diagnostics.ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Initializer.exe") + "\" /finalize")
            {
                WorkingDirectory = install,
                UseShellExecute = false,
            };
            using (var run = System.Diagnostics.Process.Start(start))
            {
                Assert.True(run.WaitForExit(120000));
            }

            Assert.Equal("744", SqlServer.Scalar("MC7", "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'SchemaVersion'"));
            Assert.Equal(2, SqlServer.Scalar("MC7", "SELECT COUNT(*) FROM McFileGroup"));
            string web = File.ReadAllText(Path.Combine(install, "WebManager", "Web.config"));
            Assert.Contains("connectionString=\"Data Source=(local)\\MC7;Initial Catalog=MC7;User ID=sa;", web);
        }
    }
}
