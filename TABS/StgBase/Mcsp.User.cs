using System;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Mail accounts, their access groups and the resources each account owns.</summary>
    public static partial class Mcsp
    {
        public enum UserForwardFlag
        {
            None = 0,
            FwApply = 1,
            FwCopy = 2,
        }

        public enum UserSpamFlag
        {
            TagAndDeliver = 1,
            None = 0,
            SpamSubjectMark = 1,
            SpamboxCheck = 2,
            CharsetEngliesh = 256,
            CharsetJapanese = 512,
            CharsetChinese = 1024,
            CharsetRussian = 2048,
        }

        [Flags]
        public enum UserServiceFlag
        {
            MailIn = 0x01,
            MailOut = 0x02,
            InternetAccess = 0x04,
            None = 0,
            AllowSmtp = 0x01,
            Smtp = AllowSmtp,
            AllowPop3 = 0x02,
            Pop3 = AllowPop3,
            AllowWebAccess = 0x04,
            Web = AllowWebAccess,
            AllowImap = 0x08,
            Imap = AllowImap,
            AllowWebAccessForMobile = 0x20,
            AllowSmtpEx = 0x10000,
            AllowPop3Ex = 0x20000,
            AllowImapEx = 0x80000,
            AllowIpBlockByUserDefine = 0x1000000,
        }

        public enum AccessGroupType
        {
            // The system administrator (never 0: a domain admin without a group row keeps 0).
            SystemAdmin = 1,
            // A domain's administrators.
            DomainAdmin = 2,
            // The domain's group of all its users.
            DomainUser = 3,
            // A group an administrator made; a built-in group no one edits; the groups new
            // accounts join or never list; guests.
            Individual = 4,
            FULL = 5,
            PublicUser = 6,
            PrivateUser = 7,
            DomainGuest = 8,
        }

        /// <summary>Adds an account; quotas are in bytes.</summary>
        public static Guid McDomainUserInsert(SqlConnection conn, SqlTransaction tran, Guid dmId, string userId, string name, string pwd,
            int status, int forwardFlag, string forwardList, long maxMbox, int spamFlag, int serviceFlag, long maxFbox)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McDomainUser(du_id, dm_id, du_userId, du_name, du_password, du_status, du_forwardFlag, du_forwardList, du_maxMbox, du_spamFlag, du_serviceFlag, du_maxFbox) "
                + "VALUES (@id, @dmId, @userId, @name, @pwd, @status, @forwardFlag, @forwardList, @maxMbox, @spamFlag, @serviceFlag, @maxFbox)",
                "@id", id, "@dmId", dmId, "@userId", userId, "@name", name, "@pwd", pwd, "@status", status, "@forwardFlag", forwardFlag,
                "@forwardList", forwardList, "@maxMbox", maxMbox, "@spamFlag", spamFlag, "@serviceFlag", serviceFlag, "@maxFbox", maxFbox).ExecuteNonQuery();
            return id;
        }

        public static int McDomainUserCount(SqlConnection conn)
        {
            // Through an adapter, which opens a closed connection itself (About passes one closed).
            return (int)Fill(NewCommand(conn, null, "SELECT COUNT(*) FROM McDomainUser")).Tables[0].Rows[0][0];
        }

        public static void McAccessGroupUserInsert(SqlConnection conn, SqlTransaction tran, Guid groupId, Guid duId)
        {
            // Once: an account below two departments of one parent is in the parent's group once.
            NewCommand(conn, tran, "INSERT INTO McAccessGroupUser(ag_id, du_id) SELECT @groupId, @duId WHERE NOT EXISTS (SELECT * FROM McAccessGroupUser WHERE ag_id = @groupId AND du_id = @duId)",
                "@groupId", groupId, "@duId", duId).ExecuteNonQuery();
        }

        public static Guid McRsAddressBookInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int order)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McRsAddressBook(ab_id, ab_owner_id, ab_name, ab_desc, ab_order) VALUES (@id, @ownerId, @name, @desc, @order)",
                "@id", id, "@ownerId", ownerId, "@name", name, "@desc", desc, "@order", order).ExecuteNonQuery();
            return id;
        }

        /// <summary>Adds a filebox; a maxSize of -1 means no limit of its own.</summary>
        public static Guid McRsFileboxInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int order,
            long maxSize, int flag, string password, long usedSize)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McRsFilebox(fb_id, fb_owner_id, fb_name, fb_desc, fb_order, fb_maxSize, fb_flag, fb_password, fb_usedSize) "
                + "VALUES (@id, @ownerId, @name, @desc, @order, @maxSize, @flag, @password, @usedSize)",
                "@id", id, "@ownerId", ownerId, "@name", name, "@desc", desc, "@order", order, "@maxSize", maxSize, "@flag", flag,
                "@password", password, "@usedSize", usedSize).ExecuteNonQuery();
            return id;
        }

        public static Guid McRsCalendarInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int order)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McRsCalendar(cl_id, cl_owner_id, cl_name, cl_desc, cl_order) VALUES (@id, @ownerId, @name, @desc, @order)",
                "@id", id, "@ownerId", ownerId, "@name", name, "@desc", desc, "@order", order).ExecuteNonQuery();
            return id;
        }
    }
}
