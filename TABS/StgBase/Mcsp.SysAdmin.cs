using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>
    /// The system administrators and their access log, the antivirus and spamout settings, the
    /// spamout corpus and the IPs the real-time blocking holds.
    /// </summary>
    public static partial class Mcsp
    {
        public enum AntiVirusFlag
        {
            NoAv = 0,
            UseAv = 1,
        }

        public static DataSet McSystemAdminSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT sa_id, sa_desc, sa_lastlogin FROM McSystemAdmin ORDER BY sa_id"));
        }

        public static void McSystemAdminInsert(SqlConnection conn, string id, string pwd, string desc)
        {
            NewCommand(conn, null, "INSERT INTO McSystemAdmin(sa_id, sa_pwd, sa_desc) VALUES (@id, @pwd, @desc)",
                "@id", id, "@pwd", pwd, "@desc", desc).ExecuteNonQuery();
        }

        public static void McSystemAdminDelete(SqlConnection conn, string id)
        {
            NewCommand(conn, null, "DELETE FROM McSystemAdmin WHERE sa_id = @id", "@id", id).ExecuteNonQuery();
        }

        /// <summary>
        /// One page of the access log, newest first: table 0 holds the count of the rows the
        /// condition (a WHERE clause the caller builds) selects, table 1 the rows of the page.
        /// </summary>
        public static DataSet McAdminAccessLogSelectPage(SqlConnection conn, int pageIndex, int pageSize, string where)
        {
            string from = " FROM McAdminAccessLog" + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where);
            DataSet ds = Fill(NewCommand(conn, null,
                "SELECT COUNT(*)" + from + "; SELECT TOP " + ((pageIndex + 1) * pageSize) + " al_id, al_time, al_ip, al_loginaddr, al_operation, al_desc" + from + " ORDER BY al_time DESC"));
            DataTable rows = ds.Tables[1];
            for (int i = Math.Min(pageIndex * pageSize, rows.Rows.Count) - 1; i >= 0; i--)
            {
                rows.Rows.RemoveAt(i);
            }
            return ds;
        }

        public static void McGlobalAvUpdate(SqlConnection conn, int useAv)
        {
            NewCommand(conn, null, "UPDATE McGlobal SET UseAv = @useAv", "@useAv", useAv).ExecuteNonQuery();
        }

        /// <summary>The spamout limits and the days the spamout messages are kept; learn is not stored.</summary>
        public static void McGlobalSpamoutUpdate(SqlConnection conn, int keepDay, double hamLimit, double spamLimit, bool learn)
        {
            NewCommand(conn, null, "UPDATE McGlobal SET KeepSoMailDay = @keepDay, HamLimit = @hamLimit, SpamLimit = @spamLimit",
                "@keepDay", keepDay, "@hamLimit", hamLimit, "@spamLimit", spamLimit).ExecuteNonQuery();
        }

        public static void McSpamoutCorpusDelete(SqlConnection conn, SqlTransaction tran, Guid dmId)
        {
            NewCommand(conn, tran, "DELETE FROM McSpamoutCorpus WHERE dm_id = @dmId", "@dmId", dmId).ExecuteNonQuery();
        }

        /// <summary>Marks every stored spamout message as not learnt, so the corpus is learnt again.</summary>
        public static void McSpamoutMsgUpdateUnlearn(SqlConnection conn, SqlTransaction tran)
        {
            NewCommand(conn, tran, "UPDATE McSpamoutMsg SET sm_learned = 0").ExecuteNonQuery();
        }

        public static DataSet McSpamoutCorpusSelectWord(SqlConnection conn, Guid dmId, string word)
        {
            return Fill(NewCommand(conn, null, "SELECT so_word, so_ham, so_spam FROM McSpamoutCorpus WHERE dm_id = @dmId AND so_word = @word",
                "@dmId", dmId, "@word", word));
        }

        public static DataSet McSpamoutCorpusGetWordCount(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT COUNT(*) AS wordcount FROM McSpamoutCorpus WHERE dm_id = @dmId", "@dmId", dmId));
        }

        /// <summary>Sets a flag bit on every domain (4: the password policy changed).</summary>
        public static void McDomainUpdateAllFlag(SqlConnection conn, SqlTransaction tran, int flag)
        {
            NewCommand(conn, tran, "UPDATE McDomain SET dm_flag = ISNULL(dm_flag, 0) | @flag", "@flag", flag).ExecuteNonQuery();
        }

        public static void McBlockedIPDelete(SqlConnection conn, SqlTransaction tran, string ip)
        {
            NewCommand(conn, tran, "DELETE FROM McBlockedIP WHERE bi_ip = @ip", "@ip", ip).ExecuteNonQuery();
        }
    }
}
