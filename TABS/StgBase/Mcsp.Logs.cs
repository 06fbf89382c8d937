using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    public static partial class Mcsp
    {
        /// <summary>
        /// One page (zero-based) of a log table's rows that match the page's WHERE text, newest
        /// first: table 0 holds the count of all matching rows, table 1 the page's rows.
        /// </summary>
        private static DataSet LogSelectPage(SqlConnection conn, string table, string columns, string order, int pageIndex, int pageSize, string where)
        {
            string from = " FROM " + table + " WHERE " + where;
            return Fill(NewCommand(conn, null,
                "SELECT COUNT(*)" + from + "\n"
                + "SELECT " + columns + " FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY " + order + ") AS rn" + from + ") x WHERE rn > @skip AND rn <= @skip + @size ORDER BY rn",
                "@skip", pageIndex * pageSize, "@size", pageSize));
        }

        public static DataSet McSmtprLogSelectPage(SqlConnection conn, int pageIndex, int pageSize, string where)
        {
            return LogSelectPage(conn, "McSmtprLog", "sl_btime, sl_etime, sl_clientip, sl_fromaddr, sl_fromdomain, sl_spamtype", "sl_btime DESC, sl_id DESC", pageIndex, pageSize, where);
        }

        public static DataSet McSmtpsLogSelectPage(SqlConnection conn, int pageIndex, int pageSize, string where)
        {
            return LogSelectPage(conn, "McSmtpsLog", "sl_time, sl_from, sl_to, sl_errtype, sl_bytes", "sl_time DESC, sl_id DESC", pageIndex, pageSize, where);
        }

        public static DataSet McImapLogSelectPage(SqlConnection conn, int pageIndex, int pageSize, string where)
        {
            return LogSelectPage(conn, "McImapLog", "sl_btime, sl_etime, sl_clientip, sl_user, sl_errcode", "sl_btime DESC", pageIndex, pageSize, where);
        }

        /// <summary>The page's rows also carry the domain's name (dm_name), empty for none.</summary>
        public static DataSet McWebAccessLogSelectPage(SqlConnection conn, int pageIndex, int pageSize, string where)
        {
            return LogSelectPage(conn, "McWebAccessLog", "wl_time, wl_domain, ISNULL((SELECT dm_name FROM McDomain WHERE dm_id = x.wl_domain), '') AS dm_name, wl_ip, wl_loginaddr, wl_operation",
                "wl_time DESC, wl_id DESC", pageIndex, pageSize, where);
        }

        /// <summary>The web logons locked after failed tries (a lock time set), newest first.</summary>
        public static DataSet McWebAccessLockSelectLocked(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null,
                "SELECT wlk_id, wlk_email, wlk_ip, wlk_failcount, wlk_locktime FROM McWebAccessLock WHERE wlk_locktime IS NOT NULL ORDER BY wlk_locktime DESC"));
        }

        public static void McWebAccessLockDelete(SqlConnection conn, SqlTransaction tran, int id)
        {
            NewCommand(conn, tran, "DELETE FROM McWebAccessLock WHERE wlk_id = @id", "@id", id).ExecuteNonQuery();
        }
    }
}
