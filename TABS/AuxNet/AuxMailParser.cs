using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TABS.MailCarrier.AuxNet
{
    /// <summary>One mailbox of an address list: the decoded display name ("" when none) and the address.</summary>
    public class AuxRecipient
    {
        public AuxRecipient(string name, string address)
        {
            Name = name ?? "";
            Address = address ?? "";
        }

        public string Name { get; private set; }
        public string Address { get; private set; }

        public override string ToString()
        {
            return Name != "" ? "\"" + Name + "\" <" + Address + ">" : Address;
        }
    }

    /// <summary>
    /// Reads an RFC 5322 / MIME message (.eml file): the header fields, the text and HTML bodies
    /// and the attachments, which ParseAll can write into a folder.
    /// </summary>
    public class AuxMailParser
    {
        [Flags]
        public enum AttachFlag
        {
            /// <summary>Read the attachments' names and sizes only.</summary>
            Normal = 0,
            /// <summary>Also write each attachment's decoded bytes into the save folder.</summary>
            ATTACH_SAVE = 1
        }

        private static readonly Regex EncodedWord = new Regex(@"=\?([^?\s]+)\?([BbQq])\?([^?]*)\?=");
        private static readonly string[] Months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };

        private List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private string _saveFolder;
        private string _attachPrefix;
        private AttachFlag _flag;
        private bool _hasText;
        private bool _hasHtml;

        /// <summary>Charsets for undeclared 8-bit text in the header, text/plain and text/html parts; "" for the system default.</summary>
        public string HeaderCharset { get; set; } = "";
        public string TextCharset { get; set; } = "";
        public string HtmlCharset { get; set; } = "";

        public string Subject { get; private set; } = "";
        public string FromName { get; private set; } = "";
        public string FromAddress { get; private set; } = "";
        public List<AuxRecipient> To { get; private set; } = new List<AuxRecipient>();
        public List<AuxRecipient> Cc { get; private set; } = new List<AuxRecipient>();
        /// <summary>The Date field in local time; DateTime.MinValue when missing or not parsable.</summary>
        public DateTime SentTime { get; private set; } = DateTime.MinValue;
        /// <summary>The file's length in bytes.</summary>
        public long Size { get; private set; }
        public string Text { get; private set; } = "";
        public string HtmlText { get; private set; } = "";
        public List<AuxAttachContent> Attachments { get; private set; } = new List<AuxAttachContent>();

        /// <summary>Reads the header only. False when the file can't be read or has no header.</summary>
        public bool ParseHeader(string emlPath)
        {
            Reset();
            byte[] data;
            try
            {
                data = ReadHeaderBytes(emlPath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
            int bodyStart;
            return ReadTopHeader(data, out bodyStart);
        }

        /// <summary>
        /// Reads the whole message. With ATTACH_SAVE each attachment is written to
        /// Path.Combine(saveFolder, attachment.SaveFileName), the name starting with attachPrefix.
        /// False when the file can't be read or has no header.
        /// </summary>
        public bool ParseAll(string emlPath, string saveFolder, string attachPrefix, AttachFlag flag)
        {
            Reset();
            if ((flag & AttachFlag.ATTACH_SAVE) != 0 && saveFolder == null)
            {
                throw new ArgumentNullException("saveFolder");
            }
            byte[] data;
            try
            {
                data = File.ReadAllBytes(emlPath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
            Size = data.Length;
            int bodyStart;
            if (!ReadTopHeader(data, out bodyStart))
            {
                return false;
            }
            _saveFolder = saveFolder;
            _attachPrefix = attachPrefix ?? "";
            _flag = flag;
            ParseBody(_fields, data, bodyStart, data.Length, "");
            return true;
        }

        /// <summary>The raw (unfolded, undecoded) value of the first field of that name, e.g. "Date:"; "" when none.</summary>
        public string FindFieldValue(string fieldName)
        {
            return FieldValue(_fields, (fieldName ?? "").Trim().TrimEnd(':'));
        }

        private void Reset()
        {
            _fields = new List<KeyValuePair<string, string>>();
            Subject = FromName = FromAddress = Text = HtmlText = "";
            To = new List<AuxRecipient>();
            Cc = new List<AuxRecipient>();
            Attachments = new List<AuxAttachContent>();
            SentTime = DateTime.MinValue;
            Size = 0;
            _hasText = _hasHtml = false;
        }

        private byte[] ReadHeaderBytes(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Size = fs.Length;
                MemoryStream ms = new MemoryStream();
                byte[] buf = new byte[8192];
                int n;
                while ((n = fs.Read(buf, 0, buf.Length)) > 0)
                {
                    int from = Math.Max(0, (int)ms.Length - 2);
                    ms.Write(buf, 0, n);
                    byte[] all = ms.GetBuffer();
                    for (int i = from; i < ms.Length - 1; i++)
                    {
                        if (all[i] == '\n' && (all[i + 1] == '\n' || (all[i + 1] == '\r' && i + 2 < ms.Length && all[i + 2] == '\n')))
                        {
                            return ms.ToArray();
                        }
                    }
                }
                return ms.ToArray();
            }
        }

        private bool ReadTopHeader(byte[] data, out int bodyStart)
        {
            _fields = ReadFields(data, 0, data.Length, out bodyStart);
            if (_fields.Count == 0)
            {
                return false;
            }
            Subject = DecodeWords(FindFieldValue("Subject"));
            List<AuxRecipient> from = ParseAddressList(FindFieldValue("From"));
            if (from.Count > 0)
            {
                FromName = from[0].Name;
                FromAddress = from[0].Address;
            }
            To = ParseAddressList(FindFieldValue("To"));
            Cc = ParseAddressList(FindFieldValue("Cc"));
            SentTime = ParseDate(FindFieldValue("Date"));
            return true;
        }

        // ---- header fields ----

        /// <summary>Reads the header fields from start up to the first empty line; bodyStart is the byte after it.</summary>
        private List<KeyValuePair<string, string>> ReadFields(byte[] data, int start, int end, out int bodyStart)
        {
            int headerEnd = end;
            bodyStart = end;
            for (int pos = start; pos < end; )
            {
                int lineEnd = IndexOfByte(data, (byte)'\n', pos, end);
                int next = lineEnd < end ? lineEnd + 1 : end;
                if (lineEnd == pos || (lineEnd == pos + 1 && data[pos] == '\r'))
                {
                    headerEnd = pos;
                    bodyStart = next;
                    break;
                }
                pos = next;
            }
            byte[] raw = new byte[headerEnd - start];
            Array.Copy(data, start, raw, 0, raw.Length);
            string header = DecodeText(raw, null, HeaderCharset);

            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            foreach (string rawLine in header.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Length == 0)
                {
                    continue;
                }
                if ((line[0] == ' ' || line[0] == '\t') && fields.Count > 0)
                {
                    KeyValuePair<string, string> last = fields[fields.Count - 1];
                    fields[fields.Count - 1] = new KeyValuePair<string, string>(last.Key, last.Value + line);
                    continue;
                }
                int colon = line.IndexOf(':');
                string name = colon > 0 ? line.Substring(0, colon).Trim() : "";
                if (name.Length > 0 && name.IndexOfAny(new[] { ' ', '\t' }) < 0)
                {
                    fields.Add(new KeyValuePair<string, string>(name, line.Substring(colon + 1)));
                }
            }
            return fields;
        }

        private static string FieldValue(List<KeyValuePair<string, string>> fields, string name)
        {
            foreach (KeyValuePair<string, string> field in fields)
            {
                if (string.Equals(field.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return field.Value.Trim();
                }
            }
            return "";
        }

        /// <summary>Decodes RFC 2047 encoded words; adjacent words are joined without the whitespace between them.</summary>
        private string DecodeWords(string text)
        {
            if (text.IndexOf("=?", StringComparison.Ordinal) < 0)
            {
                return text;
            }
            StringBuilder sb = new StringBuilder();
            List<byte> pending = new List<byte>();
            string pendingCharset = null;
            int last = 0;
            foreach (Match m in EncodedWord.Matches(text))
            {
                string between = text.Substring(last, m.Index - last);
                if (pendingCharset == null || between.Trim().Length > 0)
                {
                    FlushWords(sb, pending, ref pendingCharset);
                    sb.Append(between);
                }
                string charset = m.Groups[1].Value;
                int star = charset.IndexOf('*');
                if (star >= 0)
                {
                    charset = charset.Substring(0, star);
                }
                if (!string.Equals(charset, pendingCharset, StringComparison.OrdinalIgnoreCase))
                {
                    FlushWords(sb, pending, ref pendingCharset);
                    pendingCharset = charset;
                }
                string word = m.Groups[3].Value;
                if (char.ToUpperInvariant(m.Groups[2].Value[0]) == 'B')
                {
                    pending.AddRange(DecodeBase64(Encoding.ASCII.GetBytes(word), 0, word.Length));
                }
                else
                {
                    byte[] q = DecodeQuotedPrintable(Encoding.ASCII.GetBytes(word.Replace('_', ' ')), 0, word.Length);
                    pending.AddRange(q);
                }
                last = m.Index + m.Length;
            }
            FlushWords(sb, pending, ref pendingCharset);
            sb.Append(text.Substring(last));
            return sb.ToString();
        }

        private void FlushWords(StringBuilder sb, List<byte> pending, ref string charset)
        {
            if (charset != null)
            {
                sb.Append(DecodeText(pending.ToArray(), charset, HeaderCharset));
            }
            pending.Clear();
            charset = null;
        }

        // ---- addresses ----

        /// <summary>Parses an address list: display names (quoted or encoded), comments, groups, angle brackets and bare addresses.</summary>
        private List<AuxRecipient> ParseAddressList(string value)
        {
            List<AuxRecipient> list = new List<AuxRecipient>();
            StringBuilder phrase = new StringBuilder();
            StringBuilder angle = new StringBuilder();
            StringBuilder comment = new StringBuilder();
            bool inAngle = false, hasAngle = false;
            for (int i = 0; i <= value.Length; i++)
            {
                char c = i < value.Length ? value[i] : ',';
                if (c == '"')
                {
                    StringBuilder target = inAngle ? angle : phrase;
                    if (inAngle) angle.Append('"');
                    for (i++; i < value.Length && value[i] != '"'; i++)
                    {
                        if (value[i] == '\\' && i + 1 < value.Length) i++;
                        target.Append(value[i]);
                    }
                    if (inAngle) angle.Append('"');
                    if (i >= value.Length) i = value.Length - 1;   // unterminated: still end the item
                }
                else if (c == '(')
                {
                    int depth = 1;
                    if (comment.Length > 0) comment.Append(' ');
                    for (i++; i < value.Length && depth > 0; i++)
                    {
                        if (value[i] == '\\' && i + 1 < value.Length) i++;
                        else if (value[i] == '(') depth++;
                        else if (value[i] == ')' && --depth == 0) break;
                        comment.Append(value[i]);
                    }
                    if (i >= value.Length) i = value.Length - 1;
                }
                else if (c == '<' && !inAngle)
                {
                    inAngle = hasAngle = true;
                    angle.Length = 0;
                }
                else if (c == '>' && inAngle)
                {
                    inAngle = false;
                }
                else if (inAngle)
                {
                    if (!char.IsWhiteSpace(c)) angle.Append(c);
                }
                else if (c == ':' && !hasAngle)
                {
                    // group name: the members follow
                    phrase.Length = 0;
                    comment.Length = 0;
                }
                else if (c == ',' || c == ';')
                {
                    AddMailbox(list, phrase.ToString(), hasAngle ? angle.ToString() : null, comment.ToString());
                    phrase.Length = angle.Length = comment.Length = 0;
                    hasAngle = false;
                }
                else if (char.IsWhiteSpace(c))
                {
                    if (phrase.Length > 0 && phrase[phrase.Length - 1] != ' ') phrase.Append(' ');
                }
                else
                {
                    phrase.Append(c);
                }
            }
            return list;
        }

        private void AddMailbox(List<AuxRecipient> list, string phrase, string angle, string comment)
        {
            string address, name;
            if (angle != null)
            {
                int route = angle.LastIndexOf(':');
                address = route >= 0 ? angle.Substring(route + 1) : angle;
                name = phrase.Trim();
            }
            else
            {
                address = phrase.Replace(" ", "");
                name = "";
            }
            if (name == "")
            {
                name = comment.Trim();
            }
            name = DecodeWords(name).Trim();
            if (address != "" || name != "")
            {
                list.Add(new AuxRecipient(name, address));
            }
        }

        // ---- date ----

        /// <summary>
        /// Parses an RFC 5322 date (day name optional, 2- or 4-digit year, named or numeric zone,
        /// obsolete forms tolerated) into local time; DateTime.MinValue when not parsable.
        /// </summary>
        public static DateTime ParseDate(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return DateTime.MinValue;
            }
            string s = Regex.Replace(value, @"\([^()]*\)", " ").Replace(',', ' ');
            int day = -1, month = -1, year = -1, hour = -1, minute = -1, second = 0, zone = 0;
            foreach (string token in s.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string t = token;
                int sign = t.IndexOfAny(new[] { '+', '-' }, 1);
                if (t.IndexOf(':') > 0 && hour < 0 && t[0] != '+' && t[0] != '-')
                {
                    // hh:mm[:ss], perhaps with the zone stuck to it
                    if (sign > 0)
                    {
                        zone = ParseZone(t.Substring(sign));
                        t = t.Substring(0, sign);
                    }
                    string[] parts = t.Split(':');
                    if (parts.Length < 2 || !int.TryParse(parts[0], out hour) || !int.TryParse(parts[1], out minute)
                        || (parts.Length > 2 && !int.TryParse(parts[2].Split('.')[0], out second)))
                    {
                        hour = -1;
                        break;
                    }
                }
                else if (t[0] == '+' || t[0] == '-')
                {
                    zone = ParseZone(t);
                }
                else if (char.IsDigit(t[0]))
                {
                    int n;
                    if (!int.TryParse(t, out n)) continue;
                    if (day < 0 && t.Length <= 2) day = n;
                    else if (year < 0) year = t.Length <= 2 ? (n < 50 ? 2000 + n : 1900 + n) : (t.Length == 3 ? 1900 + n : n);
                }
                else
                {
                    string lower = t.ToLowerInvariant();
                    int m = lower.Length >= 3 ? Array.IndexOf(Months, lower.Substring(0, 3)) : -1;
                    if (m >= 0 && month < 0) month = m + 1;
                    else zone = NamedZone(lower, zone);
                }
            }
            if (day < 1 || month < 1 || year < 1 || hour < 0 || minute < 0)
            {
                DateTime parsed;
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out parsed))
                {
                    return parsed.ToLocalTime();
                }
                return DateTime.MinValue;
            }
            try
            {
                DateTime utc = new DateTime(year, month, day, hour, minute, Math.Min(second, 59), DateTimeKind.Utc).AddMinutes(-zone);
                return utc.ToLocalTime();
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>"+hhmm" / "-hh:mm" in minutes east of UTC.</summary>
        private static int ParseZone(string t)
        {
            string digits = t.Substring(1).Replace(":", "");
            int n;
            if (digits.Length != 4 || !int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out n))
            {
                return 0;
            }
            int minutes = n / 100 * 60 + n % 100;
            return t[0] == '-' ? -minutes : minutes;
        }

        private static int NamedZone(string name, int current)
        {
            switch (name)
            {
                case "ut": case "utc": case "gmt": case "z": return 0;
                case "edt": return -4 * 60;
                case "est": case "cdt": return -5 * 60;
                case "cst": case "mdt": return -6 * 60;
                case "mst": case "pdt": return -7 * 60;
                case "pst": return -8 * 60;
                default: return current;   // day names, military zones and the like
            }
        }

        // ---- MIME ----

        private void ParseBody(List<KeyValuePair<string, string>> fields, byte[] data, int start, int end, string parentSubtype)
        {
            Dictionary<string, string> typeParams = new Dictionary<string, string>();
            string mediaType = ParseParams(FieldValue(fields, "Content-Type"), typeParams);
            string boundary;
            typeParams.TryGetValue("boundary", out boundary);
            boundary = boundary ?? "";
            if (mediaType.IndexOf('/') <= 0 || (mediaType.StartsWith("multipart/", StringComparison.Ordinal) && boundary == ""))
            {
                mediaType = parentSubtype == "digest" ? "message/rfc822" : "text/plain";
            }
            if (mediaType.StartsWith("multipart/", StringComparison.Ordinal))
            {
                string subtype = mediaType.Substring("multipart/".Length);
                foreach (int[] part in SplitMultipart(data, start, end, boundary))
                {
                    int partBody;
                    List<KeyValuePair<string, string>> partFields = ReadFields(data, part[0], part[1], out partBody);
                    ParseBody(partFields, data, partBody, part[1], subtype);
                }
                return;
            }

            byte[] content = DecodeTransfer(data, start, end, FieldValue(fields, "Content-Transfer-Encoding").ToLowerInvariant());
            Dictionary<string, string> dispParams = new Dictionary<string, string>();
            string disposition = ParseParams(FieldValue(fields, "Content-Disposition"), dispParams);
            string fileName = GetParam(dispParams, "filename");
            if (fileName == "")
            {
                fileName = GetParam(typeParams, "name");
            }
            string contentId = FieldValue(fields, "Content-ID").Trim('<', '>', ' ', '\t');
            bool text = mediaType == "text/plain" || mediaType == "text/html";
            bool attach = disposition == "attachment" || fileName != "" || !text || (contentId != "" && parentSubtype == "related");

            if (!attach && mediaType == "text/plain" && !_hasText)
            {
                Text = DecodeText(content, GetParam(typeParams, "charset"), TextCharset);
                _hasText = true;
            }
            else if (!attach && mediaType == "text/html" && !_hasHtml)
            {
                HtmlText = DecodeText(content, GetParam(typeParams, "charset"), HtmlCharset);
                _hasHtml = true;
            }
            else
            {
                if (fileName == "" && mediaType == "message/rfc822")
                {
                    int innerBody;
                    string subject = DecodeWords(FieldValue(ReadFields(content, 0, content.Length, out innerBody), "Subject"));
                    fileName = Regex.Replace(subject, @"[\\/:*?""<>|\x00-\x1f]", "_").Trim() + ".eml";
                }
                AddAttachment(content, mediaType, fileName, contentId, disposition);
            }
        }

        private void AddAttachment(byte[] content, string mediaType, string fileName, string contentId, string disposition)
        {
            fileName = fileName.Substring(Math.Max(fileName.LastIndexOf('/'), fileName.LastIndexOf('\\')) + 1).Trim();
            if (fileName == "" || fileName == ".eml")
            {
                fileName = "noname" + DefaultExtension(mediaType);
            }
            AuxAttachContent ac = new AuxAttachContent();
            ac.Type = contentId != "" && disposition != "attachment" ? AuxAttachContent.AttachType.ATTACH_INLINE : AuxAttachContent.AttachType.ATTACH_NORMAL;
            ac.ContentId = contentId;
            ac.ContentType = mediaType;
            ac.FileName = fileName;
            ac.FileSize = content.LongLength;
            if ((_flag & AttachFlag.ATTACH_SAVE) != 0)
            {
                string ext = Path.GetExtension(fileName);
                if (!Regex.IsMatch(ext, @"^\.[A-Za-z0-9]{1,8}$"))
                {
                    ext = "";
                }
                ac.SaveFileName = _attachPrefix + "_" + Guid.NewGuid().ToString("N") + ext;
                File.WriteAllBytes(Path.Combine(_saveFolder, ac.SaveFileName), content);
            }
            Attachments.Add(ac);
        }

        private static string DefaultExtension(string mediaType)
        {
            switch (mediaType)
            {
                case "message/rfc822": return ".eml";
                case "text/plain": return ".txt";
                case "text/html": return ".html";
                case "text/calendar": return ".ics";
                case "image/jpeg": return ".jpg";
                case "image/png": case "image/gif": case "image/bmp": return "." + mediaType.Substring(6);
                default: return ".dat";
            }
        }

        /// <summary>The [start, end) ranges of the body parts between the boundary delimiter lines.</summary>
        private static List<int[]> SplitMultipart(byte[] data, int start, int end, string boundary)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            List<int[]> parts = new List<int[]>();
            int partStart = -1;
            for (int pos = start; pos < end; )
            {
                int lineEnd = IndexOfByte(data, (byte)'\n', pos, end);
                int next = lineEnd < end ? lineEnd + 1 : end;
                if (lineEnd - pos >= delimiter.Length && StartsWith(data, pos, delimiter))
                {
                    int k = pos + delimiter.Length;
                    bool close = k + 1 < lineEnd && data[k] == '-' && data[k + 1] == '-';
                    if (close) k += 2;
                    while (k < lineEnd && (data[k] == ' ' || data[k] == '\t' || data[k] == '\r')) k++;
                    if (k == lineEnd)
                    {
                        if (partStart >= 0)
                        {
                            // the line break before the delimiter belongs to it
                            int partEnd = pos;
                            if (partEnd > partStart && data[partEnd - 1] == '\n') partEnd--;
                            if (partEnd > partStart && data[partEnd - 1] == '\r') partEnd--;
                            parts.Add(new[] { partStart, partEnd });
                        }
                        if (close) return parts;
                        partStart = next;
                    }
                }
                pos = next;
            }
            if (partStart >= 0 && partStart < end)
            {
                parts.Add(new[] { partStart, end });
            }
            return parts;
        }

        /// <summary>Returns the leading value (lower case, e.g. "text/plain") and fills params with the raw parameters.</summary>
        private static string ParseParams(string value, Dictionary<string, string> prms)
        {
            List<string> pieces = new List<string>();
            bool quoted = false;
            int from = 0;
            for (int i = 0; i <= value.Length; i++)
            {
                if (i == value.Length || (value[i] == ';' && !quoted))
                {
                    pieces.Add(value.Substring(from, i - from));
                    from = i + 1;
                }
                else if (value[i] == '\\' && quoted) i++;
                else if (value[i] == '"') quoted = !quoted;
            }
            for (int i = 1; i < pieces.Count; i++)
            {
                int eq = pieces[i].IndexOf('=');
                if (eq <= 0) continue;
                string name = pieces[i].Substring(0, eq).Trim().ToLowerInvariant();
                string v = pieces[i].Substring(eq + 1).Trim();
                if (v.StartsWith("\""))
                {
                    StringBuilder sb = new StringBuilder();
                    for (int k = 1; k < v.Length && v[k] != '"'; k++)
                    {
                        if (v[k] == '\\' && k + 1 < v.Length) k++;
                        sb.Append(v[k]);
                    }
                    v = sb.ToString();
                }
                if (!prms.ContainsKey(name)) prms[name] = v;
            }
            return Regex.Replace(pieces[0], @"\([^()]*\)|\s", "").ToLowerInvariant();
        }

        /// <summary>A parameter's decoded value: RFC 2231 (name*, name*0*, name*1, ...) or RFC 2047; "" when missing.</summary>
        private string GetParam(Dictionary<string, string> prms, string name)
        {
            List<byte> bytes = new List<byte>();
            string charset = null, v;
            for (int n = 0; ; n++)
            {
                bool extended = true;
                string key = n == 0 && prms.ContainsKey(name + "*") ? name + "*" : name + "*" + n + "*";
                if (!prms.TryGetValue(key, out v))
                {
                    extended = false;
                    if (!prms.TryGetValue(name + "*" + n, out v)) break;
                }
                if (extended && n == 0)
                {
                    int q1 = v.IndexOf('\'');
                    int q2 = q1 >= 0 ? v.IndexOf('\'', q1 + 1) : -1;
                    if (q2 > 0)
                    {
                        charset = v.Substring(0, q1);
                        v = v.Substring(q2 + 1);
                    }
                }
                if (!extended)
                {
                    bytes.AddRange(Encoding.UTF8.GetBytes(v));
                    continue;
                }
                for (int i = 0; i < v.Length; i++)
                {
                    int hex;
                    if (v[i] == '%' && i + 2 < v.Length && int.TryParse(v.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex))
                    {
                        bytes.Add((byte)hex);
                        i += 2;
                    }
                    else bytes.AddRange(Encoding.UTF8.GetBytes(v[i].ToString()));
                }
                if (key == name + "*") break;
            }
            if (bytes.Count > 0)
            {
                return DecodeText(bytes.ToArray(), charset, HeaderCharset);
            }
            return prms.TryGetValue(name, out v) ? DecodeWords(v) : "";
        }

        // ---- bytes and charsets ----

        private static byte[] DecodeTransfer(byte[] data, int start, int end, string encoding)
        {
            if (encoding == "base64") return DecodeBase64(data, start, end);
            if (encoding == "quoted-printable") return DecodeQuotedPrintable(data, start, end);
            byte[] copy = new byte[end - start];
            Array.Copy(data, start, copy, 0, copy.Length);
            return copy;
        }

        /// <summary>Lenient base64: skips characters outside the alphabet; padding ends a group.</summary>
        private static byte[] DecodeBase64(byte[] data, int start, int end)
        {
            MemoryStream ms = new MemoryStream((end - start) * 3 / 4 + 3);
            int acc = 0, bits = 0;
            for (int i = start; i < end; i++)
            {
                int c = data[i], v;
                if (c >= 'A' && c <= 'Z') v = c - 'A';
                else if (c >= 'a' && c <= 'z') v = c - 'a' + 26;
                else if (c >= '0' && c <= '9') v = c - '0' + 52;
                else if (c == '+') v = 62;
                else if (c == '/') v = 63;
                else
                {
                    if (c == '=') acc = bits = 0;
                    continue;
                }
                acc = (acc << 6) | v;
                bits += 6;
                if (bits >= 8)
                {
                    bits -= 8;
                    ms.WriteByte((byte)(acc >> bits));
                    acc &= (1 << bits) - 1;
                }
            }
            return ms.ToArray();
        }

        private static byte[] DecodeQuotedPrintable(byte[] data, int start, int end)
        {
            MemoryStream ms = new MemoryStream(end - start);
            for (int i = start; i < end; i++)
            {
                byte b = data[i];
                if (b == '=')
                {
                    int hi = i + 2 < end ? HexValue(data[i + 1]) : -1;
                    int lo = i + 2 < end ? HexValue(data[i + 2]) : -1;
                    if (hi >= 0 && lo >= 0)
                    {
                        ms.WriteByte((byte)(hi * 16 + lo));
                        i += 2;
                        continue;
                    }
                    // soft line break: "=" then optional whitespace and the line end
                    int k = i + 1;
                    while (k < end && (data[k] == ' ' || data[k] == '\t' || data[k] == '\r')) k++;
                    if (k >= end || data[k] == '\n')
                    {
                        i = k;
                        continue;
                    }
                }
                ms.WriteByte(b);
            }
            return ms.ToArray();
        }

        private static int HexValue(byte c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            return -1;
        }

        /// <summary>
        /// Decodes text in its declared charset; undeclared (or unknown, or us-ascii with 8-bit
        /// bytes) text uses the fallback charset when set, else UTF-8 when valid, else the system default.
        /// </summary>
        private static string DecodeText(byte[] data, string charset, string fallback)
        {
            bool eightBit = false;
            foreach (byte b in data)
            {
                if (b >= 0x80) { eightBit = true; break; }
            }
            Encoding enc = GetEncoding(charset);
            if (enc == null || (eightBit && enc.CodePage == 20127))
            {
                enc = GetEncoding(fallback);
                if (!eightBit)
                {
                    // 7-bit: ASCII, or ISO-2022-JP when it has escape sequences
                    enc = IndexOfByte(data, 0x1b, 0, data.Length) < data.Length ? GetEncoding("iso-2022-jp") ?? Encoding.ASCII : Encoding.ASCII;
                }
                else if (enc == null)
                {
                    try
                    {
                        return new UTF8Encoding(false, true).GetString(data).TrimStart('\uFEFF');
                    }
                    catch (ArgumentException)
                    {
                        enc = Encoding.Default;
                    }
                }
            }
            return enc.GetString(data).TrimStart('\uFEFF');
        }

        private static Encoding GetEncoding(string charset)
        {
            if (string.IsNullOrWhiteSpace(charset))
            {
                return null;
            }
            string name = charset.Trim().Trim('"', '\'').ToLowerInvariant();
            string alias = name;
            switch (name)
            {
                case "utf8": alias = "utf-8"; break;
                case "cp932": case "ms932": case "windows-31j": case "x-sjis": case "sjis": alias = "shift_jis"; break;
                case "ks_c_5601": case "cp949": alias = "ks_c_5601-1987"; break;
                case "latin1": alias = "iso-8859-1"; break;
            }
            foreach (string candidate in new[] { name, alias })
            {
                try
                {
                    return Encoding.GetEncoding(candidate);
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }
            return null;
        }

        private static int IndexOfByte(byte[] data, byte value, int start, int end)
        {
            int i = Array.IndexOf(data, value, start, end - start);
            return i < 0 ? end : i;
        }

        private static bool StartsWith(byte[] data, int pos, byte[] prefix)
        {
            for (int i = 0; i < prefix.Length; i++)
            {
                if (data[pos + i] != prefix[i]) return false;
            }
            return true;
        }
    }
}
