// A stand-in for SQL Server used by the suite's programs and tests (SQL Server can't be had here).
// This file answers BACKUP DATABASE name TO DISK = 'path' [WITH ...] by copying the database's
// SQLite file to the path (a consistent copy, through SQLite's backup API). The copy replaces
// what the path held: INIT/NOINIT and DIFFERENTIAL are accepted, and each backup is a whole copy.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStub;

sealed partial class Session
{
    void BackupDatabase(BackupDatabaseStatement b, Ctx c)
    {
        var name = b.DatabaseName.Identifier?.Value ?? Conv.Text(Eval(b.DatabaseName.ValueExpression, c));
        var found = Catalog.Find(name) ?? throw new SqlErr(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        foreach (var d in b.Devices)
        {
            if (d.DeviceType != DeviceType.Disk || d.PhysicalDevice == null)
                throw new SqlErr(3206, "Backup device does not exist. To view existing backup devices, use the sys.backup_devices catalog view.");
            var path = Conv.Text(Eval(d.PhysicalDevice, c));
            // The path is the client's, written with backslashes; this machine's separator is used.
            if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
            try
            {
                File.Delete(path);
                using var src = new SqliteConnection($"Data Source={Catalog.PathOf(found)};Mode=ReadOnly;Pooling=False");
                using var dst = new SqliteConnection($"Data Source={path};Pooling=False");
                src.Open();
                dst.Open();
                src.BackupDatabase(dst);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or SqliteException)
            {
                throw new SqlErr(3201, $"Cannot open backup device '{path}'. Operating system error ({e.Message}).");
            }
        }
    }
}
