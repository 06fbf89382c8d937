using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Domains, users, their mailboxes, folders and messages.</summary>
    public static partial class Mcsp
    {
        /// <summary>How a mailbox came to be: one of the user's own boxes, or one the user made.</summary>
        public enum ResourceType
        {
            Mailbox = 1,
            NameSpace = 2,
            Board = 3,
        }

        /// <summary>A message's read state (the tools spell it in two ways).</summary>
        public enum MsgNewFlag
        {
            eUnread = 0,
            eRead = 1,
        }

        /// <summary>What was done with a message (the tools spell it in two ways).</summary>
        public enum MsgActionFlag
        {
            eNull = 0,
            eSent = 1,
            eDraft = 2,
        }

        public static DataSet McDomainSelectAll(SqlConnection conn)
        {
            return Fill(NewCommand(conn, null, "SELECT dm_id, dm_name, dm_desc, dm_default FROM McDomain ORDER BY dm_name"));
        }

        public static DataSet McDomainUserSelectByUser(SqlConnection conn, string user, string domain)
        {
            return Fill(NewCommand(conn, null,
                "SELECT u.du_id, u.du_userId, u.dm_id, u.du_password AS du_pwd FROM McDomainUser u, McDomain d WHERE u.dm_id = d.dm_id AND u.du_userId = @user AND d.dm_name = @domain",
                "@user", user, "@domain", domain));
        }

        public static DataSet McRsMailboxSelectByOwner(SqlConnection conn, Guid ownerId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT mb_id, mb_name, mb_resourceType FROM McRsMailBox WHERE mb_owner_id = @ownerId ORDER BY mb_name",
                "@ownerId", ownerId));
        }

        /// <summary>The mailboxes the user has rights on, with their ids as resourceId.</summary>
        public static DataSet McRsMailboxSelectByUser(SqlConnection conn, Guid duId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT r.mb_id AS resourceId, r.mb_name, a.rd_rights FROM McResourceDomainUser a, McRsMailBox r WHERE a.rs_id = r.mb_id AND a.du_id = @duId ORDER BY r.mb_name",
                "@duId", duId));
        }

        /// <summary>Adds a mailbox and its root folder, which takes the mailbox's name.</summary>
        public static Guid McRsMailboxInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int resourceType, int order)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McRsMailBox(mb_id, mb_owner_id, mb_name, mb_desc, mb_resourceType, mb_order, mb_usedSize) VALUES (@id, @ownerId, @name, @desc, @type, @order, 0)",
                "@id", id, "@ownerId", ownerId, "@name", name, "@desc", desc, "@type", resourceType, "@order", order).ExecuteNonQuery();
            McMailboxFolderInsert(conn, tran, id, name, Guid.Empty);
            return id;
        }

        public static void McResourceDomainUserInsert(SqlConnection conn, SqlTransaction tran, Guid duId, Guid rscId, int rights)
        {
            NewCommand(conn, tran,
                "DELETE FROM McResourceDomainUser WHERE du_id = @duId AND rs_id = @rscId "
                + "INSERT INTO McResourceDomainUser(du_id, rs_id, rd_rights) VALUES (@duId, @rscId, @rights)",
                "@duId", duId, "@rscId", rscId, "@rights", rights).ExecuteNonQuery();
        }

        public static DataSet McMailboxFolderSelectByMbId(SqlConnection conn, Guid mbId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT md_id, mb_id, md_name, md_parent FROM McMailboxFolder WHERE mb_id = @mbId",
                "@mbId", mbId));
        }

        public static DataSet McMailboxFolderSelectById(SqlConnection conn, Guid mdId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT md_id, mb_id, md_name, md_parent FROM McMailboxFolder WHERE md_id = @mdId",
                "@mdId", mdId));
        }

        public static Guid McMailboxFolderInsert(SqlConnection conn, SqlTransaction tran, Guid mbId, string name, Guid parentId)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McMailboxFolder(md_id, mb_id, md_name, md_parent) VALUES (@id, @mbId, @name, @parentId)",
                "@id", id, "@mbId", mbId, "@name", name, "@parentId", parentId).ExecuteNonQuery();
            return id;
        }

        internal static void McMailboxMsgInsert(SqlConnection conn, SqlTransaction tran, Guid id, Guid folderId, Guid fgId,
            string subject, string fromName, string fromAddr, string sentTo, DateTime sentTime, DateTime rsTime, long size,
            MsgNewFlag newFlag, MsgActionFlag actionFlag, string searchText)
        {
            NewCommand(conn, tran,
                "INSERT INTO McMailboxMsg(mm_id, md_id, fg_id, mm_subject, mm_fromName, mm_fromAddr, mm_sentTo, mm_sentTime, mm_rsTime, mm_size, mm_newFlag, mm_actionFlag, mm_searchText) "
                + "VALUES (@id, @folderId, @fgId, @subject, @fromName, @fromAddr, @sentTo, @sentTime, @rsTime, @size, @newFlag, @actionFlag, @searchText)",
                "@id", id, "@folderId", folderId, "@fgId", fgId, "@subject", subject, "@fromName", fromName, "@fromAddr", fromAddr,
                "@sentTo", sentTo, "@sentTime", sentTime, "@rsTime", rsTime, "@size", size, "@newFlag", (int)newFlag,
                "@actionFlag", (int)actionFlag, "@searchText", searchText).ExecuteNonQuery();
            NewCommand(conn, tran,
                "UPDATE McRsMailBox SET mb_usedSize = mb_usedSize + @size WHERE mb_id = (SELECT mb_id FROM McMailboxFolder WHERE md_id = @folderId)",
                "@size", size, "@folderId", folderId).ExecuteNonQuery();
        }

        public static DataSet McMailboxMsgSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null,
                "SELECT mm_id, md_id, fg_id, mm_subject, mm_fromName, mm_fromAddr, mm_sentTo, mm_sentTime, mm_rsTime, mm_size FROM McMailboxMsg WHERE mm_id = @id",
                "@id", id));
        }

        /// <summary>Deletes the message row and takes its size off its mailbox.</summary>
        public static void McMailboxMsgDeleteEx(SqlConnection conn, Guid id)
        {
            NewCommand(conn, null,
                "UPDATE McRsMailBox SET mb_usedSize = mb_usedSize - (SELECT mm_size FROM McMailboxMsg WHERE mm_id = @id) "
                + "WHERE mb_id = (SELECT f.mb_id FROM McMailboxFolder f, McMailboxMsg m WHERE f.md_id = m.md_id AND m.mm_id = @id)",
                "@id", id).ExecuteNonQuery();
            NewCommand(conn, null, "DELETE FROM McMailboxMsg WHERE mm_id = @id", "@id", id).ExecuteNonQuery();
        }
    }
}
