using System;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Rights of access groups and accounts on a shared resource (a chart, a board...).</summary>
    public static partial class Mcsp
    {
        public static void McResourceAccessGroupInsert(SqlConnection conn, SqlTransaction tran, Guid agId, Guid rsId, int rights)
        {
            NewCommand(conn, tran, "INSERT INTO McResourceAccessGroup(ag_id, rs_id, ra_rights) VALUES (@agId, @rsId, @rights)",
                "@agId", agId, "@rsId", rsId, "@rights", rights).ExecuteNonQuery();
        }

        public static void McResourceAccessGroupDelete(SqlConnection conn, SqlTransaction tran, Guid agId, Guid rsId)
        {
            NewCommand(conn, tran, "DELETE FROM McResourceAccessGroup WHERE ag_id = @agId AND rs_id = @rsId", "@agId", agId, "@rsId", rsId).ExecuteNonQuery();
        }

        public static void McResourceDomainUserDelete(SqlConnection conn, SqlTransaction tran, Guid duId, Guid rsId)
        {
            NewCommand(conn, tran, "DELETE FROM McResourceDomainUser WHERE du_id = @duId AND rs_id = @rsId", "@duId", duId, "@rsId", rsId).ExecuteNonQuery();
        }
    }
}
