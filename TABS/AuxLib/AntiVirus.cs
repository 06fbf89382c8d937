using System;
using System.IO;
using System.Net.Sockets;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>The virus scanner engine (ClamAV's clamd on this machine, its TCP port 3310).</summary>
    public class AntiVirus
    {
        private TcpClient _client;

        /// <summary>False when the engine does not answer.</summary>
        public bool Open()
        {
            try
            {
                _client = new TcpClient();
                _client.ReceiveTimeout = 5000;
                _client.Connect("127.0.0.1", 3310);
                return true;
            }
            catch (SocketException)
            {
                Close();
                return false;
            }
        }

        /// <summary>The engine's and its patterns' version, e.g. "ClamAV 0.103.8/26800/...".</summary>
        public string GetVersion()
        {
            NetworkStream stream = _client.GetStream();
            byte[] request = System.Text.Encoding.ASCII.GetBytes("nVERSION\n");
            stream.Write(request, 0, request.Length);
            return (new StreamReader(stream).ReadLine() ?? "").Trim();
        }

        public void Close()
        {
            if (_client != null)
            {
                _client.Close();
                _client = null;
            }
        }
    }
}
