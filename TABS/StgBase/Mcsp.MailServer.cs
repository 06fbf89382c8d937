using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>The mail servers' settings: global retention, domestic IP ranges, POP3, SMTP receive and send servers.</summary>
    public static partial class Mcsp
    {
        /// <summary>Written into a server's request flag when its settings change: the daemon reloads them.</summary>
        /// <summary>What a settings change asks of the running service (sr_reqflag).</summary>
        public enum ServiceRequestFlag
        {
            SERVICE_REQUEST_FLAG_SET_CLEAR = 0,
            Use = 1,
        }

        public static void McGlobalKeepDayUpdate(SqlConnection conn, int smtpRLog, int smtpSLog, int pop3Log, int webLog, int eventLog, int sendFailMail, int trashbox)
        {
            NewCommand(conn, null,
                "UPDATE McGlobal SET KeepSmtpRLogDay = @r, KeepSmtpSLogDay = @s, KeepPop3LogDay = @p, KeepWebLogDay = @w, KeepEventLogDay = @e, KeepSendFailMailDay = @f, KeepTrashboxDay = @t",
                "@r", smtpRLog, "@s", smtpSLog, "@p", pop3Log, "@w", webLog, "@e", eventLog, "@f", sendFailMail, "@t", trashbox).ExecuteNonQuery();
        }

        /// <summary>The administrator's domestic IPv4 ranges, as their first and last addresses.</summary>
        public static DataSet McIp4DomesticUserDefinedSelect(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT mi_snoip, mi_enoip FROM McIp4DomesticUserDefined ORDER BY mi_sip"));
        }

        public static void McIp4DomesticUserDefinedInsert(SqlConnection conn, long ip1, long ip2, string sIp1, string sIp2)
        {
            NewCommand(conn, null, "INSERT INTO McIp4DomesticUserDefined(mi_sip, mi_eip, mi_snoip, mi_enoip) VALUES (@ip1, @ip2, @sIp1, @sIp2)",
                "@ip1", ip1, "@ip2", ip2, "@sIp1", sIp1, "@sIp2", sIp2).ExecuteNonQuery();
        }

        public static void McIp4DomesticUserDefinedDelete(SqlConnection conn, string sIp1, string sIp2)
        {
            NewCommand(conn, null, "DELETE FROM McIp4DomesticUserDefined WHERE mi_snoip = @sIp1 AND mi_enoip = @sIp2",
                "@sIp1", sIp1, "@sIp2", sIp2).ExecuteNonQuery();
        }

        public static DataSet McPop3SelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT * FROM McPop3 WHERE p3_id = @id", "@id", id));
        }

        public static void McPop3Update(SqlConnection conn, Guid id, string ip, int port, int svcFlag, int listenType, string allowIps, string denyIps, int authType, int etcFlag)
        {
            NewCommand(conn, null,
                "UPDATE McPop3 SET p3_ip = @ip, p3_port = @port, p3_reqflag = @svcFlag, p3_listenType = @listenType, p3_listenAllowIps = @allow, "
                + "p3_listenDenyIps = @deny, p3_authType = @authType, p3_etcflag = @etcFlag WHERE p3_id = @id",
                "@id", id, "@ip", ip, "@port", port, "@svcFlag", svcFlag, "@listenType", listenType, "@allow", allowIps, "@deny", denyIps,
                "@authType", authType, "@etcFlag", etcFlag).ExecuteNonQuery();
        }

        /// <summary>The account lock: after lockFail failed logons, for lockTime seconds.</summary>
        public static void McPop3Update2(SqlConnection conn, Guid id, int svcFlag, int useLock, int lockTime, int lockFail)
        {
            NewCommand(conn, null,
                "UPDATE McPop3 SET p3_reqflag = @svcFlag, p3_uselock = @useLock, p3_locktime = @lockTime, p3_lockfail = @lockFail WHERE p3_id = @id",
                "@id", id, "@svcFlag", svcFlag, "@useLock", useLock, "@lockTime", lockTime, "@lockFail", lockFail).ExecuteNonQuery();
        }

        public static void McPop3Update3(SqlConnection conn, Guid id, int intranet, string ips)
        {
            NewCommand(conn, null, "UPDATE McPop3 SET p3_intranet = @intranet, p3_intranet_ips = @ips WHERE p3_id = @id",
                "@id", id, "@intranet", intranet, "@ips", ips).ExecuteNonQuery();
        }

        public static DataSet McSmtpRSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT * FROM McSmtpR WHERE sr_id = @id", "@id", id));
        }

        /// <summary>The receive server's DNS servers, relay rule and lists, etc flags and sending block of the web page.</summary>
        public static void McSmtpRUpdateWeb(SqlConnection conn, Guid id, string dnsIp1, string dnsIp2, int relayType, string relayAllowIps, string relayDenyIps,
            int etcFlag, string blockDomains, string blockRetFrom, string blockRetSubject, string blockRetMsg)
        {
            NewCommand(conn, null,
                "UPDATE McSmtpR SET sr_reqflag = 1, sr_dnsIp1 = @dns1, sr_dnsIp2 = @dns2, sr_relayType = @relayType, sr_relayAllowIps = @allow, sr_relayDenyIps = @deny, "
                + "sr_etcflag = @etcFlag, sr_blockDomains = @domains, sr_blockRetFrom = @retFrom, sr_blockRetSubject = @retSubject, sr_blockRetMsg = @retMsg WHERE sr_id = @id",
                "@id", id, "@dns1", dnsIp1, "@dns2", dnsIp2, "@relayType", relayType, "@allow", relayAllowIps, "@deny", relayDenyIps, "@etcFlag", etcFlag,
                "@domains", blockDomains, "@retFrom", blockRetFrom, "@retSubject", blockRetSubject, "@retMsg", blockRetMsg).ExecuteNonQuery();
        }

        public static DataSet McSmtpSSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT * FROM McSmtpS WHERE ss_id = @id", "@id", id));
        }

        /// <summary>The send server's bind address, smart host, logging, return mail, HELO and TLS.</summary>
        public static void McSmtpSUpdate(SqlConnection conn, Guid id, string ip, int outbound, string outboundIp, int outboundPort, string outboundId, string outboundPwd,
            int etcFlag, int transLog, string retFrom, string retSubject, string retMsg, string helo, int tls)
        {
            NewCommand(conn, null,
                "UPDATE McSmtpS SET ss_reqflag = 1, ss_ip = @ip, ss_outbound = @outbound, ss_outboundIp = @outIp, ss_outboundPort = @outPort, ss_outboundId = @outId, "
                + "ss_outboundPwd = @outPwd, ss_etcflag = @etcFlag, ss_translog = @transLog, ss_retFrom = @retFrom, ss_retSubject = @retSubject, ss_retMsg = @retMsg, "
                + "ss_helo = @helo, ss_tls = @tls WHERE ss_id = @id",
                "@id", id, "@ip", ip, "@outbound", outbound, "@outIp", outboundIp, "@outPort", outboundPort, "@outId", outboundId, "@outPwd", outboundPwd,
                "@etcFlag", etcFlag, "@transLog", transLog, "@retFrom", retFrom, "@retSubject", retSubject, "@retMsg", retMsg, "@helo", helo, "@tls", tls).ExecuteNonQuery();
        }

        /// <summary>Up to 100 queued messages of a send server; works on a closed connection.</summary>
        public static DataSet McSmtpsMsgQueueSelectTop2(SqlConnection conn, Guid smtpsId)
        {
            return Fill(NewCommand(conn, null, "SELECT TOP 100 fg_id, sq_msgid FROM McSmtpsMsgQueue WHERE ss_id = @id", "@id", smtpsId));
        }

        public static void McSmtpsMsgQueueDelete(SqlConnection conn, Guid msgId)
        {
            NewCommand(conn, null, "DELETE FROM McSmtpsMsgQueue WHERE sq_msgid = @id", "@id", msgId).ExecuteNonQuery();
        }

        public static int McSmtpsMsgQueueSelectLength(SqlConnection conn, Guid smtpsId)
        {
            return (int)NewCommand(conn, null, "SELECT COUNT(*) FROM McSmtpsMsgQueue WHERE ss_id = @id", "@id", smtpsId).ExecuteScalar();
        }
    }
}
