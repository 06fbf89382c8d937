using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using TABS.MailCarrier.StgBase;

namespace Tests.Web
{
    /// <summary>
    /// The admin site, started once for the test run (Mono compiles each page on its first
    /// request): a copy of Web/ whose MC7DB points at a new database of the SQL Server stand-in,
    /// made with the Initializer's scripts, served by Web/start-site on free ports.
    /// </summary>
    public static class Site
    {
        public static readonly string Database;
        public static readonly string Url;
        /// <summary>The folder the site is served from.</summary>
        public static readonly string Folder;

        static Site()
        {
            Database = SqlServer.NewDatabase("web");
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema");
            foreach (string script in new[] { "Initialize.sql", "McMimeMap.sql" })
            {
                foreach (string batch in File.ReadAllText(Path.Combine(schema, script)).Split(new[] { "\nGO" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (batch.Trim() != "") SqlServer.Scalar(Database, batch);
                }
            }

            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string site = Path.Combine(Path.GetTempPath(), "admin-tests-web-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "Web"), site);
            Folder = site;
            string config = Path.Combine(site, "Web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1,1433;Initial Catalog=MC7", SqlServer.Server + ";Initial Catalog=" + Database));

            int port = SqlServer.FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            var info = new ProcessStartInfo("bash", string.Format("\"{0}\" {1} {2} \"{3}\"", Path.Combine(site, "start-site"), port, SqlServer.FreePort(), site))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // nginx's and Mono's work files go into the copy, which goes when the run ends.
            info.EnvironmentVariables["TMPDIR"] = site;
            Process server = Process.Start(info);
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            EventHandler stop = (s, e) =>
            {
                // TERM lets the script stop nginx and the Mono server it started.
                try { Process.Start("kill", "-TERM " + server.Id).WaitForExit(); server.WaitForExit(10000); } catch (InvalidOperationException) { }
                try { Directory.Delete(site, true); } catch (IOException) { }
            };
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;
            for (int i = 0; ; i++)
            {
                try
                {
                    new Browser().Get("Logon.aspx");
                    break;
                }
                catch (WebException) when (i < 120)
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                if (Path.GetFileName(dir) != "obj") Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        /// <summary>Adds a domain as the Domains page does: with its settings and its administrators' and users' groups.</summary>
        public static Guid AddDomain(string name)
        {
            using (var conn = new SqlConnection(SqlServer.ConnString(Database)))
            {
                conn.Open();
                return Mcsp.McDomainInsert(conn, null, name, "");
            }
        }

        /// <summary>The domain's built-in access group of that type.</summary>
        public static Guid Group(Guid dmId, Mcsp.AccessGroupType type)
        {
            return (Guid)Sql("SELECT ag_id FROM McAccessGroup WHERE dm_id = @dm AND ag_type = @type", "@dm", dmId, "@type", (int)type);
        }

        /// <summary>Runs a parameterised statement on the site's database.</summary>
        public static object Sql(string sql, params object[] nameValues)
        {
            return SqlServer.Scalar(Database, sql, nameValues);
        }
    }

    /// <summary>A browser's part: keeps the cookies, follows redirects and posts the forms back.</summary>
    public class Browser
    {
        private readonly CookieContainer _cookies = new CookieContainer();

        public Browser()
        {
        }

        /// <summary>Another window of the same browser (its cookies, so its session).</summary>
        public Browser(Browser other)
        {
            _cookies = other._cookies;
        }

        /// <summary>Logs on as the logon page's script does: it posts md5(challenge key + password).</summary>
        public Browser LogOn(string user, string password)
        {
            Get("Logon.aspx");
            string key = System.Text.RegularExpressions.Regex.Match(Html, @"md5\('([A-Z]{10})'").Groups[1].Value;
            var sb = new System.Text.StringBuilder();
            foreach (byte b in System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(key + password))) sb.Append(b.ToString("x2"));
            Click("LogonButton", "UserTextbox", user, "PwdTextbox", sb.ToString(), "LangComboBox", "en");
            return this;
        }

        /// <summary>The address and the HTML of the last page.</summary>
        public Uri Address { get; private set; }
        public string Html { get; private set; }

        public string Get(string path)
        {
            return Send(new Uri(new Uri(Site.Url), path), null);
        }

        /// <summary>Clicks a submit button of the last page, with the fields given (name, value, ...).</summary>
        public string Click(string button, params string[] fields)
        {
            var form = Form(fields);
            form[button] = Field(button) ?? "";
            return Send(Address, form);
        }

        /// <summary>Posts the last page back as __doPostBack(target, argument) does.</summary>
        public string PostBack(string target, string argument, params string[] fields)
        {
            var form = Form(fields);
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = argument;
            return Send(Address, form);
        }

        /// <summary>The value attribute of the last page's input of that name.</summary>
        public string Field(string name)
        {
            Match m = Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            Match v = Regex.Match(m.Value, "value=\"([^\"]*)\"");
            return m.Success && v.Success ? HttpUtility.HtmlDecode(v.Groups[1].Value) : null;
        }

        /// <summary>The last page's text, tags left out.</summary>
        public string Text
        {
            get { return PlainText(Html); }
        }

        private static string PlainText(string html)
        {
            return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<script.*?</script>|<style.*?</style>", "", RegexOptions.Singleline), "<[^>]*>", " "));
        }

        /// <summary>The bytes a GET of that path (from the last page) answers: a download.</summary>
        public byte[] Bytes(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(Address, path));
            request.CookieContainer = _cookies;
            using (var response = request.GetResponse())
            using (var data = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(data);
                return data.ToArray();
            }
        }

        private Dictionary<string, string> Form(string[] fields)
        {
            var form = new Dictionary<string, string>();
            foreach (string hidden in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                if (Field(hidden) != null) form[hidden] = Field(hidden);
            }
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            return form;
        }

        private string Send(Uri uri, Dictionary<string, string> form)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.CookieContainer = _cookies;
            request.Timeout = 120000;
            if (form != null)
            {
                var body = new StringBuilder();
                foreach (var pair in form)
                {
                    body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(pair.Key)).Append('=').Append(HttpUtility.UrlEncode(pair.Value));
                }
                byte[] data = Encoding.UTF8.GetBytes(body.ToString());
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = data.Length;
                using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            HttpWebResponse answer;
            try
            {
                answer = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // The server's error page names the exception and where it was thrown.
                string text = Regex.Replace(PlainText(new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8).ReadToEnd()), @"\s+", " ");
                throw new WebException(e.Message + " " + uri.AbsolutePath + ": " + text.Substring(0, Math.Min(text.Length, 2000)), e, e.Status, e.Response);
            }
            using (var response = answer)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                Address = response.ResponseUri;
                Html = reader.ReadToEnd();
            }
            return Html;
        }
    }
}
