using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// Client of the archive server (McGlobalConfig MajServerIP/MajListenPort): searches one user's
    /// archived mailbox, fetches an archived message (the server logs each such access), pages
    /// through that access log and reads the server's storage figures. Each call is one request
    /// on its own connection: a line of tab-separated fields, each URL-escaped; the answer is a
    /// line "OK\t{length}" followed by that many bytes, or "ERR\t{ReturnCode name}".
    /// </summary>
    public class ArchiveClient
    {
        public enum ReturnCode
        {
            Success = 0,
            Error,
            ErrorNetwork,
            ErrorLicense,
            msgBoxNotExist,
        }

        public class StatInfo
        {
            public int DBVersion;
            public long DBFilesize;
            public long DBAvailable;
            public long DBDatasize;
            public long DBDiskfree;
            public long DBDisktotal;
        }

        /// <summary>One condition on a field of the archived messages (rstime, fromaddr, fromname,
        /// sentto, subject, searchtext, attachcount).</summary>
        public class SearchItem
        {
            /// <summary>Greater is "equal or greater", Less is "below".</summary>
            public enum Compare
            {
                Greater,
                Less,
                Contain,
            }

            internal readonly string Field;
            internal readonly string Value;
            internal readonly Compare Op;

            public SearchItem(string field, string value, Compare op)
            {
                Field = field;
                Value = value;
                Op = op;
            }
        }

        public class SearchQuery
        {
            internal readonly List<SearchItem> Items = new List<SearchItem>();

            public void Add(SearchItem item)
            {
                Items.Add(item);
            }
        }

        private readonly string _host;
        private readonly int _port;

        public ArchiveClient(string host, int port)
        {
            _host = host;
            _port = port;
        }

        /// <summary>Why the last call failed (Success after a call that succeeded).</summary>
        public ReturnCode LastErrorCode { get; private set; }

        /// <summary>Up to maxResults messages of the user's mailbox ("inbox" or "sent") that meet
        /// every condition, as XML: messages/message with msgid, fromname, fromaddr, sentto,
        /// subject, rstime (UTC), msgsize, attachcount, attachments/attachment(name, size).</summary>
        public bool Search(Guid duId, string mailbox, int maxResults, SearchQuery query, out string xml)
        {
            List<string> fields = new List<string> { "SEARCH", duId.ToString(), mailbox, maxResults.ToString() };
            foreach (SearchItem item in query.Items)
            {
                fields.Add(item.Field);
                fields.Add(item.Op == SearchItem.Compare.Greater ? "ge" : item.Op == SearchItem.Compare.Less ? "lt" : "contain");
                fields.Add(item.Value);
            }
            byte[] answer = Request(fields.ToArray());
            xml = answer == null ? null : Encoding.UTF8.GetString(answer);
            return answer != null;
        }

        /// <summary>The archived message as it was received (.eml bytes). The server logs the
        /// access with the client's address, the user name and the purpose.</summary>
        public bool GetMessage(Guid duId, string mailbox, Guid msgId, string clientIp, string userName, string purpose, out byte[] message)
        {
            message = Request("GETMSG", duId.ToString(), mailbox, msgId.ToString(), clientIp, userName, purpose);
            return message != null;
        }

        /// <summary>One page (zero-based) of the access log, newest first, as XML: logs with the
        /// attribute total, log items sno, actime (UTC), adminid, browserip4, command, msgownerid,
        /// msgid.</summary>
        public bool GetLogList(int pageIndex, int pageSize, out string xml)
        {
            byte[] answer = Request("LOGLIST", pageIndex.ToString(), pageSize.ToString());
            xml = answer == null ? null : Encoding.UTF8.GetString(answer);
            return answer != null;
        }

        public bool GetStat(StatInfo info)
        {
            byte[] answer = Request("STAT");
            if (answer == null)
            {
                return false;
            }
            string[] values = Encoding.ASCII.GetString(answer).Split('\t');
            info.DBVersion = int.Parse(values[0]);
            info.DBFilesize = long.Parse(values[1]);
            info.DBAvailable = long.Parse(values[2]);
            info.DBDatasize = long.Parse(values[3]);
            info.DBDiskfree = long.Parse(values[4]);
            info.DBDisktotal = long.Parse(values[5]);
            return true;
        }

        private byte[] Request(params string[] fields)
        {
            LastErrorCode = ReturnCode.Success;
            try
            {
                using (TcpClient tcp = new TcpClient())
                {
                    tcp.Connect(_host, _port);
                    NetworkStream stream = tcp.GetStream();
                    byte[] line = Encoding.UTF8.GetBytes(string.Join("\t", Array.ConvertAll(fields, f => Uri.EscapeDataString(f ?? ""))) + "\n");
                    stream.Write(line, 0, line.Length);

                    string[] head = ReadLine(stream).Split('\t');
                    if (head[0] != "OK")
                    {
                        ReturnCode code;
                        LastErrorCode = head.Length > 1 && Enum.TryParse(head[1], out code) ? code : ReturnCode.Error;
                        return null;
                    }
                    byte[] body = new byte[int.Parse(head[1])];
                    for (int read = 0, n; read < body.Length; read += n)
                    {
                        n = stream.Read(body, read, body.Length - read);
                        if (n == 0)
                        {
                            throw new IOException("the archive server closed the connection");
                        }
                    }
                    return body;
                }
            }
            catch (SocketException)
            {
            }
            catch (IOException)
            {
            }
            LastErrorCode = ReturnCode.ErrorNetwork;
            return null;
        }

        private static string ReadLine(Stream stream)
        {
            MemoryStream line = new MemoryStream();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                {
                    throw new IOException("the archive server closed the connection");
                }
                line.WriteByte((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }
    }
}
