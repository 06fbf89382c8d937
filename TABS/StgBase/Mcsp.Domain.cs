using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Domains with their limits.</summary>
    public static partial class Mcsp
    {
        /// <summary>Every domain with its limits and the number of its accounts (du_count).</summary>
        public static DataSet McDomainSelectAll2(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null,
                "SELECT d.dm_id, d.dm_name, ISNULL(d.dm_desc, '') AS dm_desc, d.dm_default, d.dm_maxuser, d.dm_maxmbox, d.dm_maxfbox, d.dm_maxboard, d.dm_maxsenddaily, d.dm_flag, "
                + "(SELECT COUNT(*) FROM McDomainUser u WHERE u.dm_id = d.dm_id) AS du_count FROM McDomain d ORDER BY d.dm_name"));
        }

        /// <summary>
        /// Adds a domain with no limits (-1), its spam and filter settings and its two built-in
        /// access groups: its administrators (AccessGroupType.DomainAdmin) and all its users
        /// (AccessGroupType.DomainUser). The first domain becomes the default one. A name already
        /// taken fails with a SqlException.
        /// </summary>
        public static Guid McDomainInsert(SqlConnection conn, SqlTransaction tran, string name, string desc)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "IF EXISTS (SELECT * FROM McDomain WHERE dm_name = @name) THROW 50000, N'The domain exists', 1; "
                + "INSERT INTO McDomain(dm_id, dm_name, dm_desc, dm_default) "
                + "SELECT @id, @name, @desc, CASE WHEN COUNT(*) = 0 THEN 1 ELSE 0 END FROM McDomain; "
                + "INSERT INTO McDomainSpam(dm_id) VALUES (@id); "
                + "INSERT INTO McAccessGroup(ag_id, dm_id, ag_name, ag_type) VALUES (NEWID(), @id, N'Domain administrators', @adminType); "
                + "INSERT INTO McAccessGroup(ag_id, dm_id, ag_name, ag_type) VALUES (NEWID(), @id, N'Domain users', @userType)",
                "@id", id, "@name", name, "@desc", desc,
                "@adminType", (int)AccessGroupType.DomainAdmin, "@userType", (int)AccessGroupType.DomainUser).ExecuteNonQuery();
            return id;
        }
    }
}
