using System;
using System.Data.SqlClient;
using TABS.MailCarrier.AuxNet;

namespace TABS.MailCarrier.WebSDK.Mail
{
    /// <summary>A message that can't be read: the file is missing or has no header.</summary>
    public class LoadFailException : Exception
    {
        public LoadFailException(string path) : base("The message cannot be read: " + path)
        {
        }
    }

    public class Recipient
    {
        public Recipient(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
    }

    /// <summary>An attachment of a loaded message, saved into the temporary folder.</summary>
    public class Attachment
    {
        public enum AttachType
        {
            Normal = 0,
            /// <summary>Shown inside the HTML body (a part with a Content-ID).</summary>
            Inline = 1,
        }

        public string ContentID { get; internal set; }
        public string FileName { get; internal set; }
        /// <summary>The saved file's name in GlobalConfig.TempPath.</summary>
        public string FilePath { get; internal set; }
        public long Size { get; internal set; }
        public AttachType Type { get; internal set; }
    }

    /// <summary>A stored message file (.eml) read for display: header fields, bodies and attachments.</summary>
    public class Message
    {
        private readonly string _path;
        private AuxMailParser _parser;

        public Message(string path)
        {
            _path = path;
            Charset = "auto";
        }

        /// <summary>The charset for undeclared 8-bit text; "auto" for the system default.</summary>
        public string Charset { get; set; }

        public string FromName { get { return _parser.FromName; } }
        public string FromAddress { get { return _parser.FromAddress; } }
        public string Subject { get { return _parser.Subject; } }
        public string HtmlBody { get { return _parser.HtmlText; } }
        public string TextBody { get { return _parser.Text; } }
        public Recipient[] To { get; private set; }
        public Recipient[] Cc { get; private set; }
        public Attachment[] Attachments { get; private set; }

        /// <summary>The Date field in local time; throws FormatException when it is missing or not a date.</summary>
        public DateTime SentTime
        {
            get
            {
                if (_parser.SentTime == DateTime.MinValue)
                {
                    throw new FormatException("The message has no valid Date field.");
                }
                return _parser.SentTime;
            }
        }

        /// <summary>Reads the file; the attachments are written into GlobalConfig.TempPath.</summary>
        public void Load()
        {
            AuxMailParser parser = new AuxMailParser();
            string charset = Charset == "auto" ? "" : Charset;
            parser.HeaderCharset = parser.TextCharset = parser.HtmlCharset = charset;
            if (!parser.ParseAll(_path, GlobalConfig.TempPath, Guid.NewGuid().ToString("N"), AuxMailParser.AttachFlag.ATTACH_SAVE))
            {
                throw new LoadFailException(_path);
            }
            _parser = parser;
            To = parser.To.ConvertAll(r => new Recipient(r.Name, r.Address)).ToArray();
            Cc = parser.Cc.ConvertAll(r => new Recipient(r.Name, r.Address)).ToArray();
            Attachments = parser.Attachments.ConvertAll(a => new Attachment
            {
                ContentID = a.ContentId,
                FileName = a.FileName,
                FilePath = a.SaveFileName,
                Size = a.FileSize,
                Type = a.Type == AuxAttachContent.AttachType.ATTACH_INLINE ? Attachment.AttachType.Inline : Attachment.AttachType.Normal,
            }).ToArray();
        }

        /// <summary>The raw value of the first header field of that name; "" when none.</summary>
        public string GetHeader(string name)
        {
            return _parser.FindFieldValue(name);
        }

        /// <summary>
        /// Marks the mailbox message stored in this file (its id is the file's name) read or
        /// unread; a file of no mailbox message changes nothing.
        /// </summary>
        public void SetReadStatus(bool read)
        {
            Guid id;
            if (!Guid.TryParse(System.IO.Path.GetFileNameWithoutExtension(_path.Replace('\\', '/')), out id))
            {
                return;
            }
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("UPDATE McMailboxMsg SET mm_newFlag = @flag WHERE mm_id = @id", conn);
                cmd.Parameters.AddWithValue("@flag", read ? 1 : 0);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
