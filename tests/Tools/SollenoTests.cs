using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using TABS.MailCarrier.StgBase;
using Tests.Initializer;
using Xunit;

namespace Tests.Tools
{
    public class SollenoTests
    {
        private static string Run(params string[] args)
        {
            return Mail.Run("solleno", args);
        }

        /// <summary>
        /// Runs solleno as a program of its own, as the snap-in starts it: the certificate store it
        /// reads is then the one on disk, not a copy this process loaded before.
        /// </summary>
        private static string Start(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "solleno.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        private static string Exec(string file, string args)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, file + " " + args + ": " + output);
                return output;
            }
        }

        /// <summary>Alice's and bob's inboxes hold two messages each; returns bob's id.</summary>
        private static Guid TwoUsersWithMessages(Mail mail)
        {
            SqlServer.Scalar(mail.Database, "INSERT INTO McDomainUser (du_id, dm_id, du_userId) SELECT NEWID(), dm_id, 'bob' FROM McDomain");
            string folder = Mail.Folder();
            Mail.Eml(folder, "a.eml", "One", "Tue, 5 Mar 2024 10:00:00 +0000");
            Mail.Eml(folder, "b.eml", "Two", "Tue, 5 Mar 2024 11:00:00 +0000");
            Mail.Run("emlimport", "alice@example.com", folder, "mcInbox", "-c");
            Mail.Run("emlimport", "bob@example.com", folder, "mcInbox", "-c");
            return (Guid)SqlServer.Scalar(mail.Database, "SELECT du_id FROM McDomainUser WHERE du_userId = 'bob'");
        }

        private static object Count(Mail mail, string table)
        {
            return SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM " + table);
        }

        /// <summary>
        /// A self-signed certificate with its key, put into the machine's My store as an administrator would.
        /// Mono's store reads back without its key a key pair whose private exponent is a byte shorter than
        /// the modulus (about one in fifty), so such a key is made again.
        /// </summary>
        private static X509Certificate2 StoreCertificate(string folder, string host, string org)
        {
            string key = Path.Combine(folder, host + ".key"), crt = Path.Combine(folder, host + ".crt"), pfx = Path.Combine(folder, host + ".pfx");
            X509Certificate2 cert;
            do
            {
                Exec("openssl", string.Format("req -x509 -newkey rsa:2048 -nodes -days 2 -subj \"/O={0}/CN={1}\" -keyout \"{2}\" -out \"{3}\"", org, host, key, crt));
                Exec("openssl", string.Format("pkcs12 -export -in \"{0}\" -inkey \"{1}\" -out \"{2}\" -passout pass:x -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1", crt, key, pfx));
                cert = new X509Certificate2(pfx, "x");
            }
            while (((RSA)cert.PrivateKey).ExportParameters(true).D[0] == 0);
            Exec("certmgr", string.Format("-add -c -m -p x My \"{0}\"", pfx));
            return cert;
        }

