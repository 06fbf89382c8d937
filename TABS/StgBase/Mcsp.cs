using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>
    /// Data access for the mail system's tables. Each member sends one parameterised statement on
    /// the connection it is given; the caller opens and closes it (an adapter opens it itself).
    /// </summary>
    public static partial class Mcsp
    {
        private static SqlCommand NewCommand(SqlConnection conn, SqlTransaction tran, string sql, params object[] nameValues)
        {
            SqlCommand cmd = new SqlCommand(sql, conn, tran);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            }
            return cmd;
        }

        private static DataSet Fill(SqlCommand cmd)
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        }

        /// <summary>A McGlobalConfig value; null when the name has none.</summary>
        public static void McGlobalConfigGetValue(SqlConnection conn, string name, out string value)
        {
            value = NewCommand(conn, null, "SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @name", "@name", name).ExecuteScalar() as string;
        }

        public static DataSet McFileGroupSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null,
                "SELECT fg_id, fg_type, fg_name, fg_path, fg_weight FROM McFileGroup ORDER BY fg_type, fg_name"));
        }

        public static void McFileGroupInsert(SqlConnection conn, SqlTransaction tran, Guid id, int type, string name, string path, int weight)
        {
            NewCommand(conn, tran,
                "INSERT INTO McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES (@id, @type, @name, @path, @weight)",
                "@id", id, "@type", type, "@name", name, "@path", path, "@weight", weight).ExecuteNonQuery();
        }

        public static void McFileGroupUpdate(SqlConnection conn, SqlTransaction tran, Guid id, int type, string name, string path, int weight)
        {
            NewCommand(conn, tran,
                "UPDATE McFileGroup SET fg_type = @type, fg_name = @name, fg_path = @path, fg_weight = @weight WHERE fg_id = @id",
                "@id", id, "@type", type, "@name", name, "@path", path, "@weight", weight).ExecuteNonQuery();
        }

        public static void McFileGroupDelete(SqlConnection conn, Guid id)
        {
            NewCommand(conn, null, "DELETE FROM McFileGroup WHERE fg_id = @id", "@id", id).ExecuteNonQuery();
        }
    }
}
