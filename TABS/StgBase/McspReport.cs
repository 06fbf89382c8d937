using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>
    /// The report queries over the SMTP logs: each takes the first day and the exclusive end
    /// (the day after the last one) and sends one parameterised statement.
    /// </summary>
    public static class McspReport
    {
        private static DataSet Fill(SqlConnection conn, string sql, DateTime from, DateTime to, params object[] nameValues)
        {
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@from", from);
            cmd.Parameters.AddWithValue("@to", to);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
            }
            DataSet ds = new DataSet();
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        }

        /// <summary>The receive sessions by authentication type: sl_auth, authcount.</summary>
        public static DataSet McSmtprLogSelectAuthSum(SqlConnection conn, DateTime from, DateTime to)
        {
            return Fill(conn, "SELECT sl_auth, COUNT(*) AS authcount FROM McSmtprLog WHERE sl_btime >= @from AND sl_btime < @to GROUP BY sl_auth ORDER BY sl_auth", from, to);
        }

        /// <summary>The receive sessions by client IP and authentication type, most first.</summary>
        public static DataSet McSmtprLogSelectAuthSum2(SqlConnection conn, DateTime from, DateTime to)
        {
            return Fill(conn, "SELECT sl_clientip, sl_auth, COUNT(*) AS authcount FROM McSmtprLog WHERE sl_btime >= @from AND sl_btime < @to "
                + "GROUP BY sl_clientip, sl_auth ORDER BY COUNT(*) DESC, sl_clientip, sl_auth", from, to);
        }

        /// <summary>Every send of the range (sl_time, sl_errtype, sl_bytes), which the pages sum by day and hour.</summary>
        public static DataSet McSmtpsLogSelectDailySum(SqlConnection conn, DateTime from, DateTime to)
        {
            return Fill(conn, "SELECT sl_time, sl_errtype, sl_bytes FROM McSmtpsLog WHERE sl_time >= @from AND sl_time < @to ORDER BY sl_time", from, to);
        }

        /// <summary>The sends by recipient domain: sends, sent, failed and bytes.</summary>
        public static DataSet McSmtpsLogSelectDomainSum(SqlConnection conn, DateTime from, DateTime to)
        {
            return Fill(conn, "SELECT sl_to_domain, COUNT(*) AS sendcount, SUM(CASE WHEN sl_errtype = 0 THEN 1 ELSE 0 END) AS success, "
                + "SUM(CASE WHEN sl_errtype = 0 THEN 0 ELSE 1 END) AS fail, SUM(sl_bytes) AS bytes FROM McSmtpsLog "
                + "WHERE sl_time >= @from AND sl_time < @to GROUP BY sl_to_domain ORDER BY COUNT(*) DESC, sl_to_domain", from, to);
        }

        /// <summary>The sends by sender domain and result: sl_from_domain, sl_errtype, sendcount.</summary>
        public static DataSet McSmtpsLogSelectFromDomainSum(SqlConnection conn, DateTime from, DateTime to)
        {
            return Fill(conn, "SELECT sl_from_domain, sl_errtype, COUNT(*) AS sendcount FROM McSmtpsLog WHERE sl_time >= @from AND sl_time < @to "
                + "GROUP BY sl_from_domain, sl_errtype ORDER BY sl_from_domain, sl_errtype", from, to);
        }

        /// <summary>The failed sends by sender domain, recipient domain and error type (sl_errcode): failcount.</summary>
        public static DataSet McSmtpsLogSelectErrorDomain(SqlConnection conn, DateTime from, DateTime to)
        {
            return Fill(conn, "SELECT sl_from_domain, sl_to_domain, sl_errtype AS sl_errcode, COUNT(*) AS failcount FROM McSmtpsLog "
                + "WHERE sl_time >= @from AND sl_time < @to AND sl_errtype <> 0 GROUP BY sl_from_domain, sl_to_domain, sl_errtype "
                + "ORDER BY COUNT(*) DESC, sl_from_domain, sl_to_domain", from, to);
        }

        /// <summary>The failed sends of one row of McSmtpsLogSelectErrorDomain.</summary>
        public static DataSet McSmtpsLogSelectErrorDomainEx(SqlConnection conn, DateTime from, DateTime to, string fromDomain, string toDomain, int errCode)
        {
            return Fill(conn, "SELECT sl_time, sl_from, sl_to, sl_errtype, sl_bytes FROM McSmtpsLog WHERE sl_time >= @from AND sl_time < @to "
                + "AND sl_from_domain = @fromDomain AND sl_to_domain = @toDomain AND sl_errtype = @errCode ORDER BY sl_time",
                from, to, "@fromDomain", fromDomain, "@toDomain", toDomain, "@errCode", errCode);
        }
    }
}
