using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>The SMTP receive servers (McSmtpR), their session log, and the archive settings' flags.</summary>
    public static partial class Mcsp
    {
        /// <summary>What the archive server keeps of each message (MajRecvFlag bits).</summary>
        [Flags]
        public enum ArchiveFlag
        {
            JrecAllDirection = 0x01,
            JrecCopyOnly = 0x02,
            JrecCopyDigest = 0x04,
            JrecCopyRcptLogin = 0x08,
        }

        /// <summary>The names of the mailboxes every account has (McRsMailBox.mb_name).</summary>
        public static class mce2MboxType
        {
            public const string mcInbox = "mcInbox";
            public const string mcSent = "mcSent";
        }

        public static void McSmtpRUpdate(SqlConnection conn, Guid id, string ip, int port, int reqFlag, string dnsIp1, string dnsIp2,
            int listenType, string listenAllowIps, string listenDenyIps, int relayType, string relayAllowIps, string relayDenyIps, int authType, int etcFlag)
        {
            NewCommand(conn, null,
                "UPDATE McSmtpR SET sr_ip = @ip, sr_port = @port, sr_reqflag = @reqFlag, sr_dnsIp1 = @dns1, sr_dnsIp2 = @dns2, sr_listenType = @listenType, "
                + "sr_listenAllowIps = @listenAllow, sr_listenDenyIps = @listenDeny, sr_relayType = @relayType, sr_relayAllowIps = @relayAllow, "
                + "sr_relayDenyIps = @relayDeny, sr_authType = @authType, sr_etcflag = @etcFlag WHERE sr_id = @id",
                "@id", id, "@ip", ip, "@port", port, "@reqFlag", reqFlag, "@dns1", dnsIp1, "@dns2", dnsIp2, "@listenType", listenType,
                "@listenAllow", listenAllowIps, "@listenDeny", listenDenyIps, "@relayType", relayType, "@relayAllow", relayAllowIps,
                "@relayDeny", relayDenyIps, "@authType", authType, "@etcFlag", etcFlag).ExecuteNonQuery();
        }

        /// <summary>The account lock: on/off, lock time in seconds, failures before the lock.</summary>
        public static void McSmtpRUpdate2(SqlConnection conn, Guid id, int reqFlag, int useLock, int lockTime, int lockFail)
        {
            NewCommand(conn, null,
                "UPDATE McSmtpR SET sr_reqflag = @reqFlag, sr_uselock = @useLock, sr_locktime = @lockTime, sr_lockfail = @lockFail WHERE sr_id = @id",
                "@id", id, "@reqFlag", reqFlag, "@useLock", useLock, "@lockTime", lockTime, "@lockFail", lockFail).ExecuteNonQuery();
        }

        public static void McSmtpRUpdate3(SqlConnection conn, Guid id, int intranet, string intranetIps)
        {
            NewCommand(conn, null, "UPDATE McSmtpR SET sr_intranet = @intranet, sr_intranet_ips = @ips WHERE sr_id = @id",
                "@id", id, "@intranet", intranet, "@ips", intranetIps).ExecuteNonQuery();
        }

        public static void McSmtpRUpdate4(SqlConnection conn, Guid id, string sslCertName)
        {
            NewCommand(conn, null, "UPDATE McSmtpR SET sr_ssl_certname = @cert WHERE sr_id = @id", "@id", id, "@cert", sslCertName).ExecuteNonQuery();
        }

        /// <summary>
        /// One page (zero-based) of the receive sessions that began on or after begin and ended
        /// before endExclusive, newest first; an empty client IP or sender matches all, a sender
        /// without '@' is a domain. Table 0 holds the count of all matching rows, table 1 the page.
        /// </summary>
        public static DataSet McSmtprLogSelectPage(SqlConnection conn, int pageIndex, int pageSize, DateTime begin, DateTime endExclusive, string clientIp, string from)
        {
            const string where = "FROM McSmtprLog WHERE sl_btime >= @begin AND sl_etime < @end AND (@ip = '' OR sl_clientip = @ip) "
                + "AND (@from = '' OR sl_fromaddr = @from OR (CHARINDEX('@', @from) = 0 AND sl_fromdomain = @from))";
            return Fill(NewCommand(conn, null,
                "SELECT COUNT(*) " + where + "\n"
                + "SELECT sl_btime, sl_etime, sl_clientip, sl_fromaddr, sl_fromdomain, sl_spamtype FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY sl_btime DESC, sl_id DESC) AS rn "
                + where + ") x WHERE rn > @skip AND rn <= @skip + @size ORDER BY rn",
                "@begin", begin, "@end", endExclusive, "@ip", clientIp, "@from", from, "@skip", pageIndex * pageSize, "@size", pageSize));
        }
    }
}
