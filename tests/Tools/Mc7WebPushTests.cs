using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using mc7webpush;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Xunit;

namespace Tests.Tools
{
    public class Mc7WebPushTests
    {
        private readonly Mail mail = new Mail();

        public Mc7WebPushTests()
        {
            Mcsp.Initialize();
        }

        [Fact]
        public void CreateKeyPrintsOkThenThePublicAndPrivateKey()
        {
            string[] fields = Mail.Run("mc7webpush", "createkey").Split(' ');

            Assert.Equal(3, fields.Length);
            Assert.Equal("OK", fields[0]);
            byte[] point = Base64Url(fields[1]);
            Assert.Equal(65, point.Length);
            Assert.Equal(4, point[0]);
            Assert.Equal(32, Base64Url(fields[2]).Length);
        }

        [Fact]
        public void PendingMailsOfASubscribedUserReachThePushServiceAsOnePushAndTheRowsGo()
        {
            string[] keys = Mail.Run("mc7webpush", "createkey").Split(' ');
            Sql("INSERT INTO McGlobalConfig VALUES ('WebPushAppServerPublicKey', @v)", "@v", keys[1]);
            Sql("INSERT INTO McGlobalConfig VALUES ('WebPushAppServerPrivateKey', @v)", "@v", keys[2]);
            Guid alice = (Guid)Sql("SELECT du_id FROM McDomainUser");
            Guid bob = User("bob");
            string path = "/push/" + Guid.NewGuid().ToString("N");
            AsymmetricCipherKeyPair browser = BrowserKeys();
            byte[] auth = new byte[16];
            new Random().NextBytes(auth);
            Subscribe(alice, path, browser, auth);
            Subscribe(bob, path + "b", browser, auth);
            Rule(bob, 0, 0, 0, 0, TimeSpan.FromDays(1).Ticks - 1);
            Guid newest = Guid.NewGuid();
            Notify(alice, Guid.NewGuid(), "First", DateTime.UtcNow);
            Notify(bob, Guid.NewGuid(), "Held back", DateTime.UtcNow);
            Notify(alice, newest, "Second", new DateTime(2026, 3, 5, 10, 0, 0));

            var cmd = new CmdWebPush();
            var mcsp = new Mcsp();
            using (var conn = new SqlConnection(Mcsp.ConnString))
            {
                conn.Open();
                Field(cmd, "_appServerPublicKey", mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPublicKey"));
                Field(cmd, "_appServerPrivateKey", mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPrivateKey"));
            }
            Invoke(cmd, "ProcessMailNotification", new SqlConnection(Mcsp.ConnString), mcsp);

            for (int i = 0; i < 100 && (int)Sql("SELECT COUNT(*) FROM WpuMailNotifyList WHERE du_id = @id", "@id", alice) > 0; i++)
            {
                Thread.Sleep(200);
            }
            Assert.Equal(0, Sql("SELECT COUNT(*) FROM WpuMailNotifyList WHERE du_id = @id", "@id", alice));
            Assert.Equal("Held back", Sql("SELECT mn_subject FROM WpuMailNotifyList"));
            JObject push = PushService.Received(path).Single();
            Assert.Empty(PushService.Received(path + "b"));
            Assert.Equal(604800, (int)push["ttl"]);
            JObject payload = JObject.Parse(Decrypt(browser, auth, push));
            Assert.Equal("mail", (string)payload["ntype"]);
            Assert.Equal(newest.ToString(), (string)payload["msgid"]);
            Assert.Equal("Second", (string)payload["subject"]);
            Assert.Equal("Bob <bob@example.org>", (string)payload["mailfrom"]);
            Assert.Equal(new DateTime(2026, 3, 5, 10, 0, 0), (DateTime)payload["recvdate"]);
            Assert.Equal(2, (int)payload["mailcount"]);
        }

        [Fact]
        public void TheNotifyRuleAllowsByFlagOrByWeekdayAndWindowInTheUsersTime()
        {
            // The offset puts the user's time at noon, on the weekday of that moment.
            long offset = (TimeSpan.FromHours(12) - DateTime.UtcNow.TimeOfDay).Ticks;
            int today = 1 << (int)DateTime.UtcNow.AddTicks(offset).DayOfWeek;
            long hour = TimeSpan.FromHours(1).Ticks;
            var rules = new Dictionary<Guid, bool>
            {
                { Guid.NewGuid(), true },
                { Rule(User("flag"), 1, offset, 0, 0, 0), true },
                { Rule(User("window"), 0, offset, today, 11 * hour, 13 * hour), true },
                { Rule(User("otherday"), 0, offset, 0x7F & ~today, 11 * hour, 13 * hour), false },
                { Rule(User("later"), 0, offset, 0x7F, 12 * hour + hour / 2, 13 * hour), false },
                { Rule(User("earlier"), 0, offset, 0x7F, 10 * hour, 12 * hour - hour / 2), false },
            };

            DataSet ds;
            using (var conn = new SqlConnection(Mcsp.ConnString))
            {
                ds = new Mcsp().WpuUserNotifyRuleSelect(conn);
            }
            var cmd = new CmdWebPush();
            foreach (var rule in rules)
            {
                Assert.Equal(rule.Value, Invoke(cmd, "MatchNotifyRule", ds, rule.Key));
            }
        }

        [Fact]
        public void RowsGoByTheirIdListAndAfterSevenDays()
        {
            Guid alice = (Guid)Sql("SELECT du_id FROM McDomainUser");
            Notify(alice, Guid.NewGuid(), "1", DateTime.UtcNow.AddDays(-8));
            Notify(alice, Guid.NewGuid(), "2", DateTime.UtcNow.Date.AddDays(-7));
            Notify(alice, Guid.NewGuid(), "3", DateTime.UtcNow);
            Notify(alice, Guid.NewGuid(), "4", DateTime.UtcNow);
            var mcsp = new Mcsp();
            using (var conn = new SqlConnection(Mcsp.ConnString))
            {
                conn.Open();
                mcsp.WpuMailNotifyListDeleteOld(conn);
                Assert.Equal("2,3,4", Subjects());

                mcsp.WpuMailNotifyListDelete(conn, "4, x;2,,1");
                mcsp.WpuMailNotifyListDelete(conn, null);
                Assert.Equal("2,3", Subjects());
            }
        }

        private string Subjects()
        {
            var ds = new Mcsp().WpuMailNotifyListSelect(new SqlConnection(Mcsp.ConnString));
            return string.Join(",", ds.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["mn_subject"]).OrderBy(s => s));
        }

        private object Sql(string sql, params object[] nameValues)
        {
            return SqlServer.Scalar(mail.Database, sql, nameValues);
        }

        private Guid User(string name)
        {
            Guid id = Guid.NewGuid();
            Sql("INSERT INTO McDomainUser (du_id, dm_id, du_userId) SELECT @id, dm_id, @name FROM McDomain", "@id", id, "@name", name);
            return id;
        }

        private Guid Rule(Guid user, int flag, long offset, int weekdays, long begin, long end)
        {
            Sql("INSERT INTO WpuUserNotifyRule VALUES (@id, @flag, @offset, @weekdays, @begin, @end)",
                "@id", user, "@flag", flag, "@offset", offset, "@weekdays", weekdays, "@begin", begin, "@end", end);
            return user;
        }

        private void Notify(Guid user, Guid message, string subject, DateTime received)
        {
            Sql("INSERT INTO WpuMailNotifyList (du_id, mm_id, mn_subject, mn_from, mn_rstime) VALUES (@du, @mm, @subject, 'Bob <bob@example.org>', @time)",
                "@du", user, "@mm", message, "@subject", subject, "@time", received);
        }

        private void Subscribe(Guid user, string path, AsymmetricCipherKeyPair keys, byte[] auth)
        {
            var subscription = new JObject
            {
                ["endpoint"] = "http://127.0.0.1:" + PushService.Port + path,
                ["expirationTime"] = null,
                ["keys"] = new JObject
                {
                    ["p256dh"] = Base64Url(((ECPublicKeyParameters)keys.Public).Q.GetEncoded(false)),
                    ["auth"] = Base64Url(auth),
                },
            };
            Sql("INSERT INTO WpuUserSubscription VALUES (@id, 'https://mail.example.com/', @s, GETUTCDATE())", "@id", user, "@s", subscription.ToString());
        }

        private static void Field(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        private static object Invoke(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static AsymmetricCipherKeyPair BrowserKeys()
        {
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(SecObjectIdentifiers.SecP256r1, new SecureRandom()));
            return generator.GenerateKeyPair();
        }

        /// <summary>What the browser does with an "aesgcm" push: the payload, decrypted with its keys.</summary>
        private static string Decrypt(AsymmetricCipherKeyPair browser, byte[] auth, JObject push)
        {
            Assert.Equal("aesgcm", (string)push["contentEncoding"]);
            byte[] server = Base64Url(Param((string)push["cryptoKey"], "dh"));
            byte[] salt = Base64Url(Param((string)push["encryption"], "salt"));
            var own = (ECPublicKeyParameters)browser.Public;
            var agreement = new ECDHBasicAgreement();
            agreement.Init(browser.Private);
            byte[] shared = BigIntegers.AsUnsignedByteArray(32, agreement.CalculateAgreement(
                new ECPublicKeyParameters(own.Parameters.Curve.DecodePoint(server), own.Parameters)));
            byte[] secret = Hkdf(auth, shared, Encoding.ASCII.GetBytes("Content-Encoding: auth\0"), 32);
            byte[] context = Arrays.ConcatenateAll(Encoding.ASCII.GetBytes("P-256\0"), new byte[] { 0, 65 }, own.Q.GetEncoded(false), new byte[] { 0, 65 }, server);
            byte[] key = Hkdf(salt, secret, Arrays.Concatenate(Encoding.ASCII.GetBytes("Content-Encoding: aesgcm\0"), context), 16);
            byte[] nonce = Hkdf(salt, secret, Arrays.Concatenate(Encoding.ASCII.GetBytes("Content-Encoding: nonce\0"), context), 12);
            var gcm = new GcmBlockCipher(new AesEngine());
            gcm.Init(false, new AeadParameters(new KeyParameter(key), 128, nonce));
            byte[] body = Convert.FromBase64String((string)push["body"]);
            byte[] plain = new byte[gcm.GetOutputSize(body.Length)];
            gcm.DoFinal(plain, gcm.ProcessBytes(body, 0, body.Length, plain, 0));
            int padding = plain[0] << 8 | plain[1];
            return Encoding.UTF8.GetString(plain, 2 + padding, plain.Length - 2 - padding);
        }

        private static byte[] Hkdf(byte[] salt, byte[] ikm, byte[] info, int length)
        {
            var hkdf = new HkdfBytesGenerator(new Sha256Digest());
            hkdf.Init(new HkdfParameters(ikm, salt, info));
            byte[] output = new byte[length];
            hkdf.GenerateBytes(output, 0, length);
            return output;
        }

        private static string Param(string header, string name)
        {
            return header.Split(';').Select(p => p.Trim()).First(p => p.StartsWith(name + "=")).Substring(name.Length + 1);
        }

        private static byte[] Base64Url(string text)
        {
            string s = text.Trim().Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }

    /// <summary>
    /// The push service stand-in (stubs/PushService), started once for the test run on a free port;
    /// it records each push it accepts as one JSON line.
    /// </summary>
    public static class PushService
    {
        public static readonly int Port = SqlServer.FreePort();
        private static readonly string Records;

        static PushService()
        {
            string folder = Path.Combine(Path.GetTempPath(), "admin-tests-push-" + Guid.NewGuid().ToString("N"));
            Records = Path.Combine(folder, "pushes.jsonl");
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string dll = Path.Combine(root, "stubs", "PushService", "bin", "Release", "net10.0", "PushService.dll");
            var info = new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --data \"{2}\"", dll, Port, folder))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            Process server = Process.Start(info);
            string line = server.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("listening"))
            {
                throw new InvalidOperationException("the push service stand-in did not start: " + line);
            }
            EventHandler stop = (s, e) => { try { server.Kill(); } catch (InvalidOperationException) { } };
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;
        }

        public static IEnumerable<JObject> Received(string path)
        {
            return (File.Exists(Records) ? File.ReadAllLines(Records) : new string[0])
                .Select(JObject.Parse).Where(push => (string)push["path"] == path).ToList();
        }
    }
}
