using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>The stored files of fileboxes, boards and approvals.</summary>
    public static partial class Mcsp
    {
        public static DataSet McFileboxFileSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null,
                "SELECT fl_id, fg_id, fl_name, fl_creatorName, fl_createTime FROM McFileBoxFile WHERE fl_id = @id", "@id", id));
        }

        public static void McFileboxFileDelete(SqlConnection conn, SqlTransaction tran, Guid id)
        {
            NewCommand(conn, tran, "DELETE FROM McFileBoxFile WHERE fl_id = @id", "@id", id).ExecuteNonQuery();
        }

        public static DataSet McBoardFileSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT bf_id, fg_id, bf_name FROM McBoardFile WHERE bf_id = @id", "@id", id));
        }

        public static void McBoardFileDelete(SqlConnection conn, SqlTransaction tran, Guid id)
        {
            NewCommand(conn, tran, "DELETE FROM McBoardFile WHERE bf_id = @id", "@id", id).ExecuteNonQuery();
        }

        public static DataSet ApvFileSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT apf_id, fg_id, apf_name, apf_owner FROM ApvFile WHERE apf_id = @id", "@id", id));
        }

        public static void ApvFileDelete(SqlConnection conn, SqlTransaction tran, Guid id)
        {
            NewCommand(conn, tran, "DELETE FROM ApvFile WHERE apf_id = @id", "@id", id).ExecuteNonQuery();
        }
    }
}
