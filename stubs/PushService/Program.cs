// A stand-in for the browsers' web push services (the endpoints a push subscription names), which
// can't be had here. It accepts pushes on 127.0.0.1 as a push service does (RFC 8030 with VAPID,
// RFC 8292), checks the sender's signed token, and records each push as one JSON line in
// <data>/pushes.jsonl. The payload stays encrypted: only the subscriber can read it.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PushServiceStub;

static class Program
{
    static readonly object Gate = new();
    static string records;
    static int count;

    static int Main(string[] args)
    {
        int port = 0;
        string data = "pushes";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = args[i + 1];
        }
        Directory.CreateDirectory(data);
        records = Path.Combine(Path.GetFullPath(data), "pushes.jsonl");

        if (port == 0)
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"listening on http://127.0.0.1:{port}/ recording into {records}");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Task.Run(() => Answer(context));
        }
    }

    static void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        try
        {
            string error = Check(request, out string subject);
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            if (error == null && body.Length > 4096) error = "413 payload too large";
            if (error != null)
            {
                Console.WriteLine($"refused {request.HttpMethod} {request.Url.AbsolutePath}: {error}");
                response.StatusCode = int.Parse(error.Substring(0, 3));
                Write(response, error);
                return;
            }

            int id;
            lock (Gate)
            {
                id = ++count;
                File.AppendAllText(records, JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    ["id"] = id,
                    ["time"] = DateTime.UtcNow.ToString("o"),
                    ["path"] = request.Url.AbsolutePath,
                    ["ttl"] = int.Parse(request.Headers["TTL"]),
                    ["subject"] = subject,
                    ["contentEncoding"] = request.Headers["Content-Encoding"],
                    ["encryption"] = request.Headers["Encryption"],
                    ["cryptoKey"] = request.Headers["Crypto-Key"],
                    ["body"] = Convert.ToBase64String(body),
                }) + "\n");
            }
            Console.WriteLine($"push {id} to {request.Url.AbsolutePath}: {body.Length} bytes, TTL {request.Headers["TTL"]}, from {subject}");
            response.StatusCode = 201;
            response.Headers["Location"] = $"/message/{id}";
            Write(response, "");
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
            response.Abort();
        }
    }

    /// <summary>Null when the push is acceptable, else "status reason".</summary>
    static string Check(HttpListenerRequest request, out string subject)
    {
        subject = null;
        if (request.HttpMethod != "POST") return "405 only POST delivers a push";
        if (!int.TryParse(request.Headers["TTL"], out int ttl) || ttl < 0) return "400 TTL header missing";
        if (request.ContentLength64 > 0 && request.Headers["Content-Encoding"] is not ("aesgcm" or "aes128gcm"))
            return "415 payload must be aesgcm or aes128gcm encrypted";

        // VAPID: "WebPush <jwt>" with the key in Crypto-Key p256ecdsa=, or "vapid t=<jwt>, k=<key>".
        string authorization = request.Headers["Authorization"] ?? "";
        string token = null, key = null;
        if (authorization.StartsWith("WebPush ", StringComparison.OrdinalIgnoreCase))
        {
            token = authorization.Substring(8).Trim();
            key = Param(request.Headers["Crypto-Key"], "p256ecdsa");
        }
        else if (authorization.StartsWith("vapid ", StringComparison.OrdinalIgnoreCase))
        {
            token = Param(authorization.Substring(6).Replace(',', ';'), "t");
            key = Param(authorization.Substring(6).Replace(',', ';'), "k");
        }
        if (token == null || key == null) return "401 VAPID authorization missing";

        string[] parts = token.Split('.');
        byte[] point = Base64Url(key);
        if (parts.Length != 3 || point.Length != 65 || point[0] != 4) return "401 malformed VAPID token";
        using (var ecdsa = ECDsa.Create(new ECParameters
        {
            Curve = ECCurve.NamedCurves.nistP256,
            Q = new ECPoint { X = point[1..33], Y = point[33..] },
        }))
        {
            byte[] signed = Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]);
            if (!ecdsa.VerifyData(signed, Base64Url(parts[2]), HashAlgorithmName.SHA256)) return "403 VAPID signature does not match the key";
        }
        using JsonDocument claims = JsonDocument.Parse(Base64Url(parts[1]));
        JsonElement root = claims.RootElement;
        string audience = root.TryGetProperty("aud", out JsonElement aud) ? aud.GetString() : "";
        if (!Uri.TryCreate(audience, UriKind.Absolute, out Uri audUri) || audUri.Host != request.Url.Host || audUri.Scheme != request.Url.Scheme)
            return "403 VAPID audience is not this push service";
        if (!root.TryGetProperty("exp", out JsonElement exp) || DateTimeOffset.FromUnixTimeSeconds(exp.GetInt64()) < DateTimeOffset.UtcNow)
            return "403 VAPID token expired";
        subject = root.TryGetProperty("sub", out JsonElement sub) ? sub.GetString() : "";
        return null;
    }

    static string Param(string header, string name)
    {
        foreach (string part in (header ?? "").Split(';'))
        {
            string[] pair = part.Trim().Split('=', 2);
            if (pair.Length == 2 && pair[0].Trim() == name) return pair[1].Trim();
        }
        return null;
    }

    static byte[] Base64Url(string text)
    {
        string s = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
    }

    static void Write(HttpListenerResponse response, string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes);
        response.Close();
    }
}
