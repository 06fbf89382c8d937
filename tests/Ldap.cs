using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A directory server of its own (Debian's slapd), started once for the test run on a free port
    /// with a temporary folder, holding the empty base entry BaseDN; it is killed when the run ends.
    /// </summary>
    public static class Ldap
    {
        public const string BaseDN = "dc=example,dc=test";
        public const string RootDN = "cn=admin,dc=example,dc=test";
        public const string RootPassword = "secret";

        public static readonly int Port;
        public static readonly string Folder;
        private static readonly StringBuilder Log = new StringBuilder();

        static Ldap()
        {
            Port = SqlServer.FreePort();

            Folder = Path.Combine(Path.GetTempPath(), "admin-tests-ldap-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "db"));
            string conf = Path.Combine(Folder, "slapd.conf");
            File.WriteAllText(conf, string.Join("\n",
                "include /etc/ldap/schema/core.schema",
                "include /etc/ldap/schema/cosine.schema",
                "include /etc/ldap/schema/inetorgperson.schema",
                "pidfile " + Path.Combine(Folder, "slapd.pid"),
                "modulepath /usr/lib/ldap",
                "moduleload back_mdb",
                "database mdb",
                "suffix \"" + BaseDN + "\"",
                "rootdn \"" + RootDN + "\"",
                "rootpw " + RootPassword,
                "directory " + Path.Combine(Folder, "db"),
                ""));

            // -d 0 keeps slapd in the foreground as our child, so that it can be killed.
            string slapd = File.Exists("/usr/sbin/slapd") ? "/usr/sbin/slapd" : "slapd";
            var info = new ProcessStartInfo(slapd, string.Format("-f \"{0}\" -h ldap://127.0.0.1:{1}/ -d 0", conf, Port))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            Process server = Process.Start(info);
            server.ErrorDataReceived += (s, e) => { lock (Log) { Log.AppendLine(e.Data); } };
            server.OutputDataReceived += (s, e) => { lock (Log) { Log.AppendLine(e.Data); } };
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();
            EventHandler stop = (s, e) =>
            {
                try { server.Kill(); server.WaitForExit(5000); } catch (InvalidOperationException) { }
                try { Directory.Delete(Folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            };
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;

            for (int i = 0; !Listening(); i++)
            {
                if (server.HasExited || i == 100)
                {
                    throw new InvalidOperationException("slapd did not start: " + Log);
                }
                Thread.Sleep(100);
            }

            Run("ldapadd", string.Format("-x -H {0} -D \"{1}\" -w {2}", Url, RootDN, RootPassword),
                "dn: " + BaseDN + "\nobjectClass: dcObject\nobjectClass: organization\ndc: example\no: example\n");
        }

        public static string Url
        {
            get { return "ldap://127.0.0.1:" + Port; }
        }

        /// <summary>The LDIF of the entry with the given DN (unwrapped); "" when there is none.</summary>
        public static string Entry(string dn)
        {
            return Run("ldapsearch", string.Format("-x -H {0} -D \"{1}\" -w {2} -b \"{3}\" -s base -LLL -o ldif-wrap=no",
                Url, RootDN, RootPassword, dn), null);
        }

        private static bool Listening()
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>Runs one of ldap-utils; its output, which is "" for no such object (exit code 32).</summary>
        private static string Run(string tool, string arguments, string input)
        {
            var info = new ProcessStartInfo(tool, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process p = Process.Start(info))
            {
                p.StandardInput.Write(input ?? "");
                p.StandardInput.Close();
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0 && p.ExitCode != 32)
                {
                    throw new InvalidOperationException(tool + " failed (" + p.ExitCode + "): " + error.Result);
                }
                return output;
            }
        }
    }
}
