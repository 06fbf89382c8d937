/*
 * Copies one user's stored messages out of the mail server's message store into .eml files, with
 * one directory per mail folder. Initialize reads the database connection and an optional logon
 * account from the registry and rebuilds a SqlClient connection string. Impersonate and
 * TestDatabase are expected to run before Export. Export resolves the address to a user id,
 * creates the output root, and walks each selected mailbox's folder tree depth first. For each
 * folder it copies every message whose receive time passes the bounds held in _afterDate and
 * _untilDate. A failed message copy is printed and skipped, while a failed lookup or database
 * error ends the export with a printed message.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Data;
using System.Runtime.InteropServices;
using TABS.MailCarrier;
using TABS.MailCarrier.WebSDK;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;
using System.Data.SqlClient;

namespace emlexport
{
  class EmlExporter
  {
    private const int LOGON_TYPE_INTERACTIVE = 2;
    private const int LOGON_TYPE_PROVIDER_DEFAULT = 0;
    /// <summary>
    /// Logon type 8, the cleartext network logon, keeps the supplied credentials with the logon
    /// session so the token can also be used for network access.
    /// </summary>
    private const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;

    /// <summary>
    /// On success the Win32 call returns true and writes the user's token handle into accessToken.
    /// Because SetLastError is set, a failure code can be read with Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true,
    CharSet = CharSet.Unicode)]
    public static extern bool LogonUser(
      string userName,
      string domain,
      string passWord,
      int logonType,
      int logonProvider,
      ref IntPtr accessToken);

    private string _appPath;
    private string _connString;
    private string _impersonateAccount;
    private string _impersonatePassword;
    /// <summary>
    /// Inclusive lower bound and exclusive upper bound on a message's mm_rsTime; null means no
    /// bound on that side. Export sets them and ExportFolderMessage reads them.
    /// </summary>
    private DateTime? _afterDate = null;
    private DateTime? _untilDate = null;

    /// <summary>
    /// Created anew by each Export call and used to turn a message's file group id and message id
    /// into the path of its source file.
    /// </summary>
    private FileGroup _fileGroup;

    public EmlExporter()
    {
      _connString = "";
      _impersonateAccount = "";
      _impersonatePassword = "";
    }

    /// <summary>
    /// Returns true only when a non-empty connection string was found. If the registry key is
    /// missing, connString stays "" and the method returns false.
    /// </summary>
    public bool Initialize()
    {
      string connString = "";
      string impersonate = "";

      // Get data path.
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7", false))
      {
        if (key != null)
        {
          // The key's default (unnamed) value.
          _appPath = key.GetValue("") as string;
        }
      }

      // Get connection string and impersonation account
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System", false))
      {
        if (key != null)
        {
          // A missing Impersonation value reads as "": nothing is impersonated.
          connString = (string)key.GetValue("Conn String");
          impersonate = (string)key.GetValue("Impersonation", "");
        }
      }

      if (impersonate != "")
      {
        // Expects exactly "account;password". Any other number of parts leaves _impersonateAccount
        // as "", so Impersonate skips the logon.
        string[] vals = impersonate.Split(';');
        if(vals.Length == 2)
        {
          _impersonateAccount = vals[0];
          _impersonatePassword = vals[1];
        }
      }

      if (!string.IsNullOrEmpty(connString))
      {
        string dbServer;
        string dbCatalog;
        string dbUid;
        string dbPwd;
        // The stored string may use OLE DB key names (Provider starting with SQLOLEDB) or
        // Server/Database/Uid/Pwd names. Either way, the four parts are pulled out by name, and a
        // missing key becomes "".
        string provider = GetPropValue(connString, "Provider");
        if (provider.StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
        {
          dbServer = GetPropValue(connString, "Data Source");
          dbCatalog = GetPropValue(connString, "Initial Catalog");
          dbUid = GetPropValue(connString, "User ID");
          dbPwd = GetPropValue(connString, "Password");
        }
        else
        {
          dbServer = GetPropValue(connString, "Server");
          dbCatalog = GetPropValue(connString, "Database");
          dbUid = GetPropValue(connString, "Uid");
          dbPwd = GetPropValue(connString, "Pwd");
        }

        // Rebuilt in SqlClient form, e.g. "Server=db1;Database=mail;UID=sa;PWD=x". Every
        // SqlConnection in this class uses this string.
        _connString = string.Format("Server={0};Database={1};UID={2};PWD={3}", 
          dbServer, dbCatalog, dbUid, dbPwd);

        // The library's global configuration receives the same rebuilt string.
        GlobalConfig.Initialize(_connString, "", false);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Opens and closes one connection as a probe. Only SqlException is caught and reported as
    /// false; any other exception from Open leaves the method.
    /// </summary>
    public bool TestDatabase()
    {
      bool ret = false;

      System.Console.Write("Testing database...");

      SqlConnection conn = new SqlConnection(_connString);
      try
      {
        conn.Open();
        ret = true;
        System.Console.WriteLine("OK");
      }
      catch (SqlException err)
      {
        System.Console.WriteLine("Database Error: {0}", err.Message);
      }
      finally
      {
        conn.Close();
      }

      return ret;
    }

    /// <summary>
    /// Returns true with no logon when no account was configured. Otherwise it returns true only if
    /// LogonUser succeeded.
    /// </summary>
    public bool Impersonate()
    {
      bool ret = false;

      if (_impersonateAccount != "")
      {
        System.Console.Write("Impersonate to {0}...", _impersonateAccount);

        IntPtr tokenHandle = IntPtr.Zero;

        if (LogonUser(_impersonateAccount, null, _impersonatePassword, LOGON32_LOGON_NETWORK_CLEARTEXT, LOGON_TYPE_PROVIDER_DEFAULT, ref tokenHandle))
        {
          WindowsIdentity winId = new WindowsIdentity(tokenHandle);
          // Impersonation applies to the current thread, so the later database connections and
          // file copies in Export run under this account.
          winId.Impersonate();

          System.Console.WriteLine("OK");
          ret = true;
        }
        else
        {
          System.Console.WriteLine("Error: cannot impersonate to {0}.", _impersonateAccount);
        }
      }
      else
      {
        ret = true;
      }

      return ret;
    }

    /// <summary>
    /// The date bounds must be stored before ExportMailbox runs, because ExportFolderMessage reads
    /// them from the fields. Any exception raised during lookup, folder creation or the walk is
    /// printed here, and the connection is closed in finally.
    /// </summary>
    public void Export(string mailAddress, string destFolder, string incMboxName, DateTime? afterDate, DateTime? untilDate)
    {
      _afterDate = afterDate;
      _untilDate = untilDate;

      SqlConnection conn = new SqlConnection(_connString);
      try
      {
        _fileGroup = new FileGroup(_connString, "");

        conn.Open();

        string userAccount;
        // Throws when the address matches no single user. The catch below prints "The ... does not
        // exist." and no files are written.
        Guid duId = GetDomainUserId(conn, mailAddress, out userAccount);

        string outFolder;
        CreateDestFolder(destFolder, userAccount, out outFolder);

        ExportMailbox(conn, duId, outFolder, incMboxName);

        System.Console.WriteLine("Exporting is completed.");
      }
      catch (SqlException err)
      {
        System.Console.WriteLine("Database Error: {0}", err.Message);
      }
      catch (System.Exception err)
      {
        System.Console.WriteLine(err.Message);
      }
      finally
      {
        conn.Close();
      }
    }

    private string GetPropValue(string source, string name)
    {
      string ret = "";

      // The first case-insensitive match anywhere in source is taken. For "Provider=SQLOLEDB;Data
      // Source=db1" and name "Data Source", group 1 is "db1".
      string pattern = name + @"=([^;]*);{0,1}";
      Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);

      Match m = reg.Match(source);
      if (m.Success)
      {
        ret = m.Groups[1].ToString();
      }

      return ret;
    }

    /// <summary>
    /// The local part of the address is returned as userAccount and later names the output
    /// directory. Anything other than exactly one '@' gives Guid.Empty and an exception.
    /// </summary>
    private Guid GetDomainUserId(SqlConnection conn, string mailAddress, out string userAccount)
    {
      System.Console.Write("Looking up {0}...", mailAddress);

      Guid ret = Guid.Empty;
      userAccount = "";

      string[] vals = mailAddress.Split('@');
      if(vals.Length == 2)
      {
        userAccount = vals[0];

        DataSet ds = Mcsp.McDomainUserSelectByUser(conn, vals[0], vals[1]);
        // Any row count other than one counts as not found.
        if (ds.Tables[0].Rows.Count == 1)
        {
          ret = McspUtil.GetScalarGuid(ds, "du_id");
        }
      }

      if (ret == Guid.Empty)
      {
        System.Console.WriteLine("Fail");
        throw new System.Exception(string.Format("The {0} does not exist.", mailAddress));
      }
      else
      {
        System.Console.WriteLine("OK");
      }

      return ret;
    }

    private void CreateDestFolder(string destFolder, 
      string userAccount, out string outFolder)
    {
      System.Console.Write("Creating destination folder...");

      outFolder = (destFolder == "") ? userAccount : destFolder + '\\' + userAccount;
      Directory.CreateDirectory(outFolder);

      System.Console.WriteLine("OK");
    }

    /// <summary>
    /// For each mailbox the user owns, the whole folder table is loaded once. LoadSubFolder then
    /// walks it in memory from the top-level folders, whose md_parent is Guid.Empty.
    /// </summary>
    private void ExportMailbox(SqlConnection conn, Guid duId, string outFolder, 
      string incMboxName)
    {
      DataSet ds = Mcsp.McRsMailboxSelectByOwner(conn, duId);

      foreach (DataRow dr in ds.Tables[0].Rows)
      {
        Guid mbId = (Guid)dr["mb_id"];
        string mbName = (string)dr["mb_name"];
        Mcsp.ResourceType mbRT = (Mcsp.ResourceType)dr["mb_resourceType"];

        // A substring test against the '|'-joined list from Program. For example,
        // "mcInbox|mcSent".IndexOf("mcSent") is 2, so that mailbox is included. Mailboxes of type
        // NameSpace are included whatever their name.
        if (incMboxName.IndexOf(mbName) != -1 ||
          mbRT == Mcsp.ResourceType.NameSpace)
        {
           DataSet dsFolders = Mcsp.McMailboxFolderSelectByMbId(conn, mbId);

           DataTable dtFolder = dsFolders.Tables[0];

           LoadSubFolder(conn, dtFolder, Guid.Empty, 
              outFolder, "");
        }
      }
    }

    /// <summary>
    /// Depth-first walk. Each folder's messages are exported before its child folders, and siblings
    /// are visited in md_name order.
    /// </summary>
    private void LoadSubFolder(SqlConnection conn, DataTable dt, Guid parentId, 
      string parentPath, string parentFolder)
    {
      DataRow[] rows = dt.Select(string.Format("md_parent='{0}'", parentId.ToString()), 
                                  "md_name");

      foreach (DataRow dr in rows)
      {
        Guid mdId = (Guid)dr["md_id"];

        string curfolderName = (string)dr["md_name"];
        // The disk path uses backslashes while the display path uses slashes; on the disk path each
        // character that a file name cannot hold becomes '_', as in the message file names.
        string curPath = parentPath + '\\' + string.Join("_", curfolderName.Split(Path.GetInvalidFileNameChars()));
        string curFolder = parentFolder + '/' + curfolderName;

        System.Console.WriteLine("Exporting {0}({1})", curFolder, mdId);

        ExportFolderMessage(conn, mdId, curPath);

        // The recursion stops at folders that have no rows naming them as md_parent.
        LoadSubFolder(conn, dt, mdId, curPath, curFolder);
      }
    }

    /// <summary>
    /// The directory is created even when no message qualifies, so empty mail folders still appear
    /// on disk.
    /// </summary>
    private void ExportFolderMessage(SqlConnection conn, Guid folderId, string path)
    {
      Directory.CreateDirectory(path);

      int numExported = 0;

      DataSet ds = McMailboxMsgSelectByFolderId(conn, folderId);
      // The four branches differ only in the test on rsTime. Both bounds keep after <= rsTime <
      // until, only after keeps rsTime >= after, only until keeps rsTime < until, and no bounds
      // keep every row.
      if(_afterDate.HasValue && _untilDate.HasValue)
      {
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
          DateTime rsTime = (DateTime)dr["mm_rsTime"];
          if(rsTime >= _afterDate.Value && rsTime < _untilDate.Value)
          {
            Guid msgId = (Guid)dr["mm_id"];
            // The file name uses the local calendar date of the receive time, giving names like
            // "yyyyMMdd_Subject.eml".
            string date = rsTime.ToLocalTime().ToString("yyyyMMdd");
            string subject = (string)dr["mm_subject"];

            string srcMsgPath = _fileGroup.GetMsgFilePath((Guid)dr["fg_id"], msgId);
            string destFile = string.Format("{0}_{1}.eml", date, GetValidFileName(subject));

            try
            {
              // A message whose copy fails is reported and not counted, so the total printed
              // below can be lower than the number of rows in range.
              File.Copy(srcMsgPath, RenameToUnique(path, destFile));
              System.Console.Write('.');
              numExported++;
            }
            catch (System.Exception err)
            {
              System.Console.WriteLine();
              System.Console.WriteLine(err.Message);
            }
          }
        }
      }
      else if(_afterDate.HasValue)
      {
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
          DateTime rsTime = (DateTime)dr["mm_rsTime"];
          if(rsTime >= _afterDate.Value)
          {
            Guid msgId = (Guid)dr["mm_id"];
            string date = rsTime.ToLocalTime().ToString("yyyyMMdd");
            string subject = (string)dr["mm_subject"];

            string srcMsgPath = _fileGroup.GetMsgFilePath((Guid)dr["fg_id"], msgId);
            string destFile = string.Format("{0}_{1}.eml", date, GetValidFileName(subject));

            try
            {
              File.Copy(srcMsgPath, RenameToUnique(path, destFile));
              System.Console.Write('.');
              numExported++;
            }
            catch (System.Exception err)
            {
              System.Console.WriteLine();
              System.Console.WriteLine(err.Message);
            }
          }
        }
      }
      else if(_untilDate.HasValue)
      {
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
          DateTime rsTime = (DateTime)dr["mm_rsTime"];
          if(rsTime < _untilDate.Value)
          {
            Guid msgId = (Guid)dr["mm_id"];
            string date = rsTime.ToLocalTime().ToString("yyyyMMdd");
            string subject = (string)dr["mm_subject"];

            string srcMsgPath = _fileGroup.GetMsgFilePath((Guid)dr["fg_id"], msgId);
            string destFile = string.Format("{0}_{1}.eml", date, GetValidFileName(subject));

            try
            {
              File.Copy(srcMsgPath, RenameToUnique(path, destFile));
              System.Console.Write('.');
              numExported++;
            }
            catch (System.Exception err)
            {
              System.Console.WriteLine();
              System.Console.WriteLine(err.Message);
            }
          }
        }
      }
      else
      {
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
          DateTime rsTime = (DateTime)dr["mm_rsTime"];

          Guid msgId = (Guid)dr["mm_id"];
          string date = rsTime.ToLocalTime().ToString("yyyyMMdd");
          string subject = (string)dr["mm_subject"];

          string srcMsgPath = _fileGroup.GetMsgFilePath((Guid)dr["fg_id"], msgId);
          string destFile = string.Format("{0}_{1}.eml", date, GetValidFileName(subject));

          try
          {
            File.Copy(srcMsgPath, RenameToUnique(path, destFile));
            System.Console.Write('.');
            numExported++;
          }
          catch (System.Exception err)
          {
            System.Console.WriteLine();
            System.Console.WriteLine(err.Message);
          }
        }
      }

      // The dots written per message share one line, which is ended here before the count is
      // printed.
      if (numExported > 0)
      {
        System.Console.WriteLine("");
      }

      // Zero and one both take the singular wording.
      if (numExported <= 1)
      {
        System.Console.WriteLine("{0} message is exported", numExported);
      }
      else
      {
        System.Console.WriteLine("{0} messages are exported", numExported);
      }
    }

    /// <summary>
    /// Returns the folder's messages ordered by mm_rsTime through a parameterized query. Because of
    /// this order, when two messages map to the same file name, the earlier one keeps the plain
    /// name and the later one gets a suffix.
    /// </summary>
    private DataSet McMailboxMsgSelectByFolderId
      (SqlConnection connection, Guid folderId)
    {
      string sqlCommand = 
        "SELECT mm_id, fg_id, mm_rsTime, mm_subject " +
        "FROM dbo.McMailboxMsg WHERE md_id=@FolderId ORDER BY mm_rsTime";
      SqlCommand command = new SqlCommand(sqlCommand, connection);
      command.Parameters.Add("@FolderId", SqlDbType.UniqueIdentifier);
      command.Parameters["@FolderId"].Value = folderId;

      SqlDataAdapter adapter = new SqlDataAdapter(command);
      DataSet ds = new DataSet();
      adapter.Fill(ds, "McMailboxMsg");

      return ds;
    }

    /// <summary>
    /// An empty subject becomes "No subject". Otherwise each character that a file name cannot hold
    /// becomes '_', and the result is cut to at most 50 characters.
    /// </summary>
    private string GetValidFileName(string subject)
    {
      if (subject.Length == 0)
      {
        return "No subject";
      }

      string ret = subject;
      foreach (char ch in Path.GetInvalidFileNameChars())
      {
        ret = ret.Replace(ch, '_');
      }

      return ret.Substring(0, (ret.Length > 50) ? 50 : ret.Length);
    }

    /// <summary>
    /// Returns a path that does not exist yet by adding "[n]" before the extension. For "X.eml" it
    /// tries "X.eml", then "X[1].eml", then "X[2].eml", and so on.
    /// </summary>
    private string RenameToUnique(string path, string fileName)
    {
      string destFilePath = Path.Combine(path, fileName);

      string filePart = Path.GetFileNameWithoutExtension(fileName);
      string extPart = Path.GetExtension(fileName);
      int idx = 1;

      while (File.Exists(destFilePath))
      {
        destFilePath = string.Format(@"{0}\{1}[{2}]{3}", path, filePart, idx, extPart);
        idx++;
      }

      return destFilePath;
    }
  }
}
