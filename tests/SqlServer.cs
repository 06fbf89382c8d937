using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>
    /// The stand-in SQL Server (stubs/SqlServer), started once for the test run on a free port
    /// with an empty data folder.
    /// </summary>
    public static class SqlServer
    {
        public static readonly int Port;
        public static readonly string DataFolder;

        static SqlServer()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "admin-tests-sql-" + Guid.NewGuid().ToString("N"));
            Port = Launch(DataFolder, null);
        }

        /// <summary>
        /// Starts a stand-in on a free port over the data folder (made if missing), stopped when the
        /// test run ends; with an instance name it also answers the SQL Server Browser (UDP 1434).
        /// </summary>
        public static int Launch(string dataFolder, string instance)
        {
            int port = FreePort();
            Directory.CreateDirectory(dataFolder);
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string dll = Path.Combine(root, "stubs", "SqlServer", "bin", "Release", "net10.0", "SqlServer.dll");
            var info = new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --data \"{2}\"{3}", dll, port, dataFolder,
                instance == null ? "" : " --instance " + instance))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            Process server = Process.Start(info);
            string line = server.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("listening"))
            {
                throw new InvalidOperationException("the SQL Server stand-in did not start: " + line);
            }
            EventHandler stop = (s, e) => { try { server.Kill(); } catch (InvalidOperationException) { } };
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;
            return port;
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Makes sure the server runs (it starts on first use).</summary>
        public static void Start()
        {
        }

        public static string Server
        {
            get { return "127.0.0.1," + Port; }
        }

        public static string ConnString(string database)
        {
            return ConnString(Port, database);
        }

        public static string ConnString(int port, string database)
        {
            return string.Format("Data Source=127.0.0.1,{0};Initial Catalog={1};User ID=sa;Password=pw;ConnectRetryCount=0", port, database);
        }

        /// <summary>A new database with the tables and procedures of the Initializer's scripts.</summary>
        public static string NewDatabase(string prefix)
        {
            string db = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
            Scalar("master", "CREATE DATABASE [" + db + "]");
            foreach (string script in new[] { "Schema.sql", "Sp.sql" })
            {
                string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", script));
                foreach (string batch in text.Split(new[] { "\nGO" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (batch.Trim() != "")
                    {
                        Scalar(db, batch);
                    }
                }
            }
            return db;
        }

        /// <summary>Runs one parameterised statement; returns the first column of the first row.</summary>
        public static object Scalar(string database, string sql, params object[] nameValues)
        {
            return Scalar(Port, database, sql, nameValues);
        }

        public static object Scalar(int port, string database, string sql, params object[] nameValues)
        {
            using (var conn = new SqlConnection(ConnString(port, database)))
            {
                conn.Open();
                var cmd = new SqlCommand(sql, conn);
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                }
                return cmd.ExecuteScalar();
            }
        }
    }
}
