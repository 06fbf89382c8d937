// A stand-in for the mail archive server (it can't be had here), speaking the protocol of
// ArchiveClient (TABS/AuxLib/ArchiveClient.cs) on 127.0.0.1 over a folder of archived .eml files:
//   {folder}/{user id (du_id GUID)}/{mailbox: inbox or sent}/{message}.eml
// A message's id is its file name when that is a GUID, else a GUID made from the file name.
// Each message fetched is recorded in {folder}/access.log, which the log list pages through.
// Usage: ArchiveServer [--port N] [--data DIR]   (port 19997 and folder ./archive by default)
using System.Net;
using System.Net.Sockets;
using System.Text;
using ArchiveServerStub;

int port = 19997;
string dir = "archive";
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
    else if (args[i] == "--data" && i + 1 < args.Length) dir = args[++i];
    else { Console.Error.WriteLine("usage: ArchiveServer [--port N] [--data DIR]"); return 2; }
}

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
Directory.CreateDirectory(dir);
var archive = new Archive(dir);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}, archive {Path.GetFullPath(dir)}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client, archive));
}

// One request a connection: a line of tab-separated URL-escaped fields; the answer is
// "OK\t{length}\n" and the bytes, or "ERR\t{code}\n".
static async Task Serve(TcpClient client, Archive archive)
{
    using (client)
    {
        try
        {
            var stream = client.GetStream();
            var line = new List<byte>();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0) return;
                line.Add((byte)b);
            }
            string[] f = Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r').Split('\t').Select(Uri.UnescapeDataString).ToArray();
            string ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
            byte[] body = null;
            string error;
            try { error = archive.Handle(f, ip, out body); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException) { error = "Error"; }
            byte[] head = Encoding.ASCII.GetBytes(error == null ? $"OK\t{body.Length}\n" : $"ERR\t{error}\n");
            await stream.WriteAsync(head);
            if (error == null) await stream.WriteAsync(body);
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
    }
}
