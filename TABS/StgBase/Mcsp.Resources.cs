using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>
    /// A domain's shared resources (owner = the domain): address books, calendars, file boxes,
    /// boards, and its mailing lists.
    /// </summary>
    public static partial class Mcsp
    {
        [Flags]
        public enum RsAddressBookFlag
        {
            IsSyncLdap = 1,
        }

        [Flags]
        public enum BoardFlag
        {
            PushRss = 1,
        }

        /// <summary>The admin log's operation for changes (the log viewer knows 1, 2, 3 and 9).</summary>
        public enum AdminLogType
        {
            ResourceChange = 9,
        }

        public enum AdminAccessType
        {
            MailingModify = 9,
        }

        private static void Delete(SqlConnection conn, string sql, Guid id)
        {
            bool open = conn.State == ConnectionState.Open;
            if (!open) conn.Open();
            try
            {
                NewCommand(conn, null, sql + " DELETE FROM McResourceAccessGroup WHERE rs_id = @id DELETE FROM McResourceDomainUser WHERE rs_id = @id", "@id", id).ExecuteNonQuery();
            }
            finally
            {
                if (!open) conn.Close();
            }
        }

        public static DataSet McRsAddressBookSelectById(SqlConnection conn, Guid abId)
        {
            return Fill(NewCommand(conn, null, "SELECT ab_id, ab_name, ISNULL(ab_desc, '') AS ab_desc, ab_flag, ab_order FROM McRsAddressBook WHERE ab_id = @id", "@id", abId));
        }

        public static DataSet McRsAddressBookSelectByOwner(SqlConnection conn, Guid ownerId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT ab_id, ab_name, ISNULL(ab_desc, '') AS ab_desc, ISNULL(ab_flag, 0) AS ab_flag, ab_order FROM McRsAddressBook WHERE ab_owner_id = @id ORDER BY ab_order, ab_name", "@id", ownerId));
        }

        /// <summary>Adds an address book of the resource type (the owner tells which) with its flag (RsAddressBookFlag).</summary>
        public static Guid McRsAddressBookInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int resourceType, int flag)
        {
            return McRsAddressBookInsert(conn, tran, ownerId, name, desc, resourceType, flag, 0);
        }

        public static Guid McRsAddressBookInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int resourceType, int flag, int order)
        {
            Guid id = McRsAddressBookInsert(conn, tran, ownerId, name, desc, order);
            NewCommand(conn, tran, "UPDATE McRsAddressBook SET ab_flag = @flag WHERE ab_id = @id", "@id", id, "@flag", flag).ExecuteNonQuery();
            return id;
        }

        public static void McRsAddressBookUpdate(SqlConnection conn, SqlTransaction tran, Guid abId, string name, string desc)
        {
            NewCommand(conn, tran, "UPDATE McRsAddressBook SET ab_name = @name, ab_desc = @desc WHERE ab_id = @id", "@id", abId, "@name", name, "@desc", desc).ExecuteNonQuery();
        }

        public static void McRsAddressBookUpdate(SqlConnection conn, SqlTransaction tran, Guid abId, string name, string desc, int flag)
        {
            NewCommand(conn, tran, "UPDATE McRsAddressBook SET ab_name = @name, ab_desc = @desc, ab_flag = @flag WHERE ab_id = @id",
                "@id", abId, "@name", name, "@desc", desc, "@flag", flag).ExecuteNonQuery();
        }

        public static void McRsAddressBookUpdate(SqlConnection conn, SqlTransaction tran, Guid abId, string name, string desc, int flag, int order)
        {
            NewCommand(conn, tran, "UPDATE McRsAddressBook SET ab_name = @name, ab_desc = @desc, ab_flag = @flag, ab_order = @order WHERE ab_id = @id",
                "@id", abId, "@name", name, "@desc", desc, "@flag", flag, "@order", order).ExecuteNonQuery();
        }

        public static void McRsAddressBookDelete(SqlConnection conn, Guid abId)
        {
            Delete(conn, "DELETE FROM McRsAddressBook WHERE ab_id = @id", abId);
        }

        public static DataSet McRsCalendarSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT cl_id AS c_id, cl_name AS c_name, ISNULL(cl_desc, '') AS c_desc, cl_order AS c_order FROM McRsCalendar WHERE cl_id = @id", "@id", id));
        }

        public static DataSet McRsCalendarSelectByOwner(SqlConnection conn, Guid ownerId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT cl_id AS c_id, cl_name AS c_name, ISNULL(cl_desc, '') AS c_desc, cl_order AS c_order FROM McRsCalendar WHERE cl_owner_id = @id ORDER BY cl_order, cl_name", "@id", ownerId));
        }

        /// <summary>Adds a calendar of the resource type (the owner tells which) at the display order.</summary>
        public static Guid McRsCalendarInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int resourceType, int order)
        {
            return McRsCalendarInsert(conn, tran, ownerId, name, desc, order);
        }

        public static void McRsCalendarUpdate(SqlConnection conn, SqlTransaction tran, Guid id, string name, string desc)
        {
            NewCommand(conn, tran, "UPDATE McRsCalendar SET cl_name = @name, cl_desc = @desc WHERE cl_id = @id", "@id", id, "@name", name, "@desc", desc).ExecuteNonQuery();
        }

        public static void McRsCalendarUpdate(SqlConnection conn, SqlTransaction tran, Guid id, string name, string desc, int order)
        {
            NewCommand(conn, tran, "UPDATE McRsCalendar SET cl_name = @name, cl_desc = @desc, cl_order = @order WHERE cl_id = @id",
                "@id", id, "@name", name, "@desc", desc, "@order", order).ExecuteNonQuery();
        }

        public static void McRsCalendarDelete(SqlConnection conn, Guid id)
        {
            Delete(conn, "DELETE FROM McRsCalendar WHERE cl_id = @id", id);
        }

        public static DataSet McRsFileboxSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT fb_id, fb_name, ISNULL(fb_desc, '') AS fb_desc, fb_maxSize, fb_order, fb_usedSize FROM McRsFilebox WHERE fb_id = @id", "@id", id));
        }

        public static DataSet McRsFileboxSelectByOwner(SqlConnection conn, Guid ownerId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT fb_id, fb_name, ISNULL(fb_desc, '') AS fb_desc, fb_maxSize, fb_order, fb_usedSize FROM McRsFilebox WHERE fb_owner_id = @id ORDER BY fb_order, fb_name", "@id", ownerId));
        }

        /// <summary>Adds a file box of the resource type (the owner tells which) at the display order.</summary>
        public static Guid McRsFileboxInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int resourceType,
            long maxSize, int flag, string password, long usedSize, int order)
        {
            return McRsFileboxInsert(conn, tran, ownerId, name, desc, order, maxSize, flag, password, usedSize);
        }

        public static void McRsFileboxUpdate(SqlConnection conn, SqlTransaction tran, Guid id, string name, string desc, long maxSize, int flag, string password, int usedSize)
        {
            NewCommand(conn, tran, "UPDATE McRsFilebox SET fb_name = @name, fb_desc = @desc, fb_maxSize = @max, fb_flag = @flag, fb_password = @pwd WHERE fb_id = @id",
                "@id", id, "@name", name, "@desc", desc, "@max", maxSize, "@flag", flag, "@pwd", password).ExecuteNonQuery();
        }

        public static void McRsFileboxUpdate(SqlConnection conn, SqlTransaction tran, Guid id, string name, string desc, long maxSize, int flag, string password, int usedSize, int order)
        {
            McRsFileboxUpdate(conn, tran, id, name, desc, maxSize, flag, password, usedSize);
            NewCommand(conn, tran, "UPDATE McRsFilebox SET fb_order = @order WHERE fb_id = @id", "@id", id, "@order", order).ExecuteNonQuery();
        }

        public static void McRsFileboxDelete(SqlConnection conn, Guid id)
        {
            Delete(conn, "DELETE FROM McFileBoxFile WHERE fd_id IN (SELECT fd_id FROM McFileBoxFolder WHERE fb_id = @id) "
                + "DELETE FROM McFileBoxFolder WHERE fb_id = @id DELETE FROM McRsFilebox WHERE fb_id = @id", id);
        }

        private const string BoardColumns = "b_id, b_name, ISNULL(b_desc, '') AS b_desc, b_order, b_flag, b_foldername, b_boardType, "
            + "CAST((SELECT ISNULL(SUM(f.bf_size), 0) FROM McBoardFile f, McBoardThread t WHERE f.bt_id = t.bt_id AND t.b_id = McRsBoard.b_id) AS bigint) AS b_usedSize";

        public static DataSet McRsBoardSelectById(SqlConnection conn, Guid id)
        {
            return Fill(NewCommand(conn, null, "SELECT " + BoardColumns + " FROM McRsBoard WHERE b_id = @id", "@id", id));
        }

        public static DataSet McRsBoardSelectByOwner(SqlConnection conn, Guid ownerId)
        {
            return Fill(NewCommand(conn, null, "SELECT " + BoardColumns + " FROM McRsBoard WHERE b_owner_id = @id ORDER BY b_order, b_name", "@id", ownerId));
        }

        /// <summary>Adds a board of the resource type (the owner tells which): its kind (Board.BoardType), flag (BoardFlag) and order.</summary>
        public static Guid McRsBoardInsert(SqlConnection conn, SqlTransaction tran, Guid ownerId, string name, string desc, int resourceType, int boardType, int flag, int order)
        {
            return McRsBoardInsert2(conn, tran, ownerId, null, name, desc, resourceType, boardType, flag, order);
        }

        /// <summary>As McRsBoardInsert, with the folder its files are kept in.</summary>
        public static Guid McRsBoardInsert2(SqlConnection conn, SqlTransaction tran, Guid ownerId, string folder, string name, string desc, int resourceType,
            int boardType, int flag, int order)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McRsBoard(b_id, b_owner_id, b_name, b_desc, b_order, b_flag, b_foldername, b_boardType) VALUES (@id, @owner, @name, @desc, @order, @flag, @folder, @type)",
                "@id", id, "@owner", ownerId, "@name", name, "@desc", desc, "@order", order, "@flag", flag, "@folder", folder, "@type", boardType).ExecuteNonQuery();
            return id;
        }

        public static void McRsBoardUpdate(SqlConnection conn, SqlTransaction tran, Guid id, string name, string desc, int flag, int order)
        {
            NewCommand(conn, tran, "UPDATE McRsBoard SET b_name = @name, b_desc = @desc, b_flag = @flag, b_order = @order WHERE b_id = @id",
                "@id", id, "@name", name, "@desc", desc, "@flag", flag, "@order", order).ExecuteNonQuery();
        }

        public static void McRsBoardUpdate2(SqlConnection conn, SqlTransaction tran, Guid id, string folder, string name, string desc, int flag, int order)
        {
            McRsBoardUpdate(conn, tran, id, name, desc, flag, order);
            NewCommand(conn, tran, "UPDATE McRsBoard SET b_foldername = @folder WHERE b_id = @id", "@id", id, "@folder", folder).ExecuteNonQuery();
        }

        /// <summary>Deletes a board with its posts, their files, subscriptions and rights.</summary>
        public static void McRsBoardDelete(SqlConnection conn, Guid id)
        {
            Delete(conn, "DELETE FROM McBoardFile WHERE bt_id IN (SELECT bt_id FROM McBoardThread WHERE b_id = @id) DELETE FROM McBoardThread WHERE b_id = @id "
                + "DELETE FROM McBoardSubscribe WHERE b_id = @id DELETE FROM McRsBoard WHERE b_id = @id", id);
        }

        public static DataSet McBoardSubscribeSelectByBoard(SqlConnection conn, Guid boardId)
        {
            return Fill(NewCommand(conn, null, "SELECT b_id, du_id FROM McBoardSubscribe WHERE b_id = @id", "@id", boardId));
        }

        public static void McBoardSubscribeDelete(SqlConnection conn, SqlTransaction tran, Guid boardId, Guid duId)
        {
            NewCommand(conn, tran, "DELETE FROM McBoardSubscribe WHERE b_id = @b AND du_id = @du", "@b", boardId, "@du", duId).ExecuteNonQuery();
        }

        /// <summary>The rights of an account on a resource: its own, or'ed with those of its groups.</summary>
        public static void McspGetAccessFlag(SqlConnection conn, Guid duId, Guid rsId, ref int flag)
        {
            flag = 0;
            foreach (DataRow row in Fill(NewCommand(conn, null,
                "SELECT rd_rights FROM McResourceDomainUser WHERE du_id = @du AND rs_id = @rs UNION ALL "
                + "SELECT r.ra_rights FROM McResourceAccessGroup r, McAccessGroupUser g WHERE r.ag_id = g.ag_id AND g.du_id = @du AND r.rs_id = @rs",
                "@du", duId, "@rs", rsId)).Tables[0].Rows)
            {
                flag |= Convert.ToInt32(row[0]);
            }
        }

        public static DataSet McMailingListSelectAll(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT ml_id, ml_mailId, ISNULL(ml_name, '') AS ml_name, ISNULL(ml_list, '') AS ml_list, ml_flag FROM McMailingList WHERE dm_id = @dm ORDER BY ml_mailId", "@dm", dmId));
        }

        public static DataSet McMailingListSelectById(SqlConnection conn, Guid mlId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT ml_id, ml_mailId, ISNULL(ml_name, '') AS ml_name, ISNULL(ml_list, '') AS ml_list, ml_flag FROM McMailingList WHERE ml_id = @id", "@id", mlId));
        }

        /// <summary>Adds a mailing list; list holds the members' addresses, each ended by ';'.</summary>
        public static Guid McMailingListInsert(SqlConnection conn, Guid dmId, string mailId, string name, string list)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, null, "INSERT INTO McMailingList(ml_id, dm_id, ml_mailId, ml_name, ml_list, ml_flag) VALUES (@id, @dm, @mail, @name, @list, 0)",
                "@id", id, "@dm", dmId, "@mail", mailId, "@name", name, "@list", list).ExecuteNonQuery();
            return id;
        }

        public static void McMailingListUpdate(SqlConnection conn, Guid mlId, string name, string list, int flag)
        {
            NewCommand(conn, null, "UPDATE McMailingList SET ml_name = @name, ml_list = @list, ml_flag = @flag WHERE ml_id = @id",
                "@id", mlId, "@name", name, "@list", list, "@flag", flag).ExecuteNonQuery();
        }

        public static void McMailingListDelete(SqlConnection conn, Guid mlId)
        {
            NewCommand(conn, null, "DELETE FROM McMailingList WHERE ml_id = @id", "@id", mlId).ExecuteNonQuery();
        }
    }
}
