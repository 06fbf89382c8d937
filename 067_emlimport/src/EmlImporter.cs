/*
 * Copies .eml files from a directory, and optionally its subdirectories, into one user's mailbox
 * folders in the mail store database. Initialize must run first: it reads the registry, builds
 * _connString and loads the impersonation credentials, and every later method depends on these.
 * Program then calls Impersonate, TestDatabase and Import in that order. Import resolves the user
 * and sets the read and action flags. ImportMailbox picks the target folder from a mailbox name or
 * a folder GUID, saves the top-level files, and walks subdirectories through one of two recursive
 * overloads. Those overloads share _mboxMsg, _newFlag and _actionFlag.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;

using Microsoft.Win32;
using System.Security.Principal;
using System.IO;
using System.Runtime.InteropServices;

using TABS.MailCarrier.WebSDK;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.AuxNet;


namespace emlimport
{
    class EmlImporter
    {
        const int LOGON_TYPE_INTERACTIVE = 2;
        const int LOGON_TYPE_PROVIDER_DEFAULT = 0;
        const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8; 

        /// <summary>
        /// Win32 logon used by Impersonate; on success accessToken receives a user token handle,
        /// which is wrapped in a WindowsIdentity.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(String userName, String domain, String passWord, int logonType, 
            int logonProvider, ref IntPtr accessToken);

        string _appPath;
		/// <summary>
		/// SqlClient-style connection string rebuilt by Initialize; it stays empty until then. Each
		/// connection opened in this class uses it, including the separate ones in CreateNewMailbox
		/// and CreateNewFolder.
		/// </summary>
		string _connString;
        /// <summary>
        /// Filled from the Impersonation registry value; while it is empty, Impersonate succeeds
        /// without logging on.
        /// </summary>
        string _impersonateAccount;
        string _impersonatePassword;

        /// <summary>
        /// Created once per Import call and handed to the MailboxMsg built in ImportMailbox.
        /// </summary>
        FileGroup _fileGroup;
        MailboxMsg _mboxMsg;
        /// <summary>
        /// Set by Import from the mailbox name and applied to every saved message, including those
        /// in subdirectories.
        /// </summary>
        Mcsp.MsgNewFlag _newFlag;
        Mcsp.MsgActionFlag _actionFlag;
        bool _travSubfolder;
        bool _createNewMailbox;
        bool _markUnread;
        /// <summary>
        /// When false, IsPassDate lets every file through and _passDate is never read.
        /// </summary>
        bool _datePass;
        DateTime _passDate;

        public bool TraverseSubFolder
        {
            get { return _travSubfolder; }
            set { _travSubfolder = value; }
        }
        public bool CreateNew
        {
            get { return _createNewMailbox; }
            set { _createNewMailbox = value; }
        }
        public bool MarkUnread
        {
            get { return _markUnread; }
            set { _markUnread = value; }
        }
        public bool DatePass
        {
            get { return _datePass; }
            set { _datePass = value; }
        }
        public DateTime PassDate
        {
            get { return _passDate; }
            set { _passDate = value; }
        }

        public EmlImporter()
        {
            _connString = "";
            _impersonateAccount = "";
            _impersonatePassword = "";
        }

        /// <summary>
        /// Returns true only when the registry holds a non-empty connection string. In that case it
        /// also rebuilds _connString and initializes the global config with it. A missing key or
        /// value returns false and leaves _connString empty.
        /// </summary>
        public bool Initialize()
        {
            string connString = "";
            string impersonate = "";

            // read registry
            using (RegistryKey rkey1 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7", false))
            {
                if (rkey1 != null)
                {
                    // The default value of the key; "as string" gives null when the value is
                    // missing or not a string.
                    _appPath = rkey1.GetValue("") as string;
                }
            }
            using (RegistryKey rkey2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System", false))
            {
                if (rkey2 != null)
                {
                    connString = (string) rkey2.GetValue("Conn String");
                    // A missing Impersonation value reads as "": nothing is impersonated.
                    impersonate = (string) rkey2.GetValue("Impersonation", "");
                }
            }

            // read connstring
            if (impersonate != "")
            {
                // The value must split into exactly two parts, "account;password". Anything else,
                // such as a password that itself contains ';', leaves both fields empty, so
                // nothing is impersonated.
                string[] impersonates = impersonate.Split(';');
                if (impersonates.Length == 2)
                {
                    _impersonateAccount = impersonates[0];
                    _impersonatePassword = impersonates[1];
                }
            }
            if (!string.IsNullOrEmpty(connString))
            {
                // reconstruct new connstring
                string provider = GetPropValue(connString, "Provider");
                // Keys are read by style: OLE DB names (Data Source, Initial Catalog, User ID,
                // Password) when Provider starts with SQLOLEDB, otherwise Server/Database/Uid/Pwd.
                // A missing Provider gives "" and so selects the second style. For example,
                // "Provider=SQLOLEDB.1;Data Source=db1;Initial Catalog=mail;User ID=u;Password=p"
                // becomes "Server=db1;Database=mail;UID=u;PWD=p". Missing keys produce empty
                // parts.
                string server;
                string database;
                string uid;
                string pwd;
                if (provider.StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
                {
                    server = GetPropValue(connString, "Data Source");
                    database = GetPropValue(connString, "Initial Catalog");
                    uid = GetPropValue(connString, "User ID");
                    pwd = GetPropValue(connString, "Password");
                }
                else
                {
                    server = GetPropValue(connString, "Server");
                    database = GetPropValue(connString, "Database");
                    uid = GetPropValue(connString, "Uid");
                    pwd = GetPropValue(connString, "Pwd");
                }
                _connString = string.Format("Server={0};Database={1};UID={2};PWD={3}", server, database, uid, pwd);

                // initialize MCSP
                GlobalConfig.Initialize(_connString, "", false);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens and closes one connection just to prove the server is reachable with _connString.
        /// Only SqlException is caught and reported as false; other exceptions reach the caller.
        /// </summary>
        public bool TestDatabase()
        {
            bool result = false;

            Console.Write("Testing database...");
            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                result = true;
                Console.WriteLine("OK");
            }
            catch (SqlException dbex)
            {
                Console.WriteLine("Database Error: {0}", dbex.Message);
            }
            finally
            {
                conn.Close();
            }

            return result;
        }

        /// <summary>
        /// Returns true when no account is configured or the logon succeeds. The domain is passed
        /// as null, so the account string alone names the user. The impersonation context returned
        /// by WindowsIdentity.Impersonate is not kept, so the thread stays impersonated for the
        /// rest of the run. That covers the database test and all file reads in Import.
        /// </summary>
        public bool Impersonate()
        {
            bool result = false;
            if (_impersonateAccount != "")
            {
                Console.Write("Impersonate to {0}...", _impersonateAccount);
                IntPtr hUser = IntPtr.Zero;
                if (LogonUser(_impersonateAccount, null, _impersonatePassword, LOGON32_LOGON_NETWORK_CLEARTEXT, 
                    LOGON_TYPE_PROVIDER_DEFAULT, ref hUser))
                {
                    WindowsIdentity _identity = new WindowsIdentity(hUser);
                    _identity.Impersonate();
                    Console.WriteLine("OK");
                    result = true;
                }
                else
                {
                    Console.WriteLine("Error: cannot impersonate to {0}.", _impersonateAccount);
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the text after the first case-insensitive "name=" up to the next ';' or the end,
        /// or "" when absent. For example, "Server=db1;Database=mail" with name "Database" gives
        /// "mail". The match is not tied to the start of a key, so "Server" would also match inside
        /// "MyServer=x".
        /// </summary>
        private string GetPropValue(string source, string name)
        {
            string val = "";
            string pat = name + @"=([^;]*);{0,1}";
            Regex regex = new Regex(pat, RegexOptions.IgnoreCase);

            // Match the regular expression pattern against a text string.
            Match m = regex.Match(source);
            if (m.Success)
            {
                val = m.Groups[1].ToString();
            }
            return val;
        }

        /// <summary>
        /// Uses one connection for all lookups and closes it in finally. Errors are printed rather
        /// than rethrown, so the caller cannot tell success from failure.
        /// </summary>
        public void Import(string mailAddress, string emlFolder, string mboxName)
        {
            SqlConnection conn = new SqlConnection(_connString);

            try
            {
                // Created before the connection opens; ImportMailbox passes it on to the
                // MailboxMsg it creates.
                _fileGroup = new FileGroup(_connString, "");

                conn.Open();

                // get domain user id
                Guid duId = GetDomainUserId(conn, mailAddress);

                // Only mcSent and mcTemp force a read state with a sent or draft action. Every
                // other name, including custom mailboxes and folder GUIDs, follows -u. The
                // comparison is case-sensitive, so "mcsent" takes the default branch.
                switch (mboxName)
                {
                    case "mcInbox":
                        _newFlag = (_markUnread) ? Mcsp.MsgNewFlag.eUnread : Mcsp.MsgNewFlag.eRead;
                        _actionFlag = Mcsp.MsgActionFlag.eNull;
                        break;
                    case "mcSent":
                        _newFlag = Mcsp.MsgNewFlag.eRead;
                        _actionFlag = Mcsp.MsgActionFlag.eSent;
                        break;
                    case "mcSpam":
                    case "mcTrash":
                        _newFlag = (_markUnread) ? Mcsp.MsgNewFlag.eUnread : Mcsp.MsgNewFlag.eRead;
                        _actionFlag = Mcsp.MsgActionFlag.eNull;
                        break;
                    case "mcTemp":
                        _newFlag = Mcsp.MsgNewFlag.eRead;
                        _actionFlag = Mcsp.MsgActionFlag.eDraft;
                        break;
                    default:
                        _newFlag = (_markUnread) ? Mcsp.MsgNewFlag.eUnread : Mcsp.MsgNewFlag.eRead;
                        _actionFlag = Mcsp.MsgActionFlag.eNull;
                        break;
                }

                // importing eml files into the specified mailbox and folder
                ImportMailbox(conn, duId, emlFolder, mboxName);

                Console.WriteLine("Importing is completed.");

            }
            catch (SqlException dbex)
            {
                // Also reached by the plain Exceptions thrown for an unknown address or mailbox,
                // which the next handler prints.
                Console.WriteLine("Database Error: {0}", dbex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                conn.Close();
            }

        }


        /// <summary>
        /// Requires exactly one '@' and exactly one matching user row. For example, "user@domain"
        /// is looked up as ("user", "domain"). An address without '@', or with two, or a lookup
        /// with zero or several rows, throws, and Import prints the message.
        /// </summary>
        private Guid GetDomainUserId(SqlConnection conn, string mailAddress)
        {
            Console.Write("Looking up {0}...", mailAddress);
            Guid duId = Guid.Empty;
            string[] mailparts = mailAddress.Split('@');
            if (mailparts.Length == 2)
            {
                // find duId
                DataSet ds = Mcsp.McDomainUserSelectByUser(conn, mailparts[0], mailparts[1]);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    duId = McspUtil.GetScalarGuid(ds, "du_id");
                }
            }

            if (duId == Guid.Empty)
            {
                Console.WriteLine("Fail");
                throw new Exception(string.Format("The {0} does not exist.", mailAddress));
            }

            Console.WriteLine("OK");
            return duId;
        }

        /// <summary>
        /// First tries mboxName as a GUID; new Guid throws FormatException on any other text, and
        /// the empty catch ignores it. A parsed GUID is used directly as the target folder and mbId
        /// is cleared. A name is instead resolved by GetMailboxInfo to a mailbox id and its root
        /// folder.
        /// </summary>
        private void ImportMailbox(SqlConnection conn, Guid duId, string emlFolder, string mboxName)
        {
            Guid mbId = Guid.Empty;
            try
            {
                mbId = new Guid(mboxName);
            }
            catch
            { }

            Guid folderId;
            if (mbId != Guid.Empty)
            {
                folderId = mbId;
                mbId = Guid.Empty;
                Console.WriteLine("Importing into the folder({0}) from {1}", folderId, emlFolder);
            }
            else
            {
                Console.WriteLine("Importing into {0} from {1}", mboxName, emlFolder);
                GetMailboxInfo(conn, duId, mboxName, out mbId, out folderId);
            }

            // Shared by this method and both recursive overloads, so it must be set before the
            // subdirectory walk.
            _mboxMsg = new MailboxMsg(_connString, _fileGroup);

            // write mails belonging to the mailbox
            int count = 0;
            DirectoryInfo folder = new DirectoryInfo(emlFolder);
            // Only files directly in emlFolder; subdirectories are handled below when -s is given.
            FileInfo[] mailfiles = folder.GetFiles("*.eml");


            // Each file that passes the date filter gets a new message GUID. A failed save prints
            // a newline and then the file path, so the path does not run on after the progress
            // dots. Skipped and failed files are not counted.
            foreach (FileInfo mailfile in mailfiles)
            {
                if (IsPassDate(mailfile.FullName))
                {
                    Guid msgId = Guid.NewGuid();
                    if (_mboxMsg.SaveIntoFolder(mailfile.FullName, msgId, folderId, _newFlag, _actionFlag, ""))
                    {
                        Console.Write('.');
                        count++;
                    }
                    else
                    {
                        Console.WriteLine();
                        Console.WriteLine(mailfile.FullName);
                    }
                }
            }
            // Ends the line of dots; a count of 0 or 1 takes the singular wording.
            if (count > 0) Console.WriteLine();
            if (count <= 1)
                Console.WriteLine("{0} message is imported", count);
            else
                Console.WriteLine("{0} messages are imported", count);

            // trav all folders
            if (_travSubfolder)
            {
                // write mails in the subfolders of the mailbox
                DirectoryInfo[] subfolders = folder.GetDirectories();
                // mbId is empty here when mboxName was a folder GUID. That case uses the overload
                // that queries folders by parent alone; a named mailbox uses the overload that
                // filters that mailbox's folder list.
                if (mbId == Guid.Empty)
                {
                    foreach (DirectoryInfo subfolder in subfolders)
                    {
                        ImportMailboxFolder(conn, duId, folderId, subfolder);
                    }
                }
                else
                {
                    foreach (DirectoryInfo subfolder in subfolders)
                    {
                        ImportMailboxFolder(conn, duId, mbId, folderId, subfolder);
                    }
                }
            }

        }

        /// <summary>
        /// Recursively imports a directory tree into the folder named like each directory under
        /// parentFolderId, printing the path of each file that fails to save.
        /// </summary>
        private void ImportMailboxFolder(SqlConnection conn, Guid duId, Guid parentFolderId, DirectoryInfo di)
        {
            Console.WriteLine("Importing into {0} from {1}", di.Name, di.FullName);
            // Guid.Empty is returned when the folder is missing and -c is not set; the directory
            // and its subdirectories are then left out.
            Guid folderId = GetMailboxFolderId(conn, parentFolderId, di.Name);
            if (folderId == Guid.Empty)
            {
                Console.WriteLine("The folder '{0}' does not exist.", di.Name);
                return;
            }
            // Same save loop as ImportMailbox, with the directory's own folder as the target.
            int count = 0;
            FileInfo[] mailfiles = di.GetFiles("*.eml");

            foreach (FileInfo mailfile in mailfiles)
            {
                if (IsPassDate(mailfile.FullName))
                {
                    Guid msgId = Guid.NewGuid();
                    if (_mboxMsg.SaveIntoFolder(mailfile.FullName, msgId, folderId, _newFlag, _actionFlag, ""))
                    {
                        Console.Write('.');
                        count++;
                    }
                    else
                    {
                        Console.WriteLine();
                        Console.WriteLine(mailfile.FullName);
                    }
                }
            }

            if (count > 0) Console.WriteLine();
            if (count <= 1)
                Console.WriteLine("{0} message is imported", count);
            else
                Console.WriteLine("{0} messages are imported", count);

            // Recursion needs no -s check, since it is only reached when ImportMailbox already
            // chose to walk subfolders; each child directory becomes a child folder of folderId.
            DirectoryInfo[] subfolders = di.GetDirectories();
            foreach (DirectoryInfo subfolder in subfolders)
            {
                ImportMailboxFolder(conn, duId, folderId, subfolder);
            }
        }

        /// <summary>
        /// Mirrors the overload above but keeps mailboxId fixed through the whole walk. Each
        /// level's folderId is passed down as the next parent.
        /// </summary>
        private void ImportMailboxFolder(SqlConnection conn, Guid duId, Guid mailboxId, Guid parentFolderId, DirectoryInfo di)
        {
            Console.WriteLine("Importing into {0} from {1}", di.Name, di.FullName);
            Guid folderId = GetMailboxFolderId(conn, mailboxId, parentFolderId, di.Name);
            if (folderId == Guid.Empty)
            {
                Console.WriteLine("The folder '{0}' does not exist.", di.Name);
                return;
            }
            int count = 0;
            FileInfo[] mailfiles = di.GetFiles("*.eml");

            foreach (FileInfo mailfile in mailfiles)
            {
                if (IsPassDate(mailfile.FullName))
                {
                    Guid msgId = Guid.NewGuid();
                    if (_mboxMsg.SaveIntoFolder(mailfile.FullName, msgId, folderId, _newFlag, _actionFlag, ""))
                    {
                        Console.Write('.');
                        count++;
                    }
                    else
                    {
                        Console.WriteLine();
                        Console.WriteLine(mailfile.FullName);
                    }
                }
            }

            if (count > 0) Console.WriteLine();
            if (count <= 1)
                Console.WriteLine("{0} message is imported", count);
            else
                Console.WriteLine("{0} messages are imported", count);

            DirectoryInfo[] subfolders = di.GetDirectories();
            foreach (DirectoryInfo subfolder in subfolders)
            {
                ImportMailboxFolder(conn, duId, mailboxId, folderId, subfolder);
            }
        }

        /// <summary>
        /// Matches names exactly and case-sensitively; the first matching mailbox wins. If none
        /// matches and -c is set, a mailbox is created and its root folder read back. Otherwise it
        /// throws, and Import prints the message.
        /// </summary>
        private void GetMailboxInfo(SqlConnection conn, Guid duId, string mboxName, out Guid mailboxId, out Guid folderId)
        {
            DataSet ds;

            // get mailbox id list
            ds = Mcsp.McRsMailboxSelectByUser(conn, duId);

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string name = (string)row["mb_name"];
                if (name == mboxName)
                {
                    mailboxId = (Guid)row["resourceId"];
                    folderId = GetMailboxRootFolderId(conn, mailboxId);
                    return;
                }
            }

            if (_createNewMailbox)
            {
                Console.WriteLine("Creating mailbox '{0}'", mboxName);

                mailboxId = CreateNewMailbox(duId, mboxName);
                folderId = GetMailboxRootFolderId(conn, mailboxId);
                return;
            }

            throw new Exception(string.Format("The mailbox '{0}' does not exist.", mboxName));
        }

        /// <summary>
        /// The root is the one folder of the mailbox whose md_parent equals Guid.Empty. Zero or
        /// several such rows return Guid.Empty.
        /// </summary>
        private Guid GetMailboxRootFolderId(SqlConnection conn, Guid mailboxId)
        {
            DataSet ds;
            ds = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId);

            DataTable dt;
            dt = ds.Tables[0];
            DataRow[] rows;
            Guid parent = Guid.Empty;
            rows = dt.Select(string.Format("md_parent='{0}'", parent.ToString()));
            if (rows.Length == 1)
            {
                return (Guid)rows[0]["md_id"];
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Queries the parent's children through the caller's open connection; the first row with
        /// an exactly equal name wins. With -c, a missing child is created in the parent's mailbox.
        /// That mailbox is read from the parent's own row, so the parent folder must exist or
        /// Rows[0] throws.
        /// </summary>
        private Guid GetMailboxFolderId(SqlConnection conn, Guid parentFolderId, string folderName)
        {
            // get subfolder list

            SqlCommand ocmd;
            ocmd = new SqlCommand(
                "SELECT md_id, md_name, mb_id FROM dbo.McMailboxFolder WHERE md_parent=@parentid",
                conn
                );
            ocmd.Parameters.Add("@parentid", SqlDbType.UniqueIdentifier);
            ocmd.Parameters["@parentid"].Value = parentFolderId;

            SqlDataAdapter da = new SqlDataAdapter(ocmd);
            DataSet ds = new DataSet();
            da.Fill(ds, "McMailboxFolder");
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                if ((string)row["md_name"] == folderName)
                {
                    return (Guid)row["md_id"];
                }
            }

            if (_createNewMailbox)
            {
                ds = Mcsp.McMailboxFolderSelectById(conn, parentFolderId);
                Guid mboxId = (Guid)ds.Tables[0].Rows[0]["mb_id"];
                return CreateNewFolder(mboxId, parentFolderId, folderName);
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Loads every folder of the mailbox and filters by parent in memory. The name match is
        /// case-sensitive and returns the first hit.
        /// </summary>
        private Guid GetMailboxFolderId(SqlConnection conn, Guid mailboxId, Guid parentFolderId, string folderName)
        {
            DataSet ds;
            ds = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId);

            DataTable dt;
            dt = ds.Tables[0];
            DataRow[] rows;
            rows = dt.Select(string.Format("md_parent='{0}'", parentFolderId.ToString()));
            foreach (DataRow row in rows)
            {
                if ((string)row["md_name"] == folderName)
                {
                    return (Guid)row["md_id"];
                }
            }

            if (_createNewMailbox)
            {
                return CreateNewFolder(mailboxId, parentFolderId, folderName);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Opens its own connection, so the transaction is independent of the one Import holds. The
        /// mailbox row and the user link either commit together or, on SqlException, roll back
        /// together before the exception is rethrown.
        /// </summary>
        private Guid CreateNewMailbox(Guid duId, string mboxName)
        {
            Guid rscId = Guid.Empty;
            SqlTransaction trans = null;

            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                rscId = Mcsp.McRsMailboxInsert(conn, trans, duId, mboxName, "", 2, 100);
                Mcsp.McResourceDomainUserInsert(conn, trans, duId, rscId, 0x0FFFFFFF);

                trans.Commit();
                return rscId;
            }
            catch (SqlException e)
            {
                if (trans != null) trans.Rollback();
                throw e;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Inserts without a transaction on its own connection; exceptions propagate after the
        /// connection is closed.
        /// </summary>
        private Guid CreateNewFolder(Guid mailboxId, Guid parentFolderId, string folderName)
        {
            Guid folderId = Guid.Empty;
            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                folderId = Mcsp.McMailboxFolderInsert(conn, null, mailboxId, folderName, parentFolderId);
            }
            finally
            {
                conn.Close();
            }

            return folderId;
        }

        /// <summary>
        /// Without -d every file passes. With -d, a file passes only if its header parses and its
        /// sent time is at or after _passDate. For example, a message sent one minute before the
        /// cutoff is skipped, and one sent exactly at it is imported. A header that fails to parse
        /// is skipped, but an exception while parsing lets the file through.
        /// </summary>
        private bool IsPassDate(string emlPath)
        {
            bool pass = false;

            try
            {
                if (_datePass)
                {
                    AuxMailParser parser = new AuxMailParser();
                    if (parser.ParseHeader(emlPath) && _passDate <= parser.SentTime)
                    {
                        pass = true;
                    }
                }
                else pass = true;
            }
            catch
            {
                pass = true;
            }

            return pass;
        }
    }
}
