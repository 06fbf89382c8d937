/*
 * Finds database records whose stored file is missing on disk and can delete those records. Main
 * turns the command-line flags into four booleans and installs a Ctrl+C handler. It then runs
 * AppConfig's Initialize, Impersonate and TestDatabase in that order, stopping at the first
 * failure. If a named global mutex exists, it waits for that mutex before calling
 * CheckConsistency.Do. For each chosen category (mailbox messages, filebox and board files,
 * approval files), Do selects every id with its file group, builds the expected file path,
 * collects the missing ones in a shared list, prints their details and optionally deletes them,
 * while each row loop polls Program.forceExit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;

namespace stgchk
{
    /// <summary>
    /// Holds the connection string, log and file-group helper for one run. _unlinkList is reused by
    /// every category and cleared at the start of each, so it holds only the current category's
    /// missing items.
    /// </summary>
    class CheckConsistency
    {
        /// <summary>
        /// Pairs a record id with the path where its file was expected, so the report and delete
        /// passes need not rebuild the path.
        /// </summary>
        class UnlinkItem
        {
            public Guid ItemID;
            public string FilePath;

            public UnlinkItem(Guid id, string filePath)
            {
                ItemID = id;
                FilePath = filePath;
            }
        };

        /// <summary>
        /// The SqlClient connection string that AppConfig rebuilt; every query and delete in this
        /// class opens connections from it.
        /// </summary>
        string _connString;
        string _databaseName;
        /// <summary>
        /// Created in Do. GetMsgFilePath and GetFileboxFilePath use it, so no category method may
        /// run before Do has set it.
        /// </summary>
        FileGroup _fileGroup;
        List<UnlinkItem> _unlinkList = new List<UnlinkItem>();
        LogWriter _logw;

        /// <summary>
        /// Copies settings from an AppConfig that Initialize has already filled; the LogWriter is
        /// shared with AppConfig, not reopened.
        /// </summary>
        public CheckConsistency(AppConfig appConfig)
        {
            _connString = appConfig.ConnString;
            _databaseName = appConfig.DatabaseName;
            _logw = appConfig.logWriter;
        }

        /// <summary>
        /// Categories run in a fixed order: mailbox, then filebox and board files together under
        /// one flag, then approval files. deleteRecord applies to every chosen category. After
        /// forceExit is set, each remaining category still runs its select query but returns as
        /// soon as its loop checks the flag.
        /// </summary>
        public void Do(bool applyMailbox, bool applyFilebox, bool applyApv, bool deleteRecord)
        {
            _fileGroup = new FileGroup(_connString, "");
            if (applyMailbox)
            {
                DoMailbox(deleteRecord);
            }
            if (applyFilebox)
            {
                DoFilebox(deleteRecord);
                DoBoardFile(deleteRecord);
            }
            if (applyApv)
            {
                DoApvFile(deleteRecord);
            }
        }

        /// <summary>
        /// Works in three passes: find rows with no file on disk, print details for each, then
        /// delete them if deleteRecord is set. A null DataSet means the select failed and was
        /// already reported, so nothing is checked.
        /// </summary>
        private void DoMailbox(bool deleteRecord)
        {
            DataSet ds = GetAllMailboxMsg();
            if (ds == null)
            {
                return;
            }

            int nProcessed = 0;
            string str = string.Format("Total {0} messages will be checked", ds.Tables[0].Rows.Count);
            Console.WriteLine(str);
            _logw.Write(str);

            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Ctrl+C sets this flag through the handler in Main. Returning here skips the
                // totals, the report and any deletion.
                if (Program.forceExit)
                {
                    return;
                }

                // Column 0 is the message id and column 1 its file group id, in the order of the
                // SELECT. The pair locates the file through FileGroup.
                Guid itemId = (Guid)row[0];
                Guid fgId = (Guid)row[1];
                string filePath = GetMsgFilePath(fgId, itemId);
                if (!File.Exists(filePath))
                {
                    _unlinkList.Add(new UnlinkItem(itemId, filePath));
                }
                // The pre-increment counts this row first, so progress prints at 1000, 2000 and so
                // on. With 2500 rows it prints twice, and the total line then reports 2500.
                if ((++nProcessed % 1000) == 0)
                {
                    Console.WriteLine("{0} messages processed", nProcessed);
                }
            }
            str = string.Format("Total {0} messages have been processed", nProcessed);
            Console.WriteLine(str);
            _logw.Write(str);

            if (_unlinkList.Count > 0)
            {
                str = string.Format("Unlink messages are following: {0}", _unlinkList.Count);
                Console.WriteLine(str);
                _logw.Write(str);

                // The same connection object is passed to every detail lookup in this pass.
                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem unlink in _unlinkList)
                {
                    if (Program.forceExit)
                    {
                        return;
                    }

                    string fromAddr, toAddr, subject;
                    DateTime rsTime;
                    // A lookup that fails, or does not find exactly one row, prints nothing. The
                    // item still stays in _unlinkList, so the delete pass removes it anyway.
                    if (SelectMailboxMsg(conn, unlink.ItemID, out fromAddr, out toAddr, out subject, out rsTime))
                    {
                        str = string.Format("{0} | {1} | {2} | {3} | {4} | {5}",
                            unlink.ItemID, unlink.FilePath, rsTime, fromAddr, toAddr, subject);
                        Console.WriteLine(str);
                        _logw.Write(str);
                    }
                }
                // Deletion starts only after the whole report has printed. Each record is removed
                // on its own connection; a failure is logged and the loop moves on to the next
                // item.
                if (deleteRecord)
                {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");
                    foreach (UnlinkItem unlink in _unlinkList)
                    {
                        if (Program.forceExit)
                        {
                            return;
                        }

                        // The prefix goes to the console without a newline and is finished with OK
                        // or Failed; the log gets prefix and result together as one line.
                        str = string.Format("Removing {0} message...", unlink.ItemID);
                        Console.Write(str);
                        if (RemoveMailboxMsg(unlink.ItemID))
                        {
                            Console.WriteLine("OK");
                            _logw.Write(str + "OK");
                        }
                        else
                        {
                            Console.WriteLine("Failed");
                            _logw.Write(str + "Failed");
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("No unlink messages exist");
                _logw.Write("No unlink messages exist");
            }
        }

        /// <summary>
        /// Same three passes as DoMailbox, over the filebox file table. The expected path comes
        /// from the file group's data-file path instead of the message path.
        /// </summary>
        private void DoFilebox(bool deleteRecord)
        {
            DataSet ds = GetAllFileboxFile();
            if (ds == null)
            {
                return;
            }

            int nProcessed = 0;
            string str = string.Format("Total {0} files will be checked", ds.Tables[0].Rows.Count);
            Console.WriteLine(str);
            _logw.Write(str);

            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                if (Program.forceExit)
                {
                    return;
                }

                Guid itemId = (Guid)row[0];
                Guid fgId = (Guid)row[1];
                string filePath = GetFileboxFilePath(fgId, itemId);
                if (!File.Exists(filePath))
                {
                    _unlinkList.Add(new UnlinkItem(itemId, filePath));
                }
                if ((++nProcessed % 1000) == 0)
                {
                    Console.WriteLine("{0} files processed", nProcessed);
                }
            }
            str = string.Format("Total {0} files have been processed", nProcessed);
            Console.WriteLine(str);
            _logw.Write(str);

            if (_unlinkList.Count > 0)
            {
                str = string.Format("Unlink files are following: {0}", _unlinkList.Count);
                Console.WriteLine(str);
                _logw.Write(str);

                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem unlink in _unlinkList)
                {
                    if (Program.forceExit)
                    {
                        return;
                    }

                    string fileName, creatorName;
                    DateTime createTime;
                    if (SelectFileboxFile(conn, unlink.ItemID, out fileName, out creatorName, out createTime))
                    {
                        // Each reported line holds id, expected path, creation time, file name and
                        // creator name, separated by " | ".
                        str = string.Format("{0} | {1} | {2} | {3} | {4}",
                            unlink.ItemID, unlink.FilePath, createTime, fileName, creatorName);
                        Console.WriteLine(str);
                        _logw.Write(str);
                    }
                }
                if (deleteRecord)
                {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");
                    foreach (UnlinkItem unlink in _unlinkList)
                    {
                        if (Program.forceExit)
                        {
                            return;
                        }

                        str = string.Format("Removing {0} file...", unlink.ItemID);
                        Console.Write(str);
                        if (RemoveFileboxFile(unlink.ItemID))
                        {
                            Console.WriteLine("OK");
                            _logw.Write(str + "OK");
                        }
                        else
                        {
                            Console.WriteLine("Failed");
                            _logw.Write(str + "Failed");
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("No unlink files exist");
                _logw.Write("No unlink files exist");
            }
        }

        /// <summary>
        /// Runs under the -filebox flag right after DoFilebox, with the same steps. Board files
        /// also resolve through the data-file path, and the report shows only the file name.
        /// </summary>
        private void DoBoardFile(bool deleteRecord)
        {
            DataSet ds = GetAllBoardFile();
            if (ds == null)
            {
                return;
            }

            int nProcessed = 0;
            string str = string.Format("Total {0} files will be checked", ds.Tables[0].Rows.Count);
            Console.WriteLine(str);
            _logw.Write(str);

            // Clearing here drops DoFilebox's items, which that method has already reported and,
            // with deleteRecord, deleted.
            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                if (Program.forceExit)
                {
                    return;
                }

                Guid itemId = (Guid)row[0];
                Guid fgId = (Guid)row[1];
                string filePath = GetFileboxFilePath(fgId, itemId);
                if (!File.Exists(filePath))
                {
                    _unlinkList.Add(new UnlinkItem(itemId, filePath));
                }
                if ((++nProcessed % 1000) == 0)
                {
                    Console.WriteLine("{0} files processed", nProcessed);
                }
            }
            str = string.Format("Total {0} files have been processed", nProcessed);
            Console.WriteLine(str);
            _logw.Write(str);

            if (_unlinkList.Count > 0)
            {
                str = string.Format("Unlink files are following: {0}", _unlinkList.Count);
                Console.WriteLine(str);
                _logw.Write(str);

                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem unlink in _unlinkList)
                {
                    if (Program.forceExit)
                    {
                        return;
                    }

                    string fileName;
                    if (SelectBoardFile(conn, unlink.ItemID, out fileName))
                    {
                        str = string.Format("{0} | {1} | {2}",
                            unlink.ItemID, unlink.FilePath, fileName);
                        Console.WriteLine(str);
                        _logw.Write(str);
                    }
                }
                if (deleteRecord)
                {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");
                    foreach (UnlinkItem unlink in _unlinkList)
                    {
                        if (Program.forceExit)
                        {
                            return;
                        }

                        str = string.Format("Removing {0} file...", unlink.ItemID);
                        Console.Write(str);
                        if (RemoveBoardFile(unlink.ItemID))
                        {
                            Console.WriteLine("OK");
                            _logw.Write(str + "OK");
                        }
                        else
                        {
                            Console.WriteLine("Failed");
                            _logw.Write(str + "Failed");
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("No unlink files exist");
                _logw.Write("No unlink files exist");
            }
        }

        /// <summary>
        /// Same steps for approval files under -apv. Like the filebox tables, it resolves paths
        /// through the data-file path and reports file name and owner.
        /// </summary>
        private void DoApvFile(bool deleteRecord)
        {
            DataSet ds = GetAllApvFile();
            if (ds == null)
            {
                return;
            }

            int nProcessed = 0;
            string str = string.Format("Total {0} files will be checked", ds.Tables[0].Rows.Count);
            Console.WriteLine(str);
            _logw.Write(str);

            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                if (Program.forceExit)
                {
                    return;
                }

                Guid itemId = (Guid)row[0];
                Guid fgId = (Guid)row[1];
                string filePath = GetFileboxFilePath(fgId, itemId);
                if (!File.Exists(filePath))
                {
                    _unlinkList.Add(new UnlinkItem(itemId, filePath));
                }
                if ((++nProcessed % 1000) == 0)
                {
                    Console.WriteLine("{0} files processed", nProcessed);
                }
            }
            str = string.Format("Total {0} files have been processed", nProcessed);
            Console.WriteLine(str);
            _logw.Write(str);

            if (_unlinkList.Count > 0)
            {
                str = string.Format("Unlink files are following: {0}", _unlinkList.Count);
                Console.WriteLine(str);
                _logw.Write(str);

                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem unlink in _unlinkList)
                {
                    if (Program.forceExit)
                    {
                        return;
                    }

                    string fileName, fileOwner;
                    if (SelectApvFile(conn, unlink.ItemID, out fileName, out fileOwner))
                    {
                        str = string.Format("{0} | {1} | {2} | {3}",
                            unlink.ItemID, unlink.FilePath, fileName, fileOwner);
                        Console.WriteLine(str);
                        _logw.Write(str);
                    }
                }
                if (deleteRecord)
                {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");
                    foreach (UnlinkItem unlink in _unlinkList)
                    {
                        if (Program.forceExit)
                        {
                            return;
                        }

                        str = string.Format("Removing {0} file...", unlink.ItemID);
                        Console.Write(str);
                        if (RemoveApvFile(unlink.ItemID))
                        {
                            Console.WriteLine("OK");
                            _logw.Write(str + "OK");
                        }
                        else
                        {
                            Console.WriteLine("Failed");
                            _logw.Write(str + "Failed");
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("No unlink files exist");
                _logw.Write("No unlink files exist");
            }
        }

        /// <summary>
        /// Loads every message id with its file group into memory in one query. The data adapter
        /// opens and closes the closed connection itself, so no explicit Open is needed. On
        /// SqlException it prints the message and returns null, which makes DoMailbox skip the
        /// category.
        /// </summary>
        private DataSet GetAllMailboxMsg()
        {
            DataSet result = null;
            SqlConnection conn = new SqlConnection(_connString);
            string str = "SELECT mm_id, fg_id FROM dbo.McMailboxMsg";
            try
            {
                Console.Write("Selecting messages from database...");
                _logw.Write("Selecting messages from database");
                SqlCommand cmd = new SqlCommand(str, conn);
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                result = new DataSet();
                // Callers read this table as Tables[0], since it is the only table in the new
                // DataSet.
                adp.Fill(result, "McItems");
                Console.WriteLine("OK");
                _logw.Write("Selecting messages from database...OK");
            }
            catch (SqlException ex)
            {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the lookup yields exactly one row. The out values get defaults
        /// first because they need a value on every path; callers ignore them when the result is
        /// false. A SqlException becomes false.
        /// </summary>
        private bool SelectMailboxMsg(SqlConnection conn, Guid id,
            out string fromAddr, out string toAddr, out string subject, out DateTime rsTime)
        {
            bool result = false;
            fromAddr = "";
            toAddr = "";
            subject = "";
            rsTime = DateTime.Now;
            try
            {
                DataSet ds = Mcsp.McMailboxMsgSelectById(conn, id);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    fromAddr = (string)row["mm_fromAddr"];
                    toAddr = (string)row["mm_sentTo"];
                    subject = (string)row["mm_subject"];
                    rsTime = (DateTime)row["mm_rsTime"];
                    result = true;
                }
            }
            catch (SqlException)
            {
            }
            return result;
        }

        /// <summary>
        /// Opens a fresh connection for each delete and closes it in finally. Only SqlException
        /// becomes false; any other exception leaves this method, passes up through Do and Main,
        /// and is not caught there.
        /// </summary>
        private bool RemoveMailboxMsg(Guid id)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                Mcsp.McMailboxMsgDeleteEx(conn, id);
                result = true;
            }
            catch (SqlException)
            {
            }
            finally
            {
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// Same pattern as GetAllMailboxMsg, for the filebox file table; a null result makes
        /// DoFilebox return without checking.
        /// </summary>
        private DataSet GetAllFileboxFile()
        {
            DataSet result = null;
            SqlConnection conn = new SqlConnection(_connString);
            string str = "SELECT fl_id, fg_id FROM dbo.McFileBoxFile";
            try
            {
                Console.Write("Selecting filebox files from database...");
                _logw.Write("Selecting filebox files from database");
                SqlCommand cmd = new SqlCommand(str, conn);
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                result = new DataSet();
                adp.Fill(result, "McItems");
                Console.WriteLine("OK");
                _logw.Write("Selecting filebox files from database...OK");
            }
            catch (SqlException ex)
            {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Same pattern for the board file table; a null result makes DoBoardFile return without
        /// checking.
        /// </summary>
        private DataSet GetAllBoardFile()
        {
            DataSet result = null;
            SqlConnection conn = new SqlConnection(_connString);
            string str = "SELECT bf_id, fg_id FROM dbo.McBoardFile";
            try
            {
                Console.Write("Selecting board files from database...");
                _logw.Write("Selecting board files from database");
                SqlCommand cmd = new SqlCommand(str, conn);
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                result = new DataSet();
                adp.Fill(result, "McItems");
                Console.WriteLine("OK");
                _logw.Write("Selecting board files from database...OK");
            }
            catch (SqlException ex)
            {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Same pattern for the approval file table; a null result makes DoApvFile return without
        /// checking.
        /// </summary>
        private DataSet GetAllApvFile()
        {
            DataSet result = null;
            SqlConnection conn = new SqlConnection(_connString);
            string str = "SELECT apf_id, fg_id FROM dbo.ApvFile";
            try
            {
                Console.Write("Selecting apv files from database...");
                _logw.Write("Selecting apv files from database");
                SqlCommand cmd = new SqlCommand(str, conn);
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                result = new DataSet();
                adp.Fill(result, "McItems");
                Console.WriteLine("OK");
                _logw.Write("Selecting apv files from database...OK");
            }
            catch (SqlException ex)
            {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Same exactly-one-row rule as SelectMailboxMsg, reading name, creator name and creation
        /// time.
        /// </summary>
        private bool SelectFileboxFile(SqlConnection conn, Guid id,
            out string fileName, out string creatorName, out DateTime createTime)
        {
            bool result = false;
            fileName = "";
            creatorName = "";
            createTime = DateTime.Now;
            try
            {
                DataSet ds = Mcsp.McFileboxFileSelectById(conn, id);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    fileName = (string)row["fl_name"];
                    creatorName = (string)row["fl_creatorName"];
                    createTime = (DateTime)row["fl_createTime"];
                    result = true;
                }
            }
            catch (SqlException)
            {
            }
            return result;
        }

        /// <summary>
        /// Same exactly-one-row rule, reading only the board file name.
        /// </summary>
        private bool SelectBoardFile(SqlConnection conn, Guid id,
            out string fileName)
        {
            bool result = false;
            fileName = "";
            try
            {
                DataSet ds = Mcsp.McBoardFileSelectById(conn, id);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    fileName = (string)row["bf_name"];
                    result = true;
                }
            }
            catch (SqlException)
            {
            }
            return result;
        }

        /// <summary>
        /// Same exactly-one-row rule, reading the approval file's name and owner.
        /// </summary>
        private bool SelectApvFile(SqlConnection conn, Guid id,
            out string fileName, out string fileOwner)
        {
            bool result = false;
            fileName = "";
            fileOwner = "";
            try
            {
                DataSet ds = Mcsp.ApvFileSelectById(conn, id);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    fileName = (string)row["apf_name"];
                    fileOwner = (string)row["apf_owner"];
                    result = true;
                }
            }
            catch (SqlException)
            {
            }
            return result;
        }

        /// <summary>
        /// Same open, delete, close pattern as RemoveMailboxMsg. True means the delete call
        /// returned without a SqlException, not that a row was confirmed removed.
        /// </summary>
        private bool RemoveFileboxFile(Guid id)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                Mcsp.McFileboxFileDelete(conn, null, id);
                result = true;
            }
            catch (SqlException)
            {
            }
            finally
            {
                conn.Close();
            }
            return result;
        }

        private bool RemoveBoardFile(Guid id)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                Mcsp.McBoardFileDelete(conn, null, id);
                result = true;
            }
            catch (SqlException)
            {
            }
            finally
            {
                conn.Close();
            }
            return result;
        }

        private bool RemoveApvFile(Guid id)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                Mcsp.ApvFileDelete(conn, null, id);
                result = true;
            }
            catch (SqlException)
            {
            }
            finally
            {
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// Only mailbox messages use the message-path method. The other three categories go through
        /// GetFileboxFilePath; both take the file group id first and the item id second.
        /// </summary>
        private string GetMsgFilePath(Guid fileGroupId, Guid itemId)
        {
            return _fileGroup.GetMsgFilePath(fileGroupId, itemId);
        }

        private string GetFileboxFilePath(Guid fileGroupId, Guid itemId)
        {
            return _fileGroup.GetDataFilePath(fileGroupId, itemId);
        }
    }

    class Program
    {
        /// <summary>
        /// Set only by the Ctrl+C handler in Main and read by each row loop in CheckConsistency. It
        /// starts false and is never reset.
        /// </summary>
        public static bool forceExit = false;

        static void Main(string[] args)
        {
            // With no arguments, usage is printed and nothing is read from the registry.
            if (args.Length < 1)
            {
                PrintUsage();
                return;
            }

            string logFile = "";
            bool applyMailbox = false;
            bool applyFilebox = false;
            bool applyApv = false;
            bool deleteRecord = false;

            // Flags match in any case and in any order, and unknown arguments are skipped.
            // Example: "-MAILBOX -log out.txt -remove" turns on mailbox checking, logging to
            // out.txt and deletion.
            for (int i = 0; i < args.Length; ++i)
            {
                string arg = args[i];
                switch (arg.ToLower())
                {
                    case "-mailbox":
                        applyMailbox = true;
                        break;
                    case "-filebox":
                        applyFilebox = true;
                        break;
                    case "-apv":
                        applyApv = true;
                        break;
                    case "-remove":
                        deleteRecord = true;
                        break;
                    case "-log":
                        if (i + 1 < args.Length)
                        {
                            // Pre-incrementing consumes the file name, so the loop does not test
                            // it as a flag. A trailing "-log" with nothing after it leaves logFile
                            // empty.
                            logFile = args[++i];
                        }
                        break;
                }
            }

            // Setting e.Cancel keeps the process alive after Ctrl+C. The running loop then sees
            // forceExit and returns, instead of the process ending in the middle of a step.
            ConsoleCancelEventHandler cancelHandler =
                delegate(Object s, ConsoleCancelEventArgs e)
                {
                    e.Cancel = true;
                    forceExit = true;
                };
            Console.CancelKeyPress += cancelHandler;

            // -remove or -log alone selects no category, so usage is printed.
            if (applyMailbox || applyFilebox || applyApv)
            {
                AppConfig aConfig = new AppConfig();
                // A false result from Initialize (log file not opened or no connection string)
                // ends the run with no further output from Main.
                if (aConfig.Initialize(logFile))
                {
                    if (aConfig.Impersonate())
                    {
                        // TestDatabase prints its own error, so a failure here simply skips the
                        // check.
                        if (aConfig.TestDatabase())
                        {
                            Mutex mutex = null;
                            try
                            {
                                // Opens a mutex created elsewhere. When none exists, the exception
                                // below is caught and the check runs without waiting. When one
                                // exists, WaitOne gives up after 10000 ms (10 seconds) and the run
                                // stops with a message.
                                mutex = Mutex.OpenExisting(
                                    @"Global\mc7_del_filegroup_file", MutexRights.FullControl);
                                if (mutex.WaitOne(10000))
                                {
                                    Console.WriteLine(
                                        "Syncing to the manager process for checking.");
                                }
                                else
                                {
                                    Console.WriteLine("Error: cannot process because of deleting data. Try later.");
                                    return;
                                }
                            }
                            catch (WaitHandleCannotBeOpenedException)
                            {
                                // wait handle does not exist.
                            }
                            catch (Exception ex)
                            {
                                // Any other failure, such as lacking rights to open the mutex or
                                // an exception from WaitOne, stops the run before any check
                                // starts.
                                Console.WriteLine("Cannot sync to the manager process for checking: " + ex.Message);
                                return;
                            }
                            CheckConsistency inst = new CheckConsistency(aConfig);
                            inst.Do(applyMailbox, applyFilebox, applyApv, deleteRecord);
                            // mutex stays null only when none was found. It is released once Do
                            // returns, whether Do finished or stopped early because of Ctrl+C.
                            if (mutex != null)
                            {
                                mutex.ReleaseMutex();
                            }
                        }
                    }
                    else
                    {
                        // Reached only when LogonUser fails, because Impersonate reports success
                        // for an empty account.
                        Console.WriteLine("Error: cannot impersonate to {0}.", aConfig.ImpersonateAccount);
                        return;
                    }
                }
            }
            else
            {
                PrintUsage();
            }
        }

        /// <summary>
        /// Lists the flags Main parses. Main prints this when there are no arguments or when no
        /// category flag is set.
        /// </summary>
        static void PrintUsage()
        {
            Console.WriteLine(
                "Stgchk Usage:\n  stgchk"
                + " [-mailbox] [-filebox] [-apv] [-remove] [-log log_file_name]");
            Console.WriteLine("\t-mailbox: check mailboxes");
            Console.WriteLine("\t-filebox: check fileboxes");
            Console.WriteLine("\t-apv: check files for approval");
            Console.WriteLine("\t-remove: remove inconsistent record from database");
            Console.WriteLine("\t-log log_file: log file");
            Console.WriteLine("Example: stgchk -mailbox");
            Console.WriteLine("Example: stgchk -mailbox -filebox -remove");
            Console.WriteLine();
        }
    }
}
