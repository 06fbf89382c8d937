using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using TABS.MailCarrier.AuxLib;

namespace mc7backup
{
    /// <summary>
    /// Backs up the database to {name}.bak through SQL Server's BACKUP DATABASE, and the storage:
    /// the message, filebox, board and approval files are appended to {name}.bkdat, and what
    /// this run added and removed is saved as a new backup set of each kind in {name}.bkset.
    /// </summary>
    class Backup
    {
        string _connString;
        string _databaseName;
        LogWriter _logw;
        FileGroup _fileGroup;

        public Backup(AppConfig appConfig)
        {
            _connString = appConfig.ConnString;
            _databaseName = appConfig.DatabaseName;
            _logw = appConfig.logWriter;
        }

        /// <summary>
        /// A full backup starts new backup files and takes every file. A differential one goes on
        /// from the sets already saved and takes the files added or removed since the last set;
        /// with no sets to go on from, or with -diffx N once the first set is N days old, it is
        /// taken as a full backup. -rename keeps the files a full backup replaces, under names
        /// with their time.
        /// </summary>
        public void Do(string backupName, string backupFolder, string dbFolder, bool full, bool snapin, int diffDays, bool rename)
        {
            string folder = backupFolder == "" ? "." : backupFolder;
            string setPath = string.Format(@"{0}\{1}.bkset", folder, backupName);
            string dataPath = string.Format(@"{0}\{1}.bkdat", folder, backupName);
            string dbPath = string.Format(@"{0}\{1}.bak", dbFolder == "" ? folder : dbFolder, backupName);
            DateTime now = DateTime.Now;

            if (!full)
            {
                BackupStorage last = new BackupStorage();
                full = !last.LoadOnlyBackupSet(setPath) || (diffDays > 0 && IsDue(last, now, diffDays));
            }
            if (full)
            {
                foreach (string path in new string[] { setPath, dataPath, dbPath })
                {
                    StartNewFile(path, rename, now);
                }
            }

            if (!BackupDatabase(dbPath, full))
            {
                return;
            }

            BackupStorage storage = new BackupStorage();
            if (!storage.Load(setPath, dataPath, false, _logw))
            {
                return;
            }
            _fileGroup = new FileGroup(_connString, "");
            string setName = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", now, full ? "full" : "diff");

            if (BackupFiles(storage, BackupStorage.BackupSetType.Mail, "messages", setName, now, snapin,
                    "SELECT m.mm_id, m.fg_id, b.mb_owner_id, b.mb_id FROM dbo.McMailboxMsg m"
                    + " LEFT JOIN dbo.McMailboxFolder f ON m.md_id=f.md_id LEFT JOIN dbo.McRsMailBox b ON f.mb_id=b.mb_id")
                && BackupFiles(storage, BackupStorage.BackupSetType.Filebox, "filebox files", setName, now, snapin,
                    "SELECT fl_id, fg_id FROM dbo.McFileboxFile")
                && BackupFiles(storage, BackupStorage.BackupSetType.Board, "board files", setName, now, snapin,
                    "SELECT bf_id, fg_id FROM dbo.McBoardFile")
                && BackupFiles(storage, BackupStorage.BackupSetType.Apv, "apv files", setName, now, snapin,
                    "SELECT apf_id, fg_id FROM dbo.ApvFile"))
            {
                storage.Save(setPath, _logw);
            }
        }

        /// <summary>True when the first backup set was taken diffDays days or more before now.</summary>
        bool IsDue(BackupStorage storage, DateTime now, int diffDays)
        {
            foreach (BackupSet s in storage.GetBackupSetList(BackupStorage.BackupSetType.Mail))
            {
                return (now - s.Time).TotalDays >= diffDays;
            }
            return true;
        }

        void StartNewFile(string path, bool rename, DateTime now)
        {
            if (!File.Exists(path))
            {
                return;
            }
            if (rename)
            {
                string ext = Path.GetExtension(path);
                string newPath = string.Format("{0}_{1:yyyyMMddHHmmss}{2}", path.Substring(0, path.Length - ext.Length), now, ext);
                Console.WriteLine("Renaming {0} to {1}", path, newPath);
                _logw.Write("Renaming " + path + " to " + newPath);
                File.Move(path, newPath);
            }
            else
            {
                File.Delete(path);
            }
        }

