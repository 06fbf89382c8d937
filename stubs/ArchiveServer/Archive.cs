// Part of the archive server stand-in (see Program.cs): the folder of archived .eml files, the
// search over them, message fetches and the access log.
using System.Globalization;
using System.Text;
using System.Xml.Linq;

namespace ArchiveServerStub
{
    public class Archive
    {
        private readonly string _root;
        private readonly string _log;
        private readonly object _logLock = new object();

        public Archive(string root)
        {
            _root = root;
            _log = Path.Combine(root, "access.log");
        }

        /// <summary>Runs one request; null, with the answer in body, or the error code.</summary>
        public string Handle(string[] f, string peer, out byte[] body)
        {
            body = null;
            switch (f[0])
            {
                case "SEARCH": return Search(Guid.Parse(f[1]), f[2], int.Parse(f[3]), f.Skip(4).ToArray(), out body);
                case "GETMSG": return GetMessage(Guid.Parse(f[1]), f[2], Guid.Parse(f[3]), f[4], f[5], f[6], out body);
                case "LOGLIST": body = LogList(int.Parse(f[1]), int.Parse(f[2])); return null;
                case "STAT": body = Stat(); return null;
                default: return "Error";
            }
        }

        private string Mailbox(Guid duId, string mailbox)
        {
            string dir = Path.Combine(_root, duId.ToString(), mailbox);
            return mailbox != "" && Path.GetFileName(mailbox) == mailbox && mailbox != ".." && Directory.Exists(dir) ? dir : null;
        }

        /// <summary>Newest first, up to max. Conditions are triples (field, ge|lt|contain, value),
        /// all to be met, except that fromaddr and fromname conditions are met by either one.</summary>
        private string Search(Guid duId, string mailbox, int max, string[] items, out byte[] body)
        {
            body = null;
            string dir = Mailbox(duId, mailbox);
            if (dir == null) return "msgBoxNotExist";
            var found = new List<Mail>();
            foreach (string file in Directory.GetFiles(dir, "*.eml"))
            {
                var mail = new Mail(file);
                bool ok = true, fromAsked = false, fromMet = false;
                for (int i = 0; i + 2 < items.Length; i += 3)
                {
                    bool met = Meets(mail, items[i], items[i + 1], items[i + 2]);
                    if (items[i] == "fromaddr" || items[i] == "fromname") { fromAsked = true; fromMet |= met; }
                    else ok &= met;
                }
                if (ok && (!fromAsked || fromMet)) found.Add(mail);
            }
            var root = new XElement("messages");
            foreach (Mail m in found.OrderByDescending(m => m.RsTime).Take(max))
            {
                root.Add(new XElement("message",
                    new XElement("msgid", m.Id), new XElement("fromname", m.FromName), new XElement("fromaddr", m.FromAddr),
                    new XElement("sentto", m.SentTo), new XElement("subject", m.Subject), new XElement("rstime", m.RsTime.ToString("s")),
                    new XElement("msgsize", m.Size), new XElement("attachcount", m.Attachments.Count),
                    new XElement("attachments", m.Attachments.Select(a => new XElement("attachment", new XElement("name", a.Key), new XElement("size", a.Value))))));
            }
            body = Encoding.UTF8.GetBytes(root.ToString(SaveOptions.DisableFormatting));
            return null;
        }

        private static bool Meets(Mail mail, string field, string op, string value)
        {
            string have;
            switch (field)
            {
                case "rstime":
                    DateTime t = DateTime.Parse(value, CultureInfo.InvariantCulture);
                    return op == "lt" ? mail.RsTime < t : op == "ge" ? mail.RsTime >= t : false;
                case "attachcount": have = mail.Attachments.Count.ToString(); break;
                case "msgsize": have = mail.Size.ToString(); break;
                case "fromaddr": have = mail.FromAddr; break;
                case "fromname": have = mail.FromName; break;
                case "sentto": have = mail.SentTo; break;
                case "subject": have = mail.Subject; break;
                case "searchtext": have = mail.Text; break;
                default: throw new FormatException("unknown field " + field);
            }
            if (op == "contain") return have.Contains(value, StringComparison.OrdinalIgnoreCase);
            long a = long.Parse(have), b = long.Parse(value);
            return op == "lt" ? a < b : op == "ge" && a >= b;
        }

        private string GetMessage(Guid duId, string mailbox, Guid msgId, string clientIp, string user, string purpose, out byte[] body)
        {
            body = null;
            string dir = Mailbox(duId, mailbox);
            if (dir == null) return "msgBoxNotExist";
            string file = Directory.GetFiles(dir, "*.eml").FirstOrDefault(p => Mail.IdOf(p) == msgId);
            if (file == null) return "Error";
            body = File.ReadAllBytes(file);
            string entry = string.Join("\t", DateTime.UtcNow.ToString("s"), user, clientIp, purpose, duId, msgId).Replace("\n", " ");
            lock (_logLock)
            {
                File.AppendAllText(_log, entry + "\n");
            }
            return null;
        }

        /// <summary>A page of the access log, newest first; sno counts from the first entry.</summary>
        private byte[] LogList(int page, int limit)
        {
            string[] lines;
            lock (_logLock)
            {
                lines = File.Exists(_log) ? File.ReadAllLines(_log) : new string[0];
            }
            var root = new XElement("logs", new XAttribute("total", lines.Length));
            for (int i = lines.Length - 1 - page * limit, n = 0; i >= 0 && n < limit; i--, n++)
            {
                string[] v = lines[i].Split('\t');
                root.Add(new XElement("log", new XElement("sno", i + 1), new XElement("actime", v[0]), new XElement("adminid", v[1]),
                    new XElement("browserip4", v[2]), new XElement("command", v[3]), new XElement("msgownerid", v[4]), new XElement("msgid", v[5])));
            }
            return Encoding.UTF8.GetBytes(root.ToString(SaveOptions.DisableFormatting));
        }

        /// <summary>Version, file size (every file under the folder), available (none: nothing is
        /// preallocated), data size (the archived messages), disk free and disk total.</summary>
        private byte[] Stat()
        {
            var files = new DirectoryInfo(_root).GetFiles("*", SearchOption.AllDirectories);
            long all = files.Sum(f => f.Length);
            long data = files.Where(f => f.Extension == ".eml").Sum(f => f.Length);
            var drive = new DriveInfo(Path.GetFullPath(_root));
            return Encoding.ASCII.GetBytes(string.Join("\t", 0x100, all, 0, data, drive.AvailableFreeSpace, drive.TotalSize));
        }
    }
}