        /// <summary>
        /// Removes the certificate, and the key pair that certmgr stored with it in Mono's machine key
        /// store, whose container is named after the hash of the certificate's signed part (SHA-256,
        /// as openssl signs it) in upper-case hex.
        /// </summary>
        private static void RemoveCertificate(X509Certificate2 cert)
        {
            var store = new X509Store("My", StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(cert);
            store.Close();
            byte[] der = cert.RawData;
            int length;
            int signed = Header(der, 0, out length);
            int size = Header(der, signed, out length) + length;
            string container = BitConverter.ToString(SHA256.Create().ComputeHash(der, signed, size)).Replace("-", "");
            using (var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container, Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseExistingKey }))
            {
                key.PersistKeyInCsp = false;
                key.Clear();
            }
        }

        /// <summary>The size of the DER header at that offset; its content's length goes to length.</summary>
        private static int Header(byte[] der, int at, out int length)
        {
            int n = der[at + 1] < 0x80 ? 0 : der[at + 1] & 0x7f;
            length = n == 0 ? der[at + 1] : 0;
            for (int i = 0; i < n; i++) length = (length << 8) | der[at + 2 + i];
            return 2 + n;
        }

        [Fact]
        public void MakePemWritesTheKeyAndChainOfATrustedCertificateAndAnswersInXml()
        {
            new Mail();
            string install = Mail.Folder();
            Directory.CreateDirectory(Path.Combine(install, "Cert"));
            File.WriteAllText(Path.Combine(install, "openssl.exe"), "#!/bin/bash\nexec openssl \"${@//\\\\//}\"\n");
            Exec("chmod", "+x \"" + Path.Combine(install, "openssl.exe") + "\"");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
            {
                key.SetValue("", install);
                key.Flush();
            }
            string good = Setup.Unique("mail") + ".example.com", other = Setup.Unique("mail") + ".example.com";
            X509Certificate2 trusted = StoreCertificate(install, good, "Let's Encrypt Test");
            X509Certificate2 untrusted = StoreCertificate(install, other, "Example Test");
            try
            {
                var xml = new XmlDocument();
                xml.LoadXml(Start("makepem", "-force", "-xmlresult", good + ";" + other + ";"));

                XmlNodeList results = xml.SelectNodes("/makepem/result");
                Assert.Equal(2, results.Count);
                Assert.Equal("CN=" + good, results[0]["host"].InnerText);
                Assert.Equal("0", results[0]["retcode"].InnerText);
                Assert.Equal("CN=" + other, results[1]["host"].InnerText);
                Assert.Equal("3", results[1]["retcode"].InnerText);
                string pem = File.ReadAllText(Path.Combine(install, "Cert", good + ".pem"));
                Assert.Contains("-----BEGIN PRIVATE KEY-----", pem);
                Assert.Contains("-----BEGIN CERTIFICATE-----", pem);
                Assert.Equal(new[] { "CN=" + good + "|" + trusted.Thumbprint }, File.ReadAllLines(Path.Combine(install, "Cert", "mc7certmap.inx")));
                Assert.Empty(Directory.GetFiles(Path.Combine(install, "Cert"), "*.pfx"));

                Assert.Equal("No certificate to convert", Start("makepem", good));
                Assert.Equal(good + "/\"\" pem created; ", Start("makepem", "-force", good));
            }
            finally
            {
                RemoveCertificate(trusted);
                RemoveCertificate(untrusted);
            }
        }

        [Fact]
        public void MakePemPrintsAnEmptyResultWhenItCannotInitialize()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Setup.SystemKey))
            {
                key.DeleteValue("Conn String", false);
            }
            Assert.Equal("<makepem />", Run("makepem", "-xmlresult", "x.example.com"));
            Assert.Equal("Initialize failed", Run("makepem", "x.example.com"));
        }

        [Fact]
        public void BoardFillsTheSearchTextOfEveryThread()
        {
            var mail = new Mail();
            SqlServer.Scalar(mail.Database, "INSERT INTO McRsBoard (b_id, b_owner_id, b_name) SELECT NEWID(), dm_id, 'News' FROM McDomain");
            for (int i = 0; i < 3; i++)
            {
                SqlServer.Scalar(mail.Database, "INSERT INTO McBoardThread (b_id, bt_subject, bt_content) SELECT b_id, 'S', @c FROM McRsBoard",
                    "@c", "<p>Fish &amp; <b>chips</b></p><script>x()</script>" + i);
            }

            string output = Run("board");

            Assert.Contains("Writing is complete", output);
            Assert.Equal(3, SqlServer.Scalar(mail.Database, "SELECT COUNT(*) FROM McBoardThread WHERE bt_searchText IS NOT NULL"));
            Assert.Equal("Fish & chips 2", SqlServer.Scalar(mail.Database, "SELECT bt_searchText FROM McBoardThread WHERE bt_id = 3"));
        }

        [Fact]
        public void FileboxPrintsTheStoredPathOfTheEncodedFile()
        {
            var mail = new Mail();
            Guid fgId = Guid.NewGuid(), file = Guid.NewGuid();
            SqlServer.Scalar(mail.Database, "INSERT INTO McFileGroup VALUES (@id, 2, 'Filebox', '/data/fbox', 100)", "@id", fgId);
            SqlServer.Scalar(mail.Database, "INSERT INTO McFileBoxFile (fl_id, fg_id, fl_name, fl_creatorName, fl_createTime) VALUES (@id, @fg, 'a.txt', 'alice', GETDATE())",
                "@id", file, "@fg", fgId);
            string param = Convert.ToBase64String(Encoding.UTF8.GetBytes(file + "|20240305100000"));

            Assert.Equal(string.Format("Testing database...OK\n/data/fbox\\{0:d4}\\{1}.dat\n", McspUtil.GetHashValueFromGuid(file), file),
                Run("filebox", param).Replace("\r", ""));
            Assert.Contains("Cannot decode parameter", Run("filebox", Convert.ToBase64String(Encoding.UTF8.GetBytes(file + "|yesterday"))));
        }

        [Fact]
        public void NetVersionPrintsTheVersionsOfTheSetupKeys()
        {
            const string ndp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ndp + "v3.5"))
            {
                key.SetValue("Version", "3.5.30729.4926");
                key.SetValue("Install", 1, RegistryValueKind.DWord);
                key.SetValue("SP", 1, RegistryValueKind.DWord);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ndp + @"v4\Full"))
            {
                key.SetValue("Release", 461808, RegistryValueKind.DWord);
            }

            Assert.Equal("3.5.30729.4926 Service Pack 1\n4.7.2\n", Run("netversion").Replace("\r", ""));
        }

        [Fact]
        public void CopyMailboxCopiesTheListedAccountsMessagesOnce()
        {
            var mail = new Mail();
            TwoUsersWithMessages(mail);
            string list = Path.Combine(Mail.Folder(), "users.txt");
            File.WriteAllText(list, "alice@example.com\n\nnobody@example.com\n");
            string dest = Mail.Folder();

            string output = Run("copymailbox", list, dest);

            Assert.Contains("Copied: 2, Skipped: 0, Error: 0", output);
            Assert.Contains("The account 'nobody@example.com' doesn't exist.", output);
            Assert.Equal(5003, Directory.GetDirectories(dest).Length);
            foreach (string copied in Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories))
            {
                Assert.Equal("alice", SqlServer.Scalar(mail.Database, "SELECT u.du_userId FROM McMailboxMsg m, McMailboxFolder f, McRsMailBox r, McDomainUser u "
                    + "WHERE m.md_id = f.md_id AND f.mb_id = r.mb_id AND r.mb_owner_id = u.du_id AND m.mm_id = @id", "@id", Guid.Parse(Path.GetFileNameWithoutExtension(copied))));
                Assert.Equal(File.ReadAllText(copied), File.ReadAllText(mail.Storage + copied.Substring(dest.Length)));
            }
            Assert.Equal(2, Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories).Length);
            Assert.Contains("Copied: 0, Skipped: 2, Error: 0", Run("copymailbox", list, dest));
        }

        [Fact]
        public void DeleteUserRemovesTheAccountAndItsMessagesAndLeavesTheDomain()
        {
            var mail = new Mail();
            Guid bob = TwoUsersWithMessages(mail);

            string output = Run("deleteuser", "alice@example.com");

            Assert.Contains("completed(2,", output);
            Assert.Equal(bob, SqlServer.Scalar(mail.Database, "SELECT du_id FROM McDomainUser"));
            Assert.Equal(2, Count(mail, "McMailboxMsg"));
            Assert.Equal(1, Count(mail, "McRsMailBox"));
            Assert.Equal(1, Count(mail, "McResourceDomainUser"));
            Assert.Equal(1, Count(mail, "McDomain"));
            Assert.Contains("The mail address 'alice@example.com' doesn't exist.", Run("deleteuser", "alice@example.com"));
        }

        [Fact]
        public void DeleteDomainRemovesEverythingButKeepsTheAccountsAndDomainAfterCtrlC()
        {
            var mail = new Mail();
            TwoUsersWithMessages(mail);
            Type type = Assembly.Load("solleno").GetType("solleno.DeleteResource");
            object stopped = Activator.CreateInstance(type, true);
            type.GetField("_ctrl_break", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(stopped, true);
            TextWriter console = Console.Out;
            Console.SetOut(new StringWriter());
            try
            {
                type.GetMethod("DeleteDomain").Invoke(stopped, new object[] { "example.com" });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(2, Count(mail, "McMailboxMsg"));
            Assert.Equal(2, Count(mail, "McDomainUser"));
            Assert.Equal(1, Count(mail, "McDomain"));

            string output = Run("deletedomain", "example.com");

            Assert.Contains("Number of account: 2", output);
            Assert.Contains("Deleting domain completed", output);
            foreach (string table in new[] { "McMailboxMsg", "McMailboxFolder", "McRsMailBox", "McResourceDomainUser", "McDomainUser", "McDomain" })
            {
                Assert.Equal(0, Count(mail, table));
            }
        }

        [Fact]
        public void CopyStorageCopiesTheDomainsMessageAndDataFiles()
        {
            var mail = new Mail();
            TwoUsersWithMessages(mail);
            string data = Mail.Folder();
            Guid fgId = Guid.NewGuid(), file = Guid.NewGuid();
            SqlServer.Scalar(mail.Database, "INSERT INTO McFileGroup VALUES (@id, 2, 'Filebox', @path, 100)", "@id", fgId, "@path", data);
            SqlServer.Scalar(mail.Database, "INSERT INTO McRsFilebox (fb_id, fb_owner_id, fb_name, fb_order, fb_maxSize, fb_flag, fb_usedSize) SELECT NEWID(), du_id, 'F', 1, -1, 0, 0 FROM McDomainUser WHERE du_userId = 'bob'");
            SqlServer.Scalar(mail.Database, "INSERT INTO McFileBoxFolder SELECT NEWID(), fb_id, 'Docs', @root FROM McRsFilebox", "@root", Guid.Empty);
            SqlServer.Scalar(mail.Database, "INSERT INTO McFileBoxFile (fl_id, fg_id, fd_id, fl_name, fl_creatorName, fl_createTime) SELECT @id, @fg, fd_id, 'a.txt', 'bob', GETDATE() FROM McFileBoxFolder",
                "@id", file, "@fg", fgId);
            string hashed = string.Format("{0:d4}/{1}.dat", McspUtil.GetHashValueFromGuid(file), file);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, hashed)));
            File.WriteAllText(Path.Combine(data, hashed), "report");
            string dest = Mail.Folder();

            string output = Run("copystorage", "example.com", dest);

            Assert.Contains("4 mailbox files for example.com will be copied.", output);
            Assert.Contains("1 filebox files for example.com will be copied.", output);
            Assert.Equal("report", File.ReadAllText(Path.Combine(dest, "Filebox", hashed)));
            foreach (string stored in Directory.GetFiles(mail.Storage, "*.eml", SearchOption.AllDirectories))
            {
                Assert.Equal(File.ReadAllText(stored), File.ReadAllText(Path.Combine(dest, "Mailbox") + stored.Substring(mail.Storage.Length)));
            }
        }

        [Fact]
        public void ElapsedTimeDropsFractionsAndNamesHoursMinutesAndSeconds()
        {
            Type type = Assembly.Load("solleno").GetType("solleno.ElapedTime");
            MethodInfo format = type.GetMethod("GetFormatedTs", BindingFlags.Instance | BindingFlags.NonPublic);
            object timer = Activator.CreateInstance(type, true);
            Func<double, object> f = s => format.Invoke(timer, new object[] { TimeSpan.FromSeconds(s) });
            Assert.Equal("59s", f(59.9));
            Assert.Equal("1m0s", f(60));
            Assert.Equal("59m59s", f(3599.5));
            Assert.Equal("1h2m5s", f(3725.9));
        }
    }
}