        bool BackupDatabase(string dbPath, bool full)
        {
            bool ret = false;
            Console.Write("Backing up database...");
            _logw.Write("Backing up database to " + dbPath);

            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                // The path is read by the database server, so it is given in full.
                SqlCommand comm = new SqlCommand(full ? "BACKUP DATABASE @db TO DISK = @path WITH INIT"
                    : "BACKUP DATABASE @db TO DISK = @path WITH DIFFERENTIAL", conn);
                comm.CommandTimeout = 0;
                comm.Parameters.Add("@db", SqlDbType.NVarChar).Value = _databaseName;
                comm.Parameters.Add("@path", SqlDbType.NVarChar).Value = Path.GetFullPath(dbPath);
                comm.ExecuteNonQuery();
                Console.WriteLine("OK");
                _logw.Write("Backing up database...OK");
                ret = true;
            }
            catch (SqlException e)
            {
                Console.WriteLine("\nDatabase Error: {0}", e.Message);
                _logw.Write("\tDatabase Error: " + e.Message);
            }
            finally
            {
                conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Adds a backup set of one kind: each file whose row is new since the last set is appended
        /// to the backup data, and each file of the last set whose row is gone is marked removed.
        /// A row whose file is missing is left for a later run.
        /// </summary>
        bool BackupFiles(BackupStorage storage, BackupStorage.BackupSetType setType, string kind, string setName,
            DateTime now, bool snapin, string cmdText)
        {
            Console.Write("Backing up {0}...", kind);
            _logw.Write("Backing up " + kind);

            DataSet ds = new DataSet();
            try
            {
                new SqlDataAdapter(new SqlCommand(cmdText, new SqlConnection(_connString))).Fill(ds);
            }
            catch (SqlException e)
            {
                Console.WriteLine("\nDatabase Error: {0}", e.Message);
                _logw.Write("\tDatabase Error: " + e.Message);
                return false;
            }

            BackupSet last = storage.GetLastBackupSet(setType);
            BackupSet set = new BackupSet();
            set.Name = setName;
            set.Time = now;
            HashSet<Guid> current = new HashSet<Guid>();
            int added = 0;
            PrintPercent pp = new PrintPercent(snapin);
            pp.StoreCursorPosition(ds.Tables[0].Rows.Count);
            try
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    if (Program.forceExit)
                    {
                        Console.WriteLine("\nStopped.");
                        _logw.Write("Stopped.");
                        return false;
                    }
                    Guid id = (Guid)row[0];
                    Guid fgId = (Guid)row[1];
                    current.Add(id);
                    if (!last.Items.ContainsKey(id))
                    {
                        string path = setType == BackupStorage.BackupSetType.Mail
                            ? _fileGroup.GetMsgFilePath(fgId, id) : _fileGroup.GetDataFilePath(fgId, id);
                        BackupItem item = new BackupItem();
                        item.Added = true;
                        if (setType == BackupStorage.BackupSetType.Mail)
                        {
                            item.Owner = row[2] is Guid ? (Guid)row[2] : Guid.Empty;
                            item.MboxId = row[3] is Guid ? (Guid)row[3] : Guid.Empty;
                        }
                        if (AppendFile(storage, path, item))
                        {
                            set.Items.Add(id, item);
                            ++added;
                        }
                    }
                    pp.ProgressStep();
                }
            }
            catch (IOException e)
            {
                Console.WriteLine("\nError: Cannot write the backup data. {0}", e.Message);
                _logw.Write("\tError: Cannot write the backup data. " + e.Message);
                return false;
            }

            foreach (Guid id in last.Items.Keys)
            {
                if (!current.Contains(id))
                {
                    set.Items.Add(id, new BackupItem());
                }
            }
            storage.AppendLastBackupSet(setType, set);

            pp.RestoreCursorPosition();
            string result = string.Format("OK  added:{0} removed:{1}", added, set.Items.Count - added);
            Console.WriteLine(result);
            _logw.Write("Backing up " + kind + "..." + result);
            return true;
        }

        /// <summary>Appends a stored file to the backup data; false when the file is not there.</summary>
        bool AppendFile(BackupStorage storage, string path, BackupItem item)
        {
            FileStream file;
            try
            {
                file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                _logw.Write("\tMissing file: " + path);
                return false;
            }
            using (file)
            {
                item.FilePosition = storage.DataFilePosition;
                byte[] buffer = new byte[1048576];
                int size;
                while ((size = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    storage.AppendData(buffer, size);
                    item.FileLength += size;
                }
            }
            return true;
        }
    }
}
