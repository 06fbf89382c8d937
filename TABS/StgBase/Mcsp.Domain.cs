using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Domains with their limits, and the administrators' access log.</summary>
    public static partial class Mcsp
    {
        /// <summary>Every domain with its limits and the number of its accounts (du_count).</summary>
        public static DataSet McDomainSelectAll2(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null,
                "SELECT d.dm_id, d.dm_name, ISNULL(d.dm_desc, '') AS dm_desc, d.dm_default, d.dm_maxuser, d.dm_maxmbox, d.dm_maxfbox, d.dm_maxboard, d.dm_maxsenddaily, d.dm_flag, "
                + "(SELECT COUNT(*) FROM McDomainUser u WHERE u.dm_id = d.dm_id) AS du_count FROM McDomain d ORDER BY d.dm_name"));
        }

        public static DataSet McDomainSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT dm_id, dm_name, dm_desc FROM McDomain WHERE dm_id = @id", "@id", id));
        }

        /// <summary>
        /// Adds a domain with no limits (-1); the first domain becomes the default one. A name
        /// already taken fails.
        /// </summary>
        public static Guid McDomainInsert(SqlConnection conn, SqlTransaction tran, string name, string desc)
        {
            if (Convert.ToInt32(NewCommand(conn, tran, "SELECT COUNT(*) FROM McDomain WHERE dm_name = @name", "@name", name).ExecuteScalar()) > 0)
            {
                throw new InvalidOperationException("The domain exists: " + name);
            }
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McDomain(dm_id, dm_name, dm_desc, dm_default) "
                + "SELECT @id, @name, @desc, CASE WHEN COUNT(*) = 0 THEN 1 ELSE 0 END FROM McDomain",
                "@id", id, "@name", name, "@desc", desc).ExecuteNonQuery();
            return id;
        }

        /// <summary>Sets a McGlobalConfig value, adding the name when it has none.</summary>
        public static void McGlobalConfigUpdate(SqlConnection conn, string name, string value)
        {
            if (NewCommand(conn, null, "UPDATE McGlobalConfig SET gc_attrvalue = @value WHERE gc_attrname = @name", "@name", name, "@value", value).ExecuteNonQuery() == 0)
            {
                NewCommand(conn, null, "INSERT INTO McGlobalConfig(gc_attrname, gc_attrvalue) VALUES (@name, @value)", "@name", name, "@value", value).ExecuteNonQuery();
            }
        }

        public static void McAdminAccessLogInsert(SqlConnection conn, SqlTransaction tran, string ip, SqlString loginAddr, int operation, string remark)
        {
            NewCommand(conn, tran,
                "INSERT INTO McAdminAccessLog(al_id, al_time, al_ip, al_loginaddr, al_operation, al_remark) VALUES (NEWID(), GETDATE(), @ip, @login, @op, @remark)",
                "@ip", ip, "@login", loginAddr.IsNull ? null : loginAddr.Value, "@op", operation, "@remark", remark).ExecuteNonQuery();
        }
    }
}
