/*
 * Reads mail-server settings and mailbox records through Mcsp database calls, and formats byte
 * counts for display. GetDomainUserId maps an address to a domain-user id, GetMailboxInfo uses
 * that id to find a named mailbox, and it then calls GetMailboxRootFolderId for that mailbox's top
 * folder.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using TABS.MailCarrier.StgBase;

namespace Microsoft.ManagementConsole.MceSnapin
{
    #region ArchiveUtil Class
    class ArchiveUtil
    {
        #region ArchiveUtil: ArchiveUtil
        public ArchiveUtil()
        {
        }
        #endregion

        #region ArchiveUtil: GlobalConfig
        /// <summary>
        /// Opens and always closes the connection itself. Any failure sets both outputs to the
        /// fallback pair, for example a port text like "abc" that int.Parse rejects.
        /// </summary>
        public void GetConnInfo(SqlConnection conn, out string serverIp, out int port)
        {
            try
            {
                conn.Open();

                Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);

                string value;
                Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out value);
                port = int.Parse(value);
            }
            catch
            {
                serverIp = "127.0.0.1";
                port = 19997;
            }
            finally
            {
                conn.Close();
            }
        }
        #endregion

        #region ArchiveUtil: MCS DB Info
        /// <summary>
        /// Returns Guid.Empty unless the address splits on '@' into exactly two parts and exactly
        /// one user row comes back; "a@b@c" splits into three parts.
        /// </summary>
        public Guid GetDomainUserId(SqlConnection conn, string mailAddress)
        {
            Guid duId = Guid.Empty;
            string[] ss = mailAddress.Split(new Char[] { '@' });
            if (ss.Length == 2)
            {
                DataSet ds;
                ds = Mcsp.McDomainUserSelectByUser(conn, ss[0], ss[1]);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    duId = McspUtil.GetScalarGuid(ds, "du_id");
                }
            }

            return duId;
        }

        /// <summary>
        /// The first row whose name matches exactly, case-sensitive, wins; with no match both
        /// outputs stay Guid.Empty.
        /// </summary>
        public void GetMailboxInfo(SqlConnection conn, Guid duId, string mboxName,
            out Guid mailboxId, out Guid folderId)
        {
            mailboxId = Guid.Empty;
            folderId = Guid.Empty;

            DataSet dsMbox = Mcsp.McRsMailboxSelectByOwner(conn, duId);
            foreach (DataRow row in dsMbox.Tables[0].Rows)
            {
                if ((string)row["mb_name"] == mboxName)
                {
                    mailboxId = (Guid)row["mb_id"];
                    folderId = GetMailboxRootFolderId(conn, mailboxId);
                    return;
                }
            }
        }

        public Guid GetMailboxRootFolderId(SqlConnection conn, Guid mailboxId)
        {
            DataTable dtFolders = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId).Tables[0];
            // The root is the single folder whose md_parent is Guid.Empty; zero or several such
            // rows give Guid.Empty.
            DataRow[] drFolders = dtFolders.Select(string.Format("md_parent='{0}'", Guid.Empty.ToString()));
            if (drFolders.Length == 1)
            {
                return (Guid)drFolders[0]["md_id"];
            }

            return Guid.Empty;
        }
        #endregion

        #region ArchiveUtil : GetFormattedFileSize
        public string GetFormattedFileSize(int fileSize)
        {
            if (fileSize == 0)
            {
                return "0KB";
            }
            else if (fileSize < 1024)
            {
                return "1KB";
            }
            else if (fileSize < 1048576)
            {
                // Integer division truncates, so 1536 bytes shows as "1KB"; from 1048576 up,
                // 1572864 bytes shows as "1.5MB".
                return String.Format("{0:N0}KB", fileSize / 1024);
            }
            else
            {
                return String.Format("{0:N1}MB", fileSize / 1048576.0);
            }
        }
        #endregion
    }
    #endregion
}
