using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TABS.MailCarrier.AuxNet
{
    /// <summary>A recipient of a message AuxMailMaker writes.</summary>
    public class AuxRcpt
    {
        public AuxRcpt(string address, string name)
        {
            Address = address ?? "";
            Name = name ?? "";
        }

        public string Address { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>Writes a new single-part text message as an .eml file (RFC 5322 / MIME).</summary>
    public class AuxMailMaker
    {
        public enum BodyFormatType
        {
            Text = 0,
        }

        public enum EncodingType
        {
            Quoted_Printable = 0,
        }

        public List<AuxRcpt> To { get; private set; } = new List<AuxRcpt>();
        public BodyFormatType BodyFormat { get; set; }
        public EncodingType Encoding { get; set; }
        public string FromAddress { get; set; } = "";
        public string FromName { get; set; } = "";
        public string Charset { get; set; } = "utf-8";
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";

        /// <summary>
        /// Writes the message to path and gives its length in bytes. Names and the subject are
        /// encoded words of the charset, the body quoted-printable. False when the file can't be written.
        /// </summary>
        public bool CreateSaveMsg(string path, ref int size)
        {
            Encoding enc = System.Text.Encoding.GetEncoding(Charset);
            var sb = new StringBuilder();
            sb.Append("From: ").Append(Mailbox(FromName, FromAddress, enc)).Append("\r\n");
            var to = new List<string>();
            foreach (AuxRcpt rcpt in To)
            {
                to.Add(Mailbox(rcpt.Name, rcpt.Address, enc));
            }
            sb.Append("To: ").Append(string.Join(", ", to)).Append("\r\n");
            sb.Append("Subject: ").Append(Word(Subject, enc)).Append("\r\n");
            sb.Append("Date: ").Append(DateTime.Now.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.InvariantCulture))
                .Append(DateTime.Now.ToString("zzz", CultureInfo.InvariantCulture).Replace(":", "")).Append("\r\n");
            sb.Append("Message-ID: <").Append(Guid.NewGuid().ToString("N")).Append('@').Append(Domain(FromAddress)).Append(">\r\n");
            sb.Append("MIME-Version: 1.0\r\n");
            sb.Append("Content-Type: text/plain; charset=\"").Append(Charset).Append("\"\r\n");
            sb.Append("Content-Transfer-Encoding: quoted-printable\r\n\r\n");
            sb.Append(QuotedPrintable(enc.GetBytes((Body ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n"))));
            byte[] data = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
            try
            {
                File.WriteAllBytes(path, data);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
            size = data.Length;
            return true;
        }

        private static string Domain(string address)
        {
            int at = (address ?? "").IndexOf('@');
            return at < 0 ? "localhost" : address.Substring(at + 1);
        }

        private static string Mailbox(string name, string address, Encoding enc)
        {
            return string.IsNullOrEmpty(name) ? "<" + address + ">" : Word(name, enc) + " <" + address + ">";
        }

        /// <summary>The text as it is when plain ASCII, else one B-encoded word.</summary>
        private static string Word(string text, Encoding enc)
        {
            text = text ?? "";
            foreach (char c in text)
            {
                if (c > 126 || c < 32)
                {
                    return "=?" + enc.WebName + "?B?" + Convert.ToBase64String(enc.GetBytes(text)) + "?=";
                }
            }
            return text;
        }

        private static string QuotedPrintable(byte[] data)
        {
            var sb = new StringBuilder();
            int lineLength = 0;
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                if (b == '\r' && i + 1 < data.Length && data[i + 1] == '\n')
                {
                    sb.Append("\r\n");
                    lineLength = 0;
                    i++;
                    continue;
                }
                bool lineEnd = i + 1 == data.Length || data[i + 1] == '\r';
                string token = (b >= 33 && b <= 126 && b != '=') || (b == ' ' && !lineEnd) ? ((char)b).ToString() : "=" + b.ToString("X2");
                if (lineLength + token.Length > 75)
                {
                    sb.Append("=\r\n");
                    lineLength = 0;
                }
                sb.Append(token);
                lineLength += token.Length;
            }
            return sb.Append("\r\n").ToString();
        }
    }
}
