/*
 * Prints and logs the backup sets held in a stored backup identified by a folder and a base name.
 * It builds three file paths from them and loads the storage from the set file and the data file.
 * If loading succeeds, it either lists the mail sets by name along with the database and storage
 * file sizes, or, in the detailed mode, lists the mail, filebox and board sets with counts of
 * added and removed items. Nothing is printed when loading fails.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace mc7backup
{
    class SetList
    {
        private string _connString;

        /// <summary>
        /// Log writer taken from the configuration; each set line printed to the console is also
        /// written here, but the size lines are not.
        /// </summary>
        private LogWriter _logw;

        // コンストラクタ
        public SetList(AppConfig appConfig)
        {
            _connString = appConfig.ConnString;
            _logw = appConfig.logWriter;
        }

        /// <summary>
        /// more selects the detailed listing; an empty backupFolder stands for the current
        /// directory.
        /// </summary>
        public void Do(string backupName, string backupFolder, Boolean more)
        {
            // All three paths share the folder and base name, e.g. an empty folder and the name
            // daily give .\daily.bak, .\daily.bkset and .\daily.bkdat.
            string pathDataBackupFile = String.Format("{0}\\{1}.bak",
                backupFolder == "" ? "." : backupFolder, backupName);
            string pathSetBackupFile = String.Format("{0}\\{1}.bkset",
                backupFolder == "" ? "." : backupFolder, backupName);
            string pathStorageDataBackupFile = String.Format("{0}\\{1}.bkdat",
                backupFolder == "" ? "." : backupFolder, backupName);

            //--- Backup storage
            BackupStorage backupStorage = new BackupStorage();

            //--- Backup sets
            if (backupStorage.Load(pathSetBackupFile, pathStorageDataBackupFile, true, _logw))
            {
                Console.WriteLine("List of backup set:");
                _logw.Write("List of backup set:");

                // Normal mode lists only this mail set list; the detailed branch also starts with
                // this same list before switching to filebox and board.
                BackupSetList setList = backupStorage.GetBackupSetList(BackupStorage.BackupSetType.Mail);
                if (!more)
                {
                    // mode normal
                    int count = 1;
                    // Numbering starts at 1 and follows enumeration order; the log receives only
                    // the bare name without its number.
                    foreach (BackupSet s in setList)
                    {
                        Console.WriteLine("{0}. {1}", count++, s.Name);
                        _logw.Write( s.Name);
                    }

                    // DBバックアップサイズ表示
                    try
                    {
                        // Reading Length on a missing file throws, the catch swallows it, and the
                        // database size line is simply left out.
                        System.IO.FileInfo f = new System.IO.FileInfo(pathDataBackupFile);
                        Console.WriteLine("Database backup size: {0}", Util.GetFormattedFileSize(f.Length));
                    }
                    catch
                    {
                        // ファイル存在しない場合などのエラーなので、空のまま
                    }
                    // ストレージバックアップサイズ表示
                    try
                    {
                        // The storage size is the sum of the set file and the data file; if either
                        // file is missing, no storage size line is printed.
                        System.IO.FileInfo f = new System.IO.FileInfo(pathSetBackupFile);
                        System.IO.FileInfo f2 = new System.IO.FileInfo(pathStorageDataBackupFile);

                        Console.WriteLine("Storage backup size: {0:##,#}", Util.GetFormattedFileSize(f.Length + f2.Length));
                    }
                    catch
                    {
                        // ファイル存在しない場合などのエラーなので、空のまま
                    }
                }
                else
                {   //mode --more
                    Console.WriteLine("Backup sets for messages:");
                    _logw.Write("Backup sets for messages:");
                    int count = 1;
                    int addCount;
                    int removeCount;
                    string nextLineMessage;
                    
                    foreach (BackupSet s in setList)
                    {
                        // Counts are recomputed for each set from its items, and the same numbered
                        // line goes to both the console and the log.
                        GetItemCounts(s, out addCount, out removeCount);
                        nextLineMessage = string.Format("{0}. {1} added:{2} removed:{3}", count++, s.Name, addCount, removeCount);
                        Console.WriteLine(nextLineMessage);
                        _logw.Write(nextLineMessage);
                    }
                    Console.WriteLine("Backup sets for filebox:");
                    _logw.Write("Backup sets for filebox:");

                    // Numbering restarts at 1 for each section.
                    count = 1;
                    setList = backupStorage.GetBackupSetList(BackupStorage.BackupSetType.Filebox);
                    foreach (BackupSet s in setList)
                    {
                        GetItemCounts(s, out addCount, out removeCount);
                        nextLineMessage = string.Format("{0}. {1} added:{2} removed:{3}", count++, s.Name, addCount, removeCount);
                        Console.WriteLine(nextLineMessage);
                        _logw.Write(nextLineMessage);
                    }

                    Console.WriteLine("Backup sets for board:");
                    _logw.Write("Backup sets for board:");

                    count = 1;
                    setList = backupStorage.GetBackupSetList(BackupStorage.BackupSetType.Board);
                    foreach (BackupSet s in setList)
                    {
                        GetItemCounts(s, out addCount, out removeCount);
                        nextLineMessage = string.Format("{0}. {1} added:{2} removed:{3}", count++, s.Name, addCount, removeCount);
                        Console.WriteLine(nextLineMessage);
                        _logw.Write(nextLineMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Every item is counted once: Added true goes to addCount and anything else to
        /// removeCount, so three added items and one other give added:3 removed:1, while an empty
        /// set gives 0 and 0.
        /// </summary>
        private void GetItemCounts(BackupSet set, out int addCount, out int removeCount)
        {
            addCount = 0;
            removeCount = 0;

            foreach (KeyValuePair<Guid, BackupItem> item in set.Items)
            {
                if (item.Value.Added)
                {
                    addCount++;
                }
                else
                {
                    removeCount++;
                }
            }
        }
    }
}
