using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>The administrators, their access log, the global settings and the server list of the admin site.</summary>
    public static partial class Mcsp
    {
        public enum ServiceStatusFlag
        {
            STOP = 0,
            RUN = 1,
        }

        public enum YesNoFlag
        {
            NO = 0,
            YES = 1,
        }

        /// <summary>Sets a McGlobalConfig value, adding the name when it has none.</summary>
        public static void McGlobalConfigUpdate(SqlConnection conn, string name, string value)
        {
            NewCommand(conn, null,
                "IF EXISTS (SELECT * FROM McGlobalConfig WHERE gc_attrname = @name) UPDATE McGlobalConfig SET gc_attrvalue = @value WHERE gc_attrname = @name "
                + "ELSE INSERT INTO McGlobalConfig(gc_attrname, gc_attrvalue) VALUES (@name, @value)",
                "@name", name, "@value", value).ExecuteNonQuery();
        }

        public static DataSet McGlobalSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT * FROM McGlobal"));
        }

        /// <summary>Asks the receiving servers to reload their settings.</summary>
        public static void McSmtprSetReqFlag(SqlConnection conn)
        {
            NewCommand(conn, null, "UPDATE McSmtpR SET sr_reqflag = 1").ExecuteNonQuery();
        }

        /// <summary>op: 1 logon, 2 logoff, 3 logon refused, 9 a change by the admin.</summary>
        public static void McAdminAccessLogInsert(SqlConnection conn, SqlTransaction tran, string ip, SqlString loginId, int op, SqlString desc)
        {
            NewCommand(conn, tran,
                "INSERT INTO McAdminAccessLog(al_id, al_time, al_ip, al_loginaddr, al_operation, al_desc) VALUES (NEWID(), GETDATE(), @ip, @loginId, @op, @desc)",
                "@ip", ip, "@loginId", loginId, "@op", op, "@desc", desc).ExecuteNonQuery();
        }

        public static DataSet McSystemAdminSelectById(SqlConnection conn, string id)
        {
            return Fill(NewCommand(conn, null, "SELECT sa_id, sa_pwd, sa_desc, sa_lastlogin FROM McSystemAdmin WHERE sa_id = @id", "@id", id));
        }

        /// <summary>Null values leave the stored ones as they are.</summary>
        public static void McSystemAdminUpdate(SqlConnection conn, string id, SqlString pwd, SqlString desc, SqlDateTime lastLogin)
        {
            NewCommand(conn, null,
                "UPDATE McSystemAdmin SET sa_pwd = ISNULL(@pwd, sa_pwd), sa_desc = ISNULL(@desc, sa_desc), sa_lastlogin = ISNULL(@lastLogin, sa_lastlogin) WHERE sa_id = @id",
                "@id", id, "@pwd", pwd, "@desc", desc, "@lastLogin", lastLogin).ExecuteNonQuery();
        }

        /// <summary>The groups of an account, the most privileged (lowest type) first.</summary>
        public static DataSet McAccessGroupSelectByUser(SqlConnection conn, Guid duId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT g.ag_id, g.ag_name, g.ag_type FROM McAccessGroup g, McAccessGroupUser u WHERE g.ag_id = u.ag_id AND u.du_id = @duId ORDER BY g.ag_type",
                "@duId", duId));
        }

        public static DataSet McDomainUserSelectById(SqlConnection conn, Guid duId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT du_id, du_userId, du_name, du_status, ISNULL(du_password, '') AS du_pwd, du_maxMbox AS du_permitMboxSize, du_maxFbox AS du_permitFboxSize, "
                + "du_forwardFlag AS du_forward, ISNULL(du_forwardList, '') AS du_forwardList, du_serviceFlag AS du_permitProtocol, du_spamFlag AS du_SpamOption, "
                + "du_imapclient, du_etcflag, du_permitSentDaily, du_otpSecret, du_2ndUserId, du_useSignature, du_textSignature, du_htmlSignature "
                + "FROM McDomainUser WHERE du_id = @duId", "@duId", duId));
        }

        public static DataSet McDomainUserSelectById2(SqlConnection conn, Guid duId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT u.du_id, u.du_userId, u.du_name, d.dm_name, d.dm_id FROM McDomainUser u, McDomain d WHERE u.dm_id = d.dm_id AND u.du_id = @duId",
                "@duId", duId));
        }

        public static DataSet McDomainSelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT dm_id, dm_name, ISNULL(dm_desc, '') AS dm_desc, dm_default, dm_flag, dm_maxuser, dm_maxsenddaily, dm_maxmbox, dm_maxfbox, dm_maxboard FROM McDomain WHERE dm_id = @dmId", "@dmId", dmId));
        }

        public static DataSet McDomainSelectByUser(SqlConnection conn, Guid duId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT d.dm_id, d.dm_name FROM McDomain d, McDomainUser u WHERE d.dm_id = u.dm_id AND u.du_id = @duId", "@duId", duId));
        }

        public static DataSet McSmtpRSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT sr_id, sr_name, sr_status FROM McSmtpR ORDER BY sr_name"));
        }

        public static DataSet McSmtpSSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT ss_id, ss_name, ss_status FROM McSmtpS ORDER BY ss_name"));
        }

        public static DataSet McPop3SelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT p3_id, p3_name, p3_status FROM McPop3 ORDER BY p3_name"));
        }

        public static DataSet McImapSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT im_id, im_name, im_status FROM McImap ORDER BY im_name"));
        }

        /// <summary>The MIME type of a file extension (with or without the dot); null when it has none.</summary>
        public static void McMimeMapSelectByExt(SqlConnection conn, string ext, out string mime)
        {
            mime = NewCommand(conn, null, "SELECT mm_mime FROM McMimeMap WHERE mm_ext = @ext", "@ext", ext.TrimStart('.')).ExecuteScalar() as string;
        }
    }
}
