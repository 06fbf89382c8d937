using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Accounts, their details and referees, access groups and the rights on resources.</summary>
    public static partial class Mcsp
    {
        [Flags]
        public enum UserStatusFlag
        {
            Normal = 1,
            Suspended = 2,
            NoPasswordAge = 4,
            OnlyOutgoingMail = 8,
            Retired = 16,
        }

        [Flags]
        public enum UserEtcFlag
        {
            None = 0,
            Block = 1,
        }

        /// <summary>A domain's limits with what its accounts use (-1 = no limit; sizes in bytes).</summary>
        public static DataSet McDomainGetPermitInfo(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT d.dm_maxuser, (SELECT COUNT(*) FROM McDomainUser u WHERE u.dm_id = d.dm_id) AS dm_sumuser, "
                + "d.dm_maxmbox, CAST((SELECT ISNULL(SUM(u.du_maxMbox), 0) FROM McDomainUser u WHERE u.dm_id = d.dm_id) AS bigint) AS dm_summbox, "
                + "d.dm_maxfbox, CAST((SELECT ISNULL(SUM(u.du_maxFbox), 0) FROM McDomainUser u WHERE u.dm_id = d.dm_id) "
                + "+ (SELECT ISNULL(SUM(f.fb_maxSize), 0) FROM McRsFilebox f WHERE f.fb_owner_id = d.dm_id AND f.fb_maxSize > 0) AS bigint) AS dm_sumfbox "
                + "FROM McDomain d WHERE d.dm_id = @dmId", "@dmId", dmId));
        }

        public static DataSet McDomainUserSelectAll(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT du_id, du_userId, ISNULL(du_name, '') AS du_name FROM McDomainUser WHERE dm_id = @dmId ORDER BY du_userId", "@dmId", dmId));
        }

        /// <summary>A domain's accounts for the list, with the size their mailboxes use.</summary>
        public static DataSet McDomainUserSelectAllEx(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT u.du_id, u.du_userId, ISNULL(u.du_name, '') AS du_name, u.du_forwardFlag AS du_forward, u.du_status, u.du_serviceFlag AS du_permitProtocol, "
                + "u.du_otpSecret, u.du_2ndUserId, ISNULL(u.du_password, '') AS du_pwd, u.du_pwdSetDate, "
                + "CAST((SELECT ISNULL(SUM(m.mb_usedSize), 0) FROM McRsMailBox m WHERE m.mb_owner_id = u.du_id) AS bigint) AS du_usedMboxSize, "
                + "u.du_maxMbox AS du_permitMboxSize, u.du_etcflag FROM McDomainUser u WHERE u.dm_id = @dmId ORDER BY u.du_userId", "@dmId", dmId));
        }

        public static void McDomainUserDelete(SqlConnection conn, Guid duId)
        {
            SqlCommand cmd = NewCommand(conn, null, "McDomainUserDelete", "@Id", duId);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.ExecuteNonQuery();
            NewCommand(conn, null, "DELETE FROM McDomainUserInfo WHERE du_id = @id DELETE FROM McResourceAccessGroup WHERE rs_id = @id", "@id", duId).ExecuteNonQuery();
        }

        public static void McDomainUserUpdate(SqlConnection conn, SqlTransaction tran, Guid duId, string name, string pwd, int status, int forwardFlag,
            string forwardList, bool useSignature, SqlString textSignature, SqlString htmlSignature, long maxMbox, int spamFlag, int serviceFlag,
            long maxFbox, int imapClient, int etcFlag, int maxSentDaily)
        {
            NewCommand(conn, tran,
                "UPDATE McDomainUser SET du_pwdSetDate = CASE WHEN du_password = @pwd THEN du_pwdSetDate ELSE GETUTCDATE() END, du_name = @name, du_password = @pwd, "
                + "du_status = @status, du_forwardFlag = @fwd, du_forwardList = @fwdList, du_useSignature = @useSig, du_textSignature = @textSig, "
                + "du_htmlSignature = @htmlSig, du_maxMbox = @maxMbox, du_spamFlag = @spam, du_serviceFlag = @svc, du_maxFbox = @maxFbox, "
                + "du_imapclient = @client, du_etcflag = @etc, du_permitSentDaily = @sent WHERE du_id = @id",
                "@id", duId, "@name", name, "@pwd", pwd, "@status", status, "@fwd", forwardFlag, "@fwdList", forwardList, "@useSig", useSignature,
                "@textSig", textSignature.IsNull ? null : textSignature.Value, "@htmlSig", htmlSignature.IsNull ? null : htmlSignature.Value,
                "@maxMbox", maxMbox, "@spam", spamFlag, "@svc", serviceFlag, "@maxFbox", maxFbox, "@client", imapClient, "@etc", etcFlag,
                "@sent", maxSentDaily).ExecuteNonQuery();
        }

        /// <summary>The account's mailbox quota and the size its mailboxes use, in bytes.</summary>
        public static void McDomainUserGetMailboxUsage(SqlConnection conn, Guid duId, out long max, out long used)
        {
            DataRow row = Fill(NewCommand(conn, null,
                "SELECT u.du_maxMbox, CAST((SELECT ISNULL(SUM(m.mb_usedSize), 0) FROM McRsMailBox m WHERE m.mb_owner_id = u.du_id) AS bigint) "
                + "FROM McDomainUser u WHERE u.du_id = @id", "@id", duId)).Tables[0].Rows[0];
            max = (long)row[0];
            used = (long)row[1];
        }

        /// <summary>The account's file box quota and the size its file boxes use, in bytes.</summary>
        public static void McDomainUserGetFileboxUsage(SqlConnection conn, Guid duId, out long max, out long used)
        {
            DataRow row = Fill(NewCommand(conn, null,
                "SELECT u.du_maxFbox, CAST((SELECT ISNULL(SUM(f.fb_usedSize), 0) FROM McRsFilebox f WHERE f.fb_owner_id = u.du_id) AS bigint) "
                + "FROM McDomainUser u WHERE u.du_id = @id", "@id", duId)).Tables[0].Rows[0];
            max = (long)row[0];
            used = (long)row[1];
        }

        /// <summary>True when an account of the domain has the id as its id or second id.</summary>
        public static bool McDomainUserExistAccount(SqlConnection conn, Guid dmId, string userId)
        {
            return Convert.ToInt32(NewCommand(conn, null,
                "SELECT COUNT(*) FROM McDomainUser WHERE dm_id = @dmId AND (du_userId = @uid OR du_2ndUserId = @uid)",
                "@dmId", dmId, "@uid", userId).ExecuteScalar()) > 0;
        }

        public static bool McMailingListExistAccount(SqlConnection conn, Guid dmId, string mailId)
        {
            return Convert.ToInt32(NewCommand(conn, null, "SELECT COUNT(*) FROM McMailingList WHERE dm_id = @dmId AND ml_mailId = @id",
                "@dmId", dmId, "@id", mailId).ExecuteScalar()) > 0;
        }

        public static void McDomainUserUpdate2ndUserId(SqlConnection conn, SqlTransaction tran, Guid duId, string secondId)
        {
            NewCommand(conn, tran, "UPDATE McDomainUser SET du_2ndUserId = @id2 WHERE du_id = @id", "@id", duId, "@id2", secondId).ExecuteNonQuery();
        }

        public static void McDomainUserDisplayNameUpdate(SqlConnection conn, SqlTransaction tran, Guid duId, string name)
        {
            NewCommand(conn, tran, "UPDATE McDomainUser SET du_name = @name WHERE du_id = @id", "@id", duId, "@name", name).ExecuteNonQuery();
        }

        /// <summary>The account's referees: the ids of column 0.</summary>
        public static DataSet McRefereeSelectByOwner(SqlConnection conn, Guid dmId, string userId)
        {
            return Fill(NewCommand(conn, null, "SELECT rf_userId FROM McReferee WHERE dm_id = @dmId AND rf_owner = @uid ORDER BY rf_userId",
                "@dmId", dmId, "@uid", userId));
        }

        public static void McRefereeInsert(SqlConnection conn, SqlTransaction tran, Guid dmId, string userId, string refereeId)
        {
            NewCommand(conn, tran, "INSERT INTO McReferee(dm_id, rf_owner, rf_userId) VALUES (@dmId, @uid, @ref)",
                "@dmId", dmId, "@uid", userId, "@ref", refereeId).ExecuteNonQuery();
        }

        public static void McRefereeDelete(SqlConnection conn, SqlTransaction tran, Guid dmId, string userId)
        {
            NewCommand(conn, tran, "DELETE FROM McReferee WHERE dm_id = @dmId AND rf_owner = @uid", "@dmId", dmId, "@uid", userId).ExecuteNonQuery();
        }

        /// <summary>The details of an account; picturelen is the photo's size in bytes.</summary>
        public static DataSet McDomainUserInfoSelectById(SqlConnection conn, Guid duId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT du_firstname, du_lastname, du_memo, du_home_zipcode, du_home_country, du_home_state, du_home_city, du_home_street, du_home_phone, "
                + "du_home_mobile, du_job_company, du_job_zipcode, du_job_country, du_job_state, du_job_city, du_job_street, du_job_department, du_job_title, "
                + "du_job_phone, du_job_fax, du_job_webpage, CAST(DATALENGTH(du_picture) AS int) AS picturelen FROM McDomainUserInfo WHERE du_id = @id", "@id", duId));
        }

        /// <summary>The photo of an account; null when it has none.</summary>
        public static byte[] McDomainUserInfoSelectPicture(SqlConnection conn, Guid duId)
        {
            return NewCommand(conn, null, "SELECT du_picture FROM McDomainUserInfo WHERE du_id = @id", "@id", duId).ExecuteScalar() as byte[];
        }

        /// <summary>
        /// Writes an account's details (the strings in the callers' order; the ones this table does
        /// not keep are left out) and sets the photo to the given bytes; picturePtr gets the photo's
        /// text pointer, for UPDATETEXT to write the rest.
        /// </summary>
        public static void McDomainUserInfoUpdate(SqlConnection conn, SqlTransaction tran, Guid duId, string first, string last, string middle,
            string display, string nick, string title, string homeStreet, string homeCity, string homeZip, string homeState, string homeCountry,
            string homePhone, string homeFax, string homeMobile, string homePage, string jobStreet, string jobCity, string jobZip, string jobState,
            string jobCountry, string jobPage, string jobPhone, string jobFax, string jobMobile, string jobCompany, string jobTitle, string jobDept,
            string picture, string memo, ref SqlBinary picturePtr)
        {
            NewCommand(conn, tran,
                "IF NOT EXISTS (SELECT * FROM McDomainUserInfo WHERE du_id = @id) INSERT INTO McDomainUserInfo(du_id) VALUES (@id) "
                + "UPDATE McDomainUserInfo SET du_firstname = @first, du_lastname = @last, du_memo = @memo, du_home_zipcode = @hZip, du_home_country = @hCountry, "
                + "du_home_state = @hState, du_home_city = @hCity, du_home_street = @hStreet, du_home_phone = @hPhone, du_home_mobile = @hMobile, "
                + "du_job_company = @jCompany, du_job_zipcode = @jZip, du_job_country = @jCountry, du_job_state = @jState, du_job_city = @jCity, "
                + "du_job_street = @jStreet, du_job_department = @jDept, du_job_title = @jTitle, du_job_phone = @jPhone, du_job_fax = @jFax, "
                + "du_job_webpage = @jPage, du_picture = CAST(@picture AS varbinary(max)) WHERE du_id = @id",
                "@id", duId, "@first", first, "@last", last, "@memo", memo, "@hZip", homeZip, "@hCountry", homeCountry, "@hState", homeState,
                "@hCity", homeCity, "@hStreet", homeStreet, "@hPhone", homePhone, "@hMobile", homeMobile, "@jCompany", jobCompany, "@jZip", jobZip,
                "@jCountry", jobCountry, "@jState", jobState, "@jCity", jobCity, "@jStreet", jobStreet, "@jDept", jobDept, "@jTitle", jobTitle,
                "@jPhone", jobPhone, "@jFax", jobFax, "@jPage", jobPage, "@picture", System.Text.Encoding.ASCII.GetBytes(picture)).ExecuteNonQuery();
            picturePtr = new SqlBinary((byte[])NewCommand(conn, tran, "SELECT TEXTPTR(du_picture) FROM McDomainUserInfo WHERE du_id = @id", "@id", duId).ExecuteScalar());
        }

        public static DataSet McAccessGroupSelectById(SqlConnection conn, Guid agId)
        {
            return Fill(NewCommand(conn, null, "SELECT ag_id, dm_id, ag_name, ISNULL(ag_desc, '') AS ag_desc, ag_type FROM McAccessGroup WHERE ag_id = @id", "@id", agId));
        }

        public static DataSet McAccessGroupSelectByDomain(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT ag_id, ag_name, ISNULL(ag_desc, '') AS ag_desc, ag_type, (SELECT COUNT(*) FROM McAccessGroupUser u WHERE u.ag_id = g.ag_id) AS ag_count "
                + "FROM McAccessGroup g WHERE dm_id = @dmId ORDER BY ag_type, ag_name", "@dmId", dmId));
        }

        /// <summary>Adds a group an administrator makes (AccessGroupType.Individual).</summary>
        public static Guid McAccessGroupInsert(SqlConnection conn, SqlTransaction tran, Guid dmId, string name, string desc)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran, "INSERT INTO McAccessGroup(ag_id, dm_id, ag_name, ag_desc, ag_type) VALUES (@id, @dmId, @name, @desc, @type)",
                "@id", id, "@dmId", dmId, "@name", name, "@desc", desc, "@type", (int)AccessGroupType.Individual).ExecuteNonQuery();
            return id;
        }

        public static void McAccessGroupUpdate(SqlConnection conn, SqlTransaction tran, Guid agId, string name, string desc)
        {
            NewCommand(conn, tran, "UPDATE McAccessGroup SET ag_name = @name, ag_desc = @desc WHERE ag_id = @id",
                "@id", agId, "@name", name, "@desc", desc).ExecuteNonQuery();
        }

        /// <summary>Deletes a group with its members and its rights on resources.</summary>
        public static void McAccessGroupDelete(SqlConnection conn, SqlTransaction tran, Guid agId)
        {
            NewCommand(conn, tran, "DELETE FROM McAccessGroupUser WHERE ag_id = @id DELETE FROM McResourceAccessGroup WHERE ag_id = @id "
                + "DELETE FROM McAccessGroup WHERE ag_id = @id", "@id", agId).ExecuteNonQuery();
        }

        public static DataSet McAccessGroupUserSelectByGroup(SqlConnection conn, Guid agId, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT u.du_id, u.du_userId, ISNULL(u.du_name, '') AS du_name FROM McDomainUser u, McAccessGroupUser g "
                + "WHERE u.du_id = g.du_id AND g.ag_id = @agId AND u.dm_id = @dmId ORDER BY u.du_userId", "@agId", agId, "@dmId", dmId));
        }

        public static void McAccessGroupUserDelete(SqlConnection conn, SqlTransaction tran, Guid agId, Guid duId)
        {
            NewCommand(conn, tran, "DELETE FROM McAccessGroupUser WHERE ag_id = @agId AND du_id = @duId", "@agId", agId, "@duId", duId).ExecuteNonQuery();
        }

        /// <summary>The groups with rights on a resource (accessFlag).</summary>
        public static DataSet McResourceAccessGroupSelectByResource(SqlConnection conn, Guid rsId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT g.ag_id, g.ag_name, r.ra_rights AS accessFlag FROM McAccessGroup g, McResourceAccessGroup r WHERE g.ag_id = r.ag_id AND r.rs_id = @rsId ORDER BY g.ag_name",
                "@rsId", rsId));
        }

        /// <summary>The accounts with rights of their own on a resource (accessFlag).</summary>
        public static DataSet McResourceDomainUserSelectByResource(SqlConnection conn, Guid rsId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT u.du_id, u.du_userId, ISNULL(u.du_name, '') AS du_name, r.rd_rights AS accessFlag FROM McDomainUser u, McResourceDomainUser r "
                + "WHERE u.du_id = r.du_id AND r.rs_id = @rsId ORDER BY u.du_userId", "@rsId", rsId));
        }

        public static void McResourceAccessGroupInsert(SqlConnection conn, SqlTransaction tran, Guid agId, Guid rsId, int rights)
        {
            NewCommand(conn, tran, "DELETE FROM McResourceAccessGroup WHERE ag_id = @agId AND rs_id = @rsId "
                + "INSERT INTO McResourceAccessGroup(ag_id, rs_id, ra_rights) VALUES (@agId, @rsId, @rights)",
                "@agId", agId, "@rsId", rsId, "@rights", rights).ExecuteNonQuery();
        }

        public static void McResourceAccessGroupDelete(SqlConnection conn, SqlTransaction tran, Guid agId, Guid rsId)
        {
            NewCommand(conn, tran, "DELETE FROM McResourceAccessGroup WHERE ag_id = @agId AND rs_id = @rsId", "@agId", agId, "@rsId", rsId).ExecuteNonQuery();
        }

        public static void McResourceDomainUserDelete(SqlConnection conn, SqlTransaction tran, Guid duId, Guid rsId)
        {
            NewCommand(conn, tran, "DELETE FROM McResourceDomainUser WHERE du_id = @duId AND rs_id = @rsId", "@duId", duId, "@rsId", rsId).ExecuteNonQuery();
        }
    }
}
