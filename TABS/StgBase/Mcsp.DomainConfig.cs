using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>A domain's settings: limits, aliases, calendar, quota notices, message filters and spam options.</summary>
    public static partial class Mcsp
    {
        [Flags]
        public enum DomainFlag
        {
            None = 0,
            PasswordPolicy = 1,
        }

        /// <summary>The web access top menu's items; all of them is 0xFF.</summary>
        [Flags]
        public enum WebAccessTopMenu
        {
            None = 0,
            All = 0xFF,
        }

        /// <summary>The message filter's bits of dms_flag (the spam options hold the bits above).</summary>
        [Flags]
        public enum MsgFilterFlag
        {
            FilterFrom = 0x1,
            FilterSubject = 0x2,
            FilterBody = 0x4,
            FilterAttach = 0x8,
            FilterMailFrom = 0x10,
            FilterMaxSize = 0x20,
            NoTitle = 0x40,
            NoLocal = 0x80,
        }

        /// <summary>The spam options' bits of dms_flag.</summary>
        [Flags]
        public enum SpamFilterFlag
        {
            RcptCountLimited = 0x100,
            SpfChecked = 0x200,
            Spf2Checked = 0x400,
            SpamOutChecked = 0x800,
            DkChecked = 0x1000,
            AdminList = 0x2000,
            ContactList = 0x4000,
            AttScriptChecked = 0x8000,
            AttPeChecked = 0x10000,
        }

        /// <summary>Admin access log operations: a change by the admin is 9.</summary>
        public enum AdminWorkType
        {
            MSGFILTER = 9,
        }

        public enum AdminAccessLogType
        {
            ConfigSpamFilter = 9,
        }

        public static void McAdminAccessLogInsert(SqlConnection conn, SqlTransaction tran, string ip, SqlString loginId, AdminAccessLogType op, SqlString desc)
        {
            McAdminAccessLogInsert(conn, tran, ip, loginId, (int)op, desc);
        }

        /// <summary>Removes the domain with its accounts, settings, resources and access groups (the procedure McDomainDelete).</summary>
        public static void McDomainDelete(SqlConnection conn, SqlTransaction tran, Guid dmId)
        {
            SqlCommand cmd = NewCommand(conn, tran, "McDomainDelete", "@Id", dmId);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.ExecuteNonQuery();
        }

        public static DataSet McDomainSelectByDomain(SqlConnection conn, string name)
        {
            return Fill(NewCommand(conn, null, "SELECT dm_id, dm_name FROM McDomain WHERE dm_name = @name", "@name", name));
        }

        public static void McDomainUpdate(SqlConnection conn, SqlTransaction tran, Guid dmId, string name, string desc, int isDefault)
        {
            NewCommand(conn, tran,
                "UPDATE McDomain SET dm_name = @name, dm_desc = @desc, dm_default = @default WHERE dm_id = @id",
                "@id", dmId, "@name", name, "@desc", desc, "@default", isDefault).ExecuteNonQuery();
        }

        /// <summary>The limits (-1 for none; sizes in bytes) and the flags.</summary>
        public static void McDomainUpdate2(SqlConnection conn, SqlTransaction tran, Guid dmId, int maxUser, long maxMbox, long maxFbox, long maxBoard,
            int topMenu, int maxSendDaily, int dmFlag)
        {
            NewCommand(conn, tran,
                "UPDATE McDomain SET dm_maxuser = @maxUser, dm_maxmbox = @maxMbox, dm_maxfbox = @maxFbox, dm_maxboard = @maxBoard, "
                + "dm_maxsenddaily = @maxSendDaily, dm_flag = @flag WHERE dm_id = @id",
                "@id", dmId, "@maxUser", maxUser, "@maxMbox", maxMbox, "@maxFbox", maxFbox, "@maxBoard", maxBoard,
                "@maxSendDaily", maxSendDaily, "@flag", dmFlag).ExecuteNonQuery();
        }

        public static DataSet McDomainAliasSelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT da_name FROM McDomainAlias WHERE dm_id = @id ORDER BY da_name", "@id", dmId));
        }

        public static void McDomainAliasInsert(SqlConnection conn, SqlTransaction tran, Guid dmId, string name)
        {
            NewCommand(conn, tran, "INSERT INTO McDomainAlias(dm_id, da_name) VALUES (@id, @name)", "@id", dmId, "@name", name).ExecuteNonQuery();
        }

        public static void McDomainAliasDelete(SqlConnection conn, SqlTransaction tran, Guid dmId, string name)
        {
            NewCommand(conn, tran, "DELETE FROM McDomainAlias WHERE dm_id = @id AND da_name = @name", "@id", dmId, "@name", name).ExecuteNonQuery();
        }

        public static DataSet McDomainCalendarSelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT dc_auto_del, dc_auto_delday, dc_work_begin, dc_work_end FROM McDomainCalendar WHERE dm_id = @id", "@id", dmId));
        }

        /// <summary>The work hours are minutes from midnight.</summary>
        public static void McDomainCalendarUpdate(SqlConnection conn, SqlTransaction tran, Guid dmId, int useAutoDel, int autoDelDay, int workBegin, int workEnd)
        {
            NewCommand(conn, tran,
                "IF EXISTS (SELECT * FROM McDomainCalendar WHERE dm_id = @id) "
                + "UPDATE McDomainCalendar SET dc_auto_del = @autoDel, dc_auto_delday = @days, dc_work_begin = @begin, dc_work_end = @end WHERE dm_id = @id "
                + "ELSE INSERT INTO McDomainCalendar(dm_id, dc_auto_del, dc_auto_delday, dc_work_begin, dc_work_end) VALUES (@id, @autoDel, @days, @begin, @end)",
                "@id", dmId, "@autoDel", useAutoDel, "@days", autoDelDay, "@begin", workBegin, "@end", workEnd).ExecuteNonQuery();
        }

        public static DataSet McDomainManageSelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT dmm_notifyfull, dmm_notifyaddr FROM McDomainManage WHERE dm_id = @id", "@id", dmId));
        }

        /// <summary>flag: 1 mailbox full, 2 over the limit, 4 at 90%; addr: who is told.</summary>
        public static void McDomainManageUpdate(SqlConnection conn, SqlTransaction tran, Guid dmId, int flag, string addr)
        {
            NewCommand(conn, tran,
                "IF EXISTS (SELECT * FROM McDomainManage WHERE dm_id = @id) "
                + "UPDATE McDomainManage SET dmm_notifyfull = @flag, dmm_notifyaddr = @addr WHERE dm_id = @id "
                + "ELSE INSERT INTO McDomainManage(dm_id, dmm_notifyfull, dmm_notifyaddr) VALUES (@id, @flag, @addr)",
                "@id", dmId, "@flag", flag, "@addr", addr).ExecuteNonQuery();
        }

        public static DataSet McDomainSpamSelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT dms_flag, dms_maxRcpt, dms_Rbls, dms_maxMailSize, dms_fromFilter, dms_subjectFilter, dms_bodyFilter, dms_attachFilter, dms_blockDomains "
                + "FROM McDomainSpam WHERE dm_id = @id", "@id", dmId));
        }

        /// <summary>rbls: "host,T;host,F;"; the word lists: "a;b;".</summary>
        public static void McDomainSpamUpdate(SqlConnection conn, Guid dmId, int flag, int maxRcpt, string rbls, int maxMailSize,
            string fromFilter, string subjectFilter, string bodyFilter, string attachFilter, string blockDomains)
        {
            NewCommand(conn, null,
                "UPDATE McDomainSpam SET dms_flag = @flag, dms_maxRcpt = @maxRcpt, dms_Rbls = @rbls, dms_maxMailSize = @maxMailSize, "
                + "dms_fromFilter = @from, dms_subjectFilter = @subject, dms_bodyFilter = @body, dms_attachFilter = @attach, dms_blockDomains = @domains WHERE dm_id = @id",
                "@id", dmId, "@flag", flag, "@maxRcpt", maxRcpt, "@rbls", rbls, "@maxMailSize", maxMailSize, "@from", fromFilter,
                "@subject", subjectFilter, "@body", bodyFilter, "@attach", attachFilter, "@domains", blockDomains).ExecuteNonQuery();
        }

        /// <summary>The IP addresses whose mail the spam checks let through, with a tag each.</summary>
        public static DataSet McDomainSpamExceptSelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT ex_ip, ex_tag FROM McDomainSpamExcept WHERE dm_id = @id ORDER BY ex_ip", "@id", dmId));
        }

        public static void McDomainSpamExceptInsert(SqlConnection conn, SqlTransaction tran, Guid dmId, string ip, string tag)
        {
            NewCommand(conn, tran, "INSERT INTO McDomainSpamExcept(dm_id, ex_ip, ex_tag) VALUES (@id, @ip, @tag)",
                "@id", dmId, "@ip", ip, "@tag", tag).ExecuteNonQuery();
        }

        public static void McDomainSpamExceptDelete(SqlConnection conn, SqlTransaction tran, Guid dmId, string ip)
        {
            NewCommand(conn, tran, "DELETE FROM McDomainSpamExcept WHERE dm_id = @id AND ex_ip = @ip", "@id", dmId, "@ip", ip).ExecuteNonQuery();
        }

        /// <summary>The sender domains whose mail the spam checks let through.</summary>
        public static DataSet McDomainSpamExcept2SelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT ex_domain FROM McDomainSpamExcept2 WHERE dm_id = @id ORDER BY ex_domain", "@id", dmId));
        }

        public static void McDomainSpamExcept2Insert(SqlConnection conn, SqlTransaction tran, Guid dmId, string domain)
        {
            NewCommand(conn, tran, "INSERT INTO McDomainSpamExcept2(dm_id, ex_domain) VALUES (@id, @domain)", "@id", dmId, "@domain", domain).ExecuteNonQuery();
        }

        public static void McDomainSpamExcept2Delete(SqlConnection conn, SqlTransaction tran, Guid dmId, string domain)
        {
            NewCommand(conn, tran, "DELETE FROM McDomainSpamExcept2 WHERE dm_id = @id AND ex_domain = @domain", "@id", dmId, "@domain", domain).ExecuteNonQuery();
        }

        /// <summary>The spam summary mail: days (Sun=1 ... Sat=64), times "HH:mm;...", sender, text and how long its links hold (hours).</summary>
        public static DataSet McDomainSpamNotifySelectById(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT dmn_apply, dmn_week, dmn_timelist, dmn_fromaddr, dmn_fromname, dmn_subject, dmn_bodyhtml, dmn_linkvalidhour FROM McDomainSpamNotify WHERE dm_id = @id",
                "@id", dmId));
        }

        public static void McDomainSpamNotifyUpdate(SqlConnection conn, Guid dmId, int apply, int week, string timeList, string fromAddr, string fromName,
            string subject, string bodyHtml, int linkValidHours)
        {
            NewCommand(conn, null,
                "IF EXISTS (SELECT * FROM McDomainSpamNotify WHERE dm_id = @id) "
                + "UPDATE McDomainSpamNotify SET dmn_apply = @apply, dmn_week = @week, dmn_timelist = @times, dmn_fromaddr = @fromAddr, dmn_fromname = @fromName, "
                + "dmn_subject = @subject, dmn_bodyhtml = @body, dmn_linkvalidhour = @hours WHERE dm_id = @id "
                + "ELSE INSERT INTO McDomainSpamNotify(dm_id, dmn_apply, dmn_week, dmn_timelist, dmn_fromaddr, dmn_fromname, dmn_subject, dmn_bodyhtml, dmn_linkvalidhour) "
                + "VALUES (@id, @apply, @week, @times, @fromAddr, @fromName, @subject, @body, @hours)",
                "@id", dmId, "@apply", apply, "@week", week, "@times", timeList, "@fromAddr", fromAddr, "@fromName", fromName,
                "@subject", subject, "@body", bodyHtml, "@hours", linkValidHours).ExecuteNonQuery();
        }
    }
}
