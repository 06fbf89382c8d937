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

        /// <summary>
        /// True when the id is empty (nothing made yet) or is the domain's account, access group,
        /// mailing list, shared address book, board, calendar or filebox, organisation chart or
        /// node of one.
        /// </summary>
        public static bool McDomainOwnsObject(SqlConnection conn, Guid dmId, Guid id)
        {
            return id == Guid.Empty || Fill(NewCommand(conn, null,
                "SELECT du_id FROM McDomainUser WHERE du_id = @id AND dm_id = @dmId "
                + "UNION ALL SELECT ag_id FROM McAccessGroup WHERE ag_id = @id AND dm_id = @dmId "
                + "UNION ALL SELECT ml_id FROM McMailingList WHERE ml_id = @id AND dm_id = @dmId "
                + "UNION ALL SELECT ab_id FROM McRsAddressBook WHERE ab_id = @id AND ab_owner_id = @dmId "
                + "UNION ALL SELECT b_id FROM McRsBoard WHERE b_id = @id AND b_owner_id = @dmId "
                + "UNION ALL SELECT cl_id FROM McRsCalendar WHERE cl_id = @id AND cl_owner_id = @dmId "
                + "UNION ALL SELECT fb_id FROM McRsFilebox WHERE fb_id = @id AND fb_owner_id = @dmId "
                + "UNION ALL SELECT or_id FROM McRsOrganization WHERE or_id = @id AND or_owner_id = @dmId "
                + "UNION ALL SELECT o.orz_id FROM McOrganization o JOIN McRsOrganization r ON o.or_id = r.or_id WHERE o.orz_id = @id AND r.or_owner_id = @dmId",
                "@id", id, "@dmId", dmId)).Tables[0].Rows.Count > 0;
        }
    }
}
