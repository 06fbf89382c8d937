/*
 * Keeps a backup catalog and a separate append-only data file. Load or LoadOnlyBackupSet reads the
 * catalog, which is a BackupHeader followed by an AllBackupSetList. Load then opens the data file,
 * either for reading or for appending through a WriteThroughBuffer. Each catalog list holds sets
 * in order, and each set records items added or removed. The Get methods replay those sets to
 * rebuild a state, and SaveDataToFile copies an item's byte range back out. Save writes the
 * catalog, flushes the buffer and closes the data file, so it must come after a successful Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace mc7backup
{
    class BackupStorage
    {
        /// <summary>
        /// A stored header must match all three values exactly, or the catalog is rejected.
        /// </summary>
        private const int MARK = 91734;
        private const int MAJOR_VERSION = 7;
        private const int MINOR_VERSION = 1;

        /// <summary>
        /// FileOptions has no member for this flag, so the raw value is cast. Load passes it
        /// together with WriteThrough and retries without either flag if that open fails.
        /// </summary>
        private const FileOptions FILE_FLAG_NO_BUFFERING = (FileOptions)0x20000000;

        /// <summary>
        /// Chooses one of the four lists in _allSet. Any value not named here falls to the Apv list
        /// through the default branch of every switch.
        /// </summary>
        public enum BackupSetType
        {
            Mail,
            Filebox,
            Board,
            Apv
        }

        /// <summary>
        /// Starts as an empty catalog, so a first run with no catalog file begins with empty lists.
        /// A successful load replaces it whole, and a header mismatch leaves it untouched.
        /// </summary>
        private AllBackupSetList _allSet;
        /// <summary>
        /// Stays null until Load opens it. Save closes it, and SaveDataToFile reads from it.
        /// </summary>
        private FileStream _fileData;
        /// <summary>
        /// Set only when Load opens the data file for writing, so DataFilePosition and AppendData
        /// need a non-read-only Load first.
        /// </summary>
        private WriteThroughBuffer _wtBuf;

        public BackupStorage()
        {
            _allSet = new AllBackupSetList();

            _fileData = null;
            _wtBuf = null;
        }

        /// <summary>
        /// Reads the catalog only and never opens the data file. It returns false on a header
        /// mismatch or on any exception, without reporting either.
        /// </summary>
        public bool LoadOnlyBackupSet(String bksetFile)
        {
            bool success = false;

            try
            {
                //--- Loading backup set ---------
                System.Runtime.Serialization.IFormatter formatter
                                    = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                using (FileStream fileSet = new FileStream(bksetFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Objects are read back in the order Save writes them: header first, then the
                    // list.
                    BackupHeader header = (BackupHeader)formatter.Deserialize(fileSet);

                    if (header.Mark != MARK || header.MajorVersion != MAJOR_VERSION ||
                        header.MinorVersion != MINOR_VERSION)
                    {
                        fileSet.Close();
                        success = false;
                    }
                    else
                    {
                        _allSet = (AllBackupSetList)formatter.Deserialize(fileSet);

                        fileSet.Close();
                        success = true;
                    }
                }
            }
            catch
            {
                // ロードに失敗したら新規バックアップ作成にすすむ。この時点で報告は行わない。
            }

            return success;
        }

        /// <summary>
        /// Returns true when the catalog loads, or when it is missing on a first run, and the data
        /// file then opens. A read-only Load uses FileMode.Open, so a missing data file fails there
        /// even if the catalog was missing too.
        /// </summary>
        public bool Load(String bksetFile, string bkdatFile, bool readOnly, 
                        mc7backup.LogWriter logw)
        {
            bool success = false;

            try
            {
                //--- Loading backup set ---------
                Console.Write("Loading backup sets...");
                logw.Write("Loading backup sets");

                System.Runtime.Serialization.IFormatter formatter
                                    = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                using (FileStream fileSet = new FileStream(bksetFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BackupHeader header = (BackupHeader)formatter.Deserialize(fileSet);

                    if (header.Mark != MARK || header.MajorVersion != MAJOR_VERSION ||
                        header.MinorVersion != MINOR_VERSION)
                    {
                        Console.WriteLine("\nError: Cannot load backup sets(header mismatch).");
                        logw.Write("\nError: Cannot load backup sets(header mismatch).");

                        fileSet.Close();
                        success = false;
                    }
                    else
                    {
                        _allSet = (AllBackupSetList)formatter.Deserialize(fileSet);

                        fileSet.Close();
                        Console.WriteLine("OK");
                        logw.Write("Loading backup sets...OK");

                        success = true;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // 初回はファイルが取得できないのは正常
                Console.WriteLine("OK");
                logw.Write("Loading backup sets...OK");
                success = true;
            }
            catch (InvalidCastException)
            {
                Console.WriteLine("\nError: Cannot load backup sets(header mismatch).");
                logw.Write("\nError: Cannot load backup sets(header mismatch).");
            }
            catch (Exception ex)
            {
                Console.WriteLine("\nError: Cannot load backup sets. {0}", ex.Message);
                logw.Write("\nError: Cannot load backup sets. " + ex.Message);
            }

            if (success)
            {
                if (readOnly)
                {
                    try
                    {
                        Console.Write("Reading backup data...");
                        logw.Write("Reading backup data");
                        // FileShare.None holds the data file exclusively until Save closes it.
                        _fileData = new FileStream(bkdatFile, FileMode.Open, FileAccess.Read, FileShare.None);
                        // SaveDataToFile seeks to an absolute offset before every copy, so this
                        // end position is not what reads depend on.
                        _fileData.Seek(0, SeekOrigin.End);
                        Console.WriteLine("OK");
                        logw.Write("Reading backup data...OK");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("\nError: {0}", ex.Message);
                        logw.Write("\tError: " + ex.Message);
                        success = false;
                    }
                }
                else
                {
                    try
                    {
                        Console.Write("Creating backup data...");
                        logw.Write("Creating backup data");
                        // OpenOrCreate with a seek to the end keeps earlier content, so offsets
                        // already recorded in the catalog stay valid and new data lands after
                        // them.
                        _fileData = new FileStream(bkdatFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None,
                            8, FileOptions.WriteThrough | FILE_FLAG_NO_BUFFERING);
                        _fileData.Seek(0, SeekOrigin.End);               // ファイルにシーク
                        _wtBuf = new WriteThroughBuffer(_fileData);
                        Console.WriteLine("OK");
                        logw.Write("Creating backup data...OK");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("\nError: {0}", ex.Message);
                        logw.Write("\tError: " + ex.Message);

                        // The stream is closed before the retry opens the same file again with
                        // FileShare.None.
                        if (_fileData != null)
                        {
                            _fileData.Close();
                        }

                        // FileOptions を指定しない状態で作成を試みる
                        try
                        {
                            Console.Write("Recreating backup data ...");
                            logw.Write("Recreating backup data");

                            // This fallback opens the file without write-through or no-buffering
                            // options. If it also fails, Load returns false.
                            _fileData = new FileStream(bkdatFile, FileMode.OpenOrCreate, FileAccess.Write,
                                 FileShare.None);
                            _fileData.Seek(0, SeekOrigin.End);               // ファイルにシーク
                            _wtBuf = new WriteThroughBuffer(_fileData);
                            Console.WriteLine("OK");
                            logw.Write("Recreating backup data...OK");
                        }
                        catch (Exception ex2)
                        {
                            Console.WriteLine("\nError: {0}", ex2.Message);
                            logw.Write("\tError: " + ex2.Message);

                            success = false;
                        }
                    }
                }
            }

            return success;
        }

        public bool Save(string bksetFile, mc7backup.LogWriter logw)
        {
            bool success = false;

            try
            {
                Console.Write("Saving backup sets...");
                logw.Write("Saving backup sets");
                //--- Saving backup set ---------
                BackupHeader header = new BackupHeader();
                header.Mark = MARK;
                header.MajorVersion = MAJOR_VERSION;
                header.MinorVersion = MINOR_VERSION;

                System.Runtime.Serialization.IFormatter formatter
                                    = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                // FileMode.Create truncates any earlier catalog, so the file holds exactly one
                // header and one list.
                Stream fileSet = new FileStream(bksetFile, FileMode.Create, FileAccess.Write, FileShare.None);
                formatter.Serialize(fileSet, header);
                formatter.Serialize(fileSet, _allSet);
                fileSet.Close();
                Console.WriteLine("OK");
                logw.Write("Saving backup sets...OK");

                success = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("\nError: {0}", ex.Message);
                logw.Write("\tError: " + ex.Message);
            }

            //--- Backup data -----------------
            if (_wtBuf != null)
            {
                // セーブの直前に最後に残せるものがあったらフラッシュする。
                _wtBuf.LastFlush();
            }

            _fileData.Close();

            return success;
        }

        /// <summary>
        /// Replays every set in the list from first to last. An Added entry inserts a fresh copy of
        /// the item, and any other entry deletes the key. For example, if set 1 adds A and B and
        /// set 2 removes A, the result holds only B. The result is a new object, so changing it
        /// leaves the stored sets untouched.
        /// </summary>
        public BackupSet GetLastBackupSet(BackupSetType setType)
        {
            BackupSet set = new BackupSet();
            BackupSetList setList = null;

            switch (setType)
            {
                case BackupSetType.Mail:
                    setList = _allSet.EmlBackupSetList;
                    break;
                case BackupSetType.Filebox:
                    setList = _allSet.FileboxBackupSetList;
                    break;
                case BackupSetType.Board:
                    setList = _allSet.BoardBackupSetList;
                    break;
                case BackupSetType.Apv:
                default:
                    setList = _allSet.ApvBackupSetList;
                    break;
            }

            foreach (BackupSet s in setList)
            {   // カレントサブバージョンより前の方にAdd ~ Remove がない（忘れていない）ことを保証すること
                foreach (KeyValuePair<Guid, BackupItem> item in s.Items)
                {
                    if (item.Value.Added)
                    {
                        // Only these five fields are copied into the new item.
                        BackupItem added = new BackupItem();
                        added.Added = true;
                        added.FileLength = item.Value.FileLength;
                        added.FilePosition = item.Value.FilePosition;
                        added.Owner = item.Value.Owner;
                        added.MboxId = item.Value.MboxId;

                        set.Items.Add(item.Key, added);
                    }
                    else
                    {
                        set.Items.Remove(item.Key);
                    }
                }
            }

            return set;
        }

        // 最後から数えてn番目のBackupSetを合成して取り出す
        public BackupSet GetSpecifiedBackupSet(BackupSetType setType, int setNo)
        {
            BackupSet set = new BackupSet();
            BackupSetList setList = null;

            switch (setType)
            {
                case BackupSetType.Mail:
                    setList = _allSet.EmlBackupSetList;
                    break;
                case BackupSetType.Filebox:
                    setList = _allSet.FileboxBackupSetList;
                    break;
                case BackupSetType.Board:
                    setList = _allSet.BoardBackupSetList;
                    break;
                case BackupSetType.Apv:
                default:
                    setList = _allSet.ApvBackupSetList;
                    break;
            }

            int count = 1;

            foreach (BackupSet s in setList)
            {   // カレントサブバージョンより前の方にAdd ~ Remove がない（忘れていない）ことを保証すること
                if (count <= setNo)
                {
                    foreach (KeyValuePair<Guid, BackupItem> item in s.Items)
                    {
                        if (item.Value.Added)
                        {
                            BackupItem added = new BackupItem();
                            added.Added = true;
                            added.FileLength = item.Value.FileLength;
                            added.FilePosition = item.Value.FilePosition;
                            added.Owner = item.Value.Owner;
                            added.MboxId = item.Value.MboxId;

                            set.Items.Add(item.Key, added);
                        }
                        else
                        {
                            set.Items.Remove(item.Key);
                        }
                    }
                }
                // The count increases on every pass, so the loop walks the whole list even after
                // setNo is reached.
                count++;
            }

            return set;
        }


        /// <summary>
        /// The set is added at the end, so it becomes the newest one that the Get methods replay.
        /// It is written to disk only when Save runs.
        /// </summary>
        public void AppendLastBackupSet(BackupSetType setType, BackupSet set)
        {
            switch (setType)
            {
                case BackupSetType.Mail:
                    _allSet.EmlBackupSetList.Add(set);
                    break;
                case BackupSetType.Filebox:
                    _allSet.FileboxBackupSetList.Add(set);
                    break;
                case BackupSetType.Board:
                    _allSet.BoardBackupSetList.Add(set);
                    break;
                case BackupSetType.Apv:
                default:
                    _allSet.ApvBackupSetList.Add(set);
                    break;
            }
        }

        /// <summary>
        /// Returns the live list held in _allSet, not a copy, so changes made by the caller reach
        /// the saved catalog.
        /// </summary>
        public BackupSetList GetBackupSetList(BackupSetType setType)
        {
            BackupSetList setList;

            switch (setType)
            {
                case BackupSetType.Mail:
                    setList = _allSet.EmlBackupSetList;
                    break;
                case BackupSetType.Filebox:
                    setList = _allSet.FileboxBackupSetList;
                    break;
                case BackupSetType.Board:
                    setList = _allSet.BoardBackupSetList;
                    break;
                case BackupSetType.Apv:
                default:
                    setList = _allSet.ApvBackupSetList;
                    break;
            }

            return setList;

        }

        /// <summary>
        /// Reports the buffer's position in the data file. This is only available after a writable
        /// Load, because _wtBuf is null in read-only mode.
        /// </summary>
        public long DataFilePosition
        {
            get
            {
                return _wtBuf.Position;
            }
        }

        /// <summary>
        /// Hands the first count bytes of the buffer to the WriteThroughBuffer, which writes them
        /// to the data file.
        /// </summary>
        public void AppendData(byte[] buffer, Int32 count)
        {
            _wtBuf.AppendData(buffer, count);
        }

        /// <summary>
        /// Copies fileLength bytes starting at filePosition in the data file into filePath,
        /// overwriting any existing file. With fileLength 2,500,000 the chunks are 1,048,576,
        /// 1,048,576 and 402,848 bytes. A read of zero bytes stops the copy early and leaves a
        /// shorter file. Exceptions other than DirectoryNotFoundException reach the caller.
        /// </summary>
        public void SaveDataToFile(string filePath, long filePosition, long fileLength)
        {
            // The seek runs only once, before the loop. A retry can still reuse it because the
            // directory error comes from opening the output file, before anything is read.
            _fileData.Seek(filePosition, SeekOrigin.Begin);

            do {
                try
                {
                    const int BUFFER_SIZE = 1048576;

                    using (FileStream f = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        byte[] buffer = new byte[BUFFER_SIZE];
                        long nLeft = fileLength;
                        while (nLeft > 0)
                        {
                            int size = (int)Math.Min(BUFFER_SIZE, nLeft);
                            size = _fileData.Read(buffer, 0, size);
                            // A read of zero bytes means the data file ended before fileLength
                            // bytes were copied.
                            if (size == 0)
                            {
                                break;
                            }
                            f.Write(buffer, 0, size);
                            nLeft -= size;
                        }
                    }
                    // Leaves the retry loop once the copy has finished.
                    break;   // successful. exit do loop.
                }
                catch (DirectoryNotFoundException)
                {
                    // 途中のフォルダが欠落していたら作成してやることを試みる
                    try
                    {
                        // Only a backslash counts as a separator. A path without one ends the
                        // retries, and the method returns without writing anything.
                        int p = filePath.LastIndexOf('\\');
                        if (p != -1)
                        {
                            string parentDir = filePath.Substring(0, p);
                            // Creates every missing folder in the parent path, and then the loop
                            // tries to open the file again.
                            Directory.CreateDirectory(parentDir);
                        }
                        else
                        {
                            break;  // failed. no more retries.
                        }
                    }
                    catch
                    {
                        // Failing to create the folder also ends the method silently, without
                        // reporting an error.
                        break;  // failed. no more retries.
                    }
                }
            } while (true);
        }

    }
}
