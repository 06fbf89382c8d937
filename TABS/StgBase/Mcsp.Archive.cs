using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Archive search: the accounts of every domain, login id first.</summary>
    public static partial class Mcsp
    {
        public static DataSet McDomainUserSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null,
                "SELECT u.du_userId, u.du_id, d.dm_name FROM McDomainUser u, McDomain d WHERE u.dm_id = d.dm_id ORDER BY d.dm_name, u.du_userId"));
        }
    }
}
