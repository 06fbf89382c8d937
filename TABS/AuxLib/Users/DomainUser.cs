using System;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.AuxLib.Users
{
    /// <summary>
    /// Creates mail accounts the way the admin site does: the account, its five mailboxes, an
    /// address book, two fileboxes and a calendar, all in one transaction.
    /// </summary>
    public class DomainUser
    {
        private const int FullRights = 0x0FFFFFFF;
        private readonly string _connString;

        public DomainUser(string connString)
        {
            _connString = connString;
        }

        /// <summary>The domain's access group for plain users; Guid.Empty when it has none.</summary>
        public Guid GetDomainUsersAccessGroup(Guid dmId)
        {
            using (SqlConnection conn = new SqlConnection(_connString))
            {
                conn.Open();
                object id = new SqlCommand("SELECT ag_id FROM McAccessGroup WHERE dm_id = @dmId AND ag_type = @type", conn)
                {
                    Parameters = { new SqlParameter("@dmId", dmId), new SqlParameter("@type", (int)Mcsp.AccessGroupType.DomainUser) }
                }.ExecuteScalar();
                return id == null ? Guid.Empty : (Guid)id;
            }
        }

        /// <summary>
        /// Adds the account with its mailboxes and other resources, in the group when one is
        /// given. Returns its id, or Guid.Empty when the domain has the user already.
        /// </summary>
        public Guid CreateUser(Guid dmId, string user, string alias, string pwd, Mcsp.UserForwardFlag forwardFlag, string forwardList,
            Mcsp.UserSpamFlag spamFlag, Mcsp.UserServiceFlag serviceFlag, long maxMbox, long maxFbox, Guid group)
        {
            using (SqlConnection conn = new SqlConnection(_connString))
            {
                conn.Open();
                SqlCommand exists = new SqlCommand("SELECT COUNT(*) FROM McDomainUser WHERE dm_id = @dmId AND du_userId = @user", conn);
                exists.Parameters.AddWithValue("@dmId", dmId);
                exists.Parameters.AddWithValue("@user", user);
                if ((int)exists.ExecuteScalar() > 0)
                {
                    return Guid.Empty;
                }

                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    Guid duId = Mcsp.McDomainUserInsert(conn, tran, dmId, user, alias, pwd, 0, (int)forwardFlag, forwardList,
                        maxMbox, (int)spamFlag, (int)serviceFlag, maxFbox);
                    if (group != Guid.Empty)
                    {
                        Mcsp.McAccessGroupUserInsert(conn, tran, group, duId);
                    }
                    string[] mailboxes = { "mcInbox", "mcSent", "mcTemp", "mcSpam", "mcTrash" };
                    for (int i = 0; i < mailboxes.Length; i++)
                    {
                        Grant(conn, tran, duId, Mcsp.McRsMailboxInsert(conn, tran, duId, mailboxes[i], "", (int)Mcsp.ResourceType.Mailbox, i + 1));
                    }
                    Grant(conn, tran, duId, Mcsp.McRsAddressBookInsert(conn, tran, duId, "Private address book", "", 1));
                    Grant(conn, tran, duId, Mcsp.McRsFileboxInsert(conn, tran, duId, "Private filebox", "", 1, -1, 0, "", 0));
                    Grant(conn, tran, duId, Mcsp.McRsFileboxInsert(conn, tran, duId, "Guest filebox", "", 1, -1, 0, "", 0));
                    Grant(conn, tran, duId, Mcsp.McRsCalendarInsert(conn, tran, duId, "Private calendar", "", 1));
                    tran.Commit();
                    return duId;
                }
                catch
                {
                    tran.Rollback();
                    throw;
                }
            }
        }

        private static void Grant(SqlConnection conn, SqlTransaction tran, Guid duId, Guid resourceId)
        {
            Mcsp.McResourceDomainUserInsert(conn, tran, duId, resourceId, FullRights);
        }
    }
}
