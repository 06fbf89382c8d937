// A stand-in for SQL Server used by the suite's programs and tests (SQL Server can't be had here).
// It speaks TDS 7.4 on 127.0.0.1 and keeps each database in a SQLite file.
// Usage: SqlServer [--port N] [--data DIR] [--instance NAME]   (port 1433 and folder ./data by default)
// With --instance it also answers the SQL Server Browser's lookup (UDP 1434) for that instance
// name, so a client given "(local)\NAME" finds this port.
// With --exec DATABASE "SQL" it runs that batch on the data folder, prints the results and exits.
using System.Net;
using System.Net.Sockets;
using SqlServerStub;

int port = 1433;
string dir = "data";
string instance = null, execDb = null, execSql = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
    else if (args[i] == "--data" && i + 1 < args.Length) dir = args[++i];
    else if (args[i] == "--instance" && i + 1 < args.Length) instance = args[++i];
    else if (args[i] == "--exec" && i + 2 < args.Length) { execDb = args[++i]; execSql = args[++i]; }
    else { Console.Error.WriteLine("usage: SqlServer [--port N] [--data DIR] [--instance NAME] [--exec DATABASE SQL]"); return 2; }
}

SQLitePCL.Batteries_V2.Init();
System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
Catalog.Init(dir);
if (execDb != null)
{
    TdsBuf.Print = Console.Out;
    return new Session(null, 1).Execute(execDb, execSql) ? 0 : 1;
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
port = ((IPEndPoint)listener.LocalEndpoint).Port;
if (instance != null)
{
    // Bound here, so that a port 1434 held by another server stops the start instead of going unseen.
    var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
    _ = Task.Run(() => Browser(udp, instance, port));
}
Console.WriteLine($"listening on 127.0.0.1:{port}");
int spid = 50;
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    client.NoDelay = true;
    var session = new Session(client, Interlocked.Increment(ref spid));
    _ = Task.Run(session.Run);
}

// Answers CLNT_UCAST_INST (0x04, the instance name) and CLNT_UCAST_EX (0x03) with SVR_RESP.
static async Task Browser(UdpClient udp, string instance, int port)
{
    var text = System.Text.Encoding.ASCII.GetBytes(
        $"ServerName;{Dns.GetHostName()};InstanceName;{instance};IsClustered;No;Version;15.0.2000.5;tcp;{port};;");
    var reply = new byte[3 + text.Length];
    reply[0] = 0x05;
    BitConverter.GetBytes((ushort)text.Length).CopyTo(reply, 1);
    text.CopyTo(reply, 3);
    while (true)
    {
        var r = await udp.ReceiveAsync();
        string asked = r.Buffer.Length > 1 ? System.Text.Encoding.ASCII.GetString(r.Buffer, 1, r.Buffer.Length - 1).TrimEnd('\0') : "";
        if (r.Buffer.Length > 0 && (r.Buffer[0] == 0x03 || (r.Buffer[0] == 0x04 && asked.Equals(instance, StringComparison.OrdinalIgnoreCase))))
            await udp.SendAsync(reply, reply.Length, r.RemoteEndPoint);
    }
}
