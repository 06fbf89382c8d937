// Part of the archive server stand-in (see Program.cs): what the search reads from an archived
// .eml file (sender, recipients, subject, date, text, attachments).
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace ArchiveServerStub
{
    public class Mail
    {
        private static readonly Encoding Latin1 = Encoding.Latin1;

        public Guid Id;
        public string FromName = "", FromAddr = "", SentTo = "", Subject = "";
        /// <summary>Received time in UTC: the Date header, else the file's time.</summary>
        public DateTime RsTime;
        public long Size;
        public string Text = "";
        public List<KeyValuePair<string, long>> Attachments = new List<KeyValuePair<string, long>>();
        private readonly StringBuilder _text = new StringBuilder();

        public Mail(string path)
        {
            Id = IdOf(path);
            byte[] raw = File.ReadAllBytes(path);
            Size = raw.Length;
            var head = Part(Latin1.GetString(raw), out string body);
            string from = Header(head, "from");
            var m = Regex.Match(from, @"^\s*(.*?)\s*<([^>]*)>");
            if (m.Success) { FromName = m.Groups[1].Value.Trim('"', ' '); FromAddr = m.Groups[2].Value; }
            else FromAddr = from.Trim();
            SentTo = Header(head, "to");
            Subject = Header(head, "subject");
            RsTime = ParseDate(Header(head, "date")) ?? File.GetLastWriteTimeUtc(path);
            Walk(head, body);
            Text = _text.ToString();
        }

        /// <summary>The file name when it is a GUID, else a GUID made from the file name.</summary>
        public static Guid IdOf(string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            return Guid.TryParse(name, out Guid id) ? id : new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name)));
        }

        // Headers (unfolded, names in lower case) and the body of a message or MIME part.
        private static Dictionary<string, string> Part(string text, out string body)
        {
            int cut = text.IndexOf("\r\n\r\n"), cut2 = text.IndexOf("\n\n");
            int end = cut >= 0 && (cut2 < 0 || cut < cut2) ? cut : cut2;
            string head = end < 0 ? text : text.Substring(0, end);
            body = end < 0 ? "" : text.Substring(end + (end == cut ? 4 : 2));
            var headers = new Dictionary<string, string>();
            foreach (string line in Regex.Replace(head, @"\r?\n[ \t]+", " ").Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) headers.TryAdd(line.Substring(0, colon).Trim().ToLowerInvariant(), line.Substring(colon + 1).Trim());
            }
            return headers;
        }

        // A header's text: raw 8-bit bytes read as UTF-8, encoded words (RFC 2047) decoded.
        private static string Header(Dictionary<string, string> head, string name)
        {
            if (!head.TryGetValue(name, out string v)) return "";
            v = Encoding.UTF8.GetString(Latin1.GetBytes(v));
            v = Regex.Replace(v, @"(\?=)\s+(=\?)", "$1$2");
            return Regex.Replace(v, @"=\?([^?]+)\?([bBqQ])\?([^?]*)\?=", w =>
            {
                byte[] bytes = w.Groups[2].Value.ToUpperInvariant() == "B"
                    ? Convert.FromBase64String(w.Groups[3].Value)
                    : Latin1.GetBytes(QuotedPrintable(w.Groups[3].Value.Replace('_', ' ')));
                return Charset(w.Groups[1].Value).GetString(bytes);
            });
        }

        private static string Param(string header, string name)
        {
            var m = Regex.Match(header, name + @"\*?=\s*""?([^"";]*)""?", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value.Trim() : null;
        }

        // Text parts add to the searchable text; parts with a file name are attachments.
        private void Walk(Dictionary<string, string> head, string body)
        {
            head.TryGetValue("content-type", out string type);
            type ??= "text/plain";
            head.TryGetValue("content-disposition", out string disp);
            string boundary = Param(type, "boundary");
            if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && boundary != null)
            {
                string[] parts = body.Split("--" + boundary);
                for (int i = 1; i < parts.Length; i++)
                {
                    if (parts[i].StartsWith("--")) break;
                    int nl = parts[i].IndexOf('\n');
                    var ph = Part(nl < 0 ? "" : parts[i].Substring(nl + 1), out string pb);
                    Walk(ph, pb);
                }
                return;
            }
            head.TryGetValue("content-transfer-encoding", out string cte);
            cte = (cte ?? "").Trim().ToLowerInvariant();
            string data = cte == "base64" ? Latin1.GetString(Convert.FromBase64String(Regex.Replace(body, @"\s", "")))
                : cte == "quoted-printable" ? QuotedPrintable(Regex.Replace(body, @"=\r?\n", "")) : body;
            string file = Param(disp ?? "", "filename") ?? Param(type, "name");
            if (file != null)
            {
                Attachments.Add(new KeyValuePair<string, long>(Header(new Dictionary<string, string> { ["n"] = file }, "n"), data.Length));
            }
            else if (type.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
            {
                string text = Charset(Param(type, "charset") ?? "us-ascii").GetString(Latin1.GetBytes(data));
                _text.Append(type.StartsWith("text/html", StringComparison.OrdinalIgnoreCase) ? Regex.Replace(text, "<[^>]*>", " ") : text).Append('\n');
            }
        }

        private static string QuotedPrintable(string s)
        {
            return Regex.Replace(s, "=([0-9A-Fa-f]{2})", h => ((char)Convert.ToByte(h.Groups[1].Value, 16)).ToString());
        }

        private static Encoding Charset(string name)
        {
            try { return Encoding.GetEncoding(name.Trim()); }
            catch (ArgumentException) { return Encoding.UTF8; }
        }

        // RFC 5322 date ("Mon, 14 Dec 2026 10:00:00 +0900"), in UTC.
        private static DateTime? ParseDate(string s)
        {
            s = Regex.Replace(s, @"\(.*?\)|^\s*\w+,", "").Trim();
            s = Regex.Replace(s, @"\s(GMT|UTC?)$", " +0000");
            s = Regex.Replace(s, @"([+-]\d\d)(\d\d)$", "$1:$2");
            string[] formats = { "d MMM yyyy H:mm:ss zzz", "d MMM yyyy H:mm zzz" };
            return DateTimeOffset.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTimeOffset d)
                ? d.UtcDateTime : (DateTime?)null;
        }
    }
}
