using System;
using System.IO;
using System.Net.Sockets;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// Client of the mail archive server (MajServerIP:MajListenPort): one request line a
    /// connection, answered by "OK ..." or "ERR code".
    /// </summary>
    public class ArchiveClient
    {
        public class StatInfo
        {
            public long DBFilesize;
            public long DBDatasize;
        }

        private readonly string _host;
        private readonly int _port;

        public ArchiveClient(string host, int port)
        {
            _host = host;
            _port = port;
        }

        /// <summary>The archive's sizes in bytes ("STAT" → "OK filesize datasize"); false when the server is not reached.</summary>
        public bool GetStat(StatInfo stat)
        {
            string[] reply = Request("STAT");
            if (reply == null || reply.Length < 3)
            {
                return false;
            }
            stat.DBFilesize = long.Parse(reply[1]);
            stat.DBDatasize = long.Parse(reply[2]);
            return true;
        }

        private string[] Request(string line)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.SendTimeout = client.ReceiveTimeout = 5000;
                    client.Connect(_host, _port);
                    NetworkStream stream = client.GetStream();
                    StreamWriter writer = new StreamWriter(stream) { NewLine = "\r\n" };
                    writer.WriteLine(line);
                    writer.Flush();
                    string answer = new StreamReader(stream).ReadLine();
                    return answer != null && answer.StartsWith("OK") ? answer.Split(' ') : null;
                }
            }
            catch (Exception e) when (e is SocketException || e is IOException)
            {
                return null;
            }
        }
    }
}
