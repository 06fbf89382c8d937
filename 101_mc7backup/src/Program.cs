/*
 * Parses the command line into one of three modes and runs it: listing backup sets, restoring from
 * a backup, or taking a full or differential backup. The first argument is always the backup name,
 * and the rest are switches, some of which consume the following argument. An AppConfig is
 * initialized, then impersonated, then checked against the database, in that order, and the chosen
 * worker receives it. Before a backup, the process waits on a named global mutex so that it does
 * not run while another process holds that mutex.
 */
using System;
using System.Threading;
using System.Security.Principal;
using System.Security.AccessControl;

namespace mc7backup
{
	class Program
	{
		/// <summary>
		/// Set to true by the Ctrl+C handler in Main, which cancels the default termination;
		/// nothing here resets it.
		/// </summary>
		public static bool forceExit = false;

		static void Main(string[] args)
		{
			// At least three arguments are required, so "MyBackup -folder d:\backup" passes this
			// check while "MyBackup -full" alone prints usage.
			if (args.Length < 3)
			{
				PrintUsage();
				return;
			}

			#region code to get each variable
			string backupName = "";
			string backupFolder = "";
			string backupDBFolder = "";
			string userAccount = "";
			// Int32.MaxValue marks that no -set was given. A -set value that fails to parse leaves
			// 0 through TryParse, and the check after the loop rejects 0 for a restore.
			int restoreSetNumber = Int32.MaxValue;
			string logFile = "";
			bool isFullBackup = false;
			bool isRenameFile = false;
			bool isDiffBackup = false;
			int diffBackupDays = 0;
			bool isListMoreDetail = false;
			bool isBackup = true;
			bool isRestore = false;
			bool isList = false;
			bool isSpecifiedNumber = false;

			// Index 0 is taken as the backup name whatever it contains. Switches are matched
			// case-insensitively and unknown ones are ignored. Switches that take a value advance
			// i, so the value is not read again as a switch.
			for(int i = 0; i < args.Length; ++i)
			{
				string s = (string)args[i];

				if (i == 0)
				{
					backupName = s;
				}
				else
				{
					switch (s.ToLower())
					{
						case "-folder":
							++i;
							backupFolder = (string)args[i];
							break;
						case "-dbfolder":
							++i;
							backupDBFolder = (string)args[i];
							break;
						case "-full":
							isFullBackup = true;
							break;
						case "-rename":
							isRenameFile = true;
							break;
						case "-diff":
							isDiffBackup = true;
							break;
						// -diffx turns on differential mode and also reads a day count. Plain
						// -diff leaves diffBackupDays at 0, and a non-numeric count also yields 0.
						case "-diffx":
							isDiffBackup = true;
							++i;
							Int32.TryParse((string)args[i], out diffBackupDays);
							break;
						case "-restore":
							isBackup = false;
							isRestore = true;
							break;
						// Both -restore and -list clear isBackup; when both are given, the
						// dispatch below runs the list.
						case "-list":
							isBackup = false;
							isList = true;
							break;
						case "-more":
							isListMoreDetail = true;
							break;
						case "-set":
							++i;
							Int32.TryParse((string)args[i], out restoreSetNumber);
							break;
						case "-log":
							++i;
							logFile = (string)args[i];
							break;
						case "-user":
							++i;
							userAccount = (string)args[i];
							break;
						case "-snapin":
							isSpecifiedNumber = true;
							// SQL SERVER SnapinID 
							break;
						default:
							break;
					}
				}
			}
			#endregion

			// Backup mode needs -full, -diff or -diffx. A restore needs a positive set number, so
			// "-set 0" or "-set abc" prints usage, while leaving out -set passes with
			// Int32.MaxValue.
			if ((isBackup && (!isFullBackup && !isDiffBackup)) || (isRestore && restoreSetNumber <= 0))
			{
				PrintUsage();
				return;
			}

			// グループポリシー　ユーザ設定　→　「Ctrl＋Cを無効にする」を設定（勝手に停止してしまう。）
			Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
				{
					// Cancelling keeps the process running after Ctrl+C; only forceExit records
					// the request.
					e.Cancel = true;
					forceExit = true;
				};

			// Each step runs only if the previous one succeeded. A failed TestDatabase prints
			// nothing here, and the log writer is closed on every path that reaches the end of
			// Main.
			AppConfig appConfig = new AppConfig();
			if (appConfig.Initialize(logFile, backupName))
			{
				if (appConfig.Impersonate())
				{
					if (appConfig.TestDatabase())
					{
						if (isList)
						{
							//list backup sets
							SetList list = new SetList(appConfig);
							list.Do(backupName, backupFolder, isListMoreDetail);
						}
						else if (isRestore)
						{
							//process restoring
							Restore restore = new Restore(appConfig);
							restore.Do(backupName, backupFolder, restoreSetNumber, userAccount);
						}
						else
						{
							Mutex fileCleanerMutex = null;
							try
							{
								// If no process has created this named mutex,
								// WaitHandleCannotBeOpenedException leaves fileCleanerMutex null
								// and the backup proceeds without waiting.
								fileCleanerMutex = Mutex.OpenExisting(@"Global\mc7_del_filegroup_file", MutexRights.FullControl);
								// Waits up to 60000 ms (60 seconds) for ownership; on timeout the
								// backup is not run.
								if (fileCleanerMutex.WaitOne(60000))
								{
									Console.WriteLine("Syncing to the manager process for backup.");
									appConfig.logWriter.Write("Syncing to the manager process for backup.");
								}
								else
								{
									Console.WriteLine("Error: cannot process because of deleting data. Try later.");
									appConfig.logWriter.Write("Error: cannot process because of deleting data. Try later.");
									appConfig.logWriter.Close();
									return;
								}
							}
							catch (WaitHandleCannotBeOpenedException)
							{
								// ignore
							}
							catch (Exception e)
							{
								// Any other failure while opening or waiting on the mutex ends the
								// program before the backup starts.
								Console.WriteLine("Cannot sync to the manager process for backup: " + e.Message);
								return;
							}

							//do backup
							Backup backup = new Backup(appConfig);
							backup.Do(backupName, backupFolder, backupDBFolder, isFullBackup, isSpecifiedNumber, diffBackupDays, isRenameFile);

							// Released only when the mutex was opened and acquired above, and only
							// after Backup.Do returns.
							if (fileCleanerMutex != null)
							{
								fileCleanerMutex.ReleaseMutex();
							}
						}
					}
				}
				else
				{
					Console.WriteLine("Error: cannot impersonate to {0}.", appConfig.ImpersonateAccount);
				}
			}
			else
			{
				Console.WriteLine("Error: cannot initialize this program.");
			}
			appConfig.logWriter.Close();
		}

		/// <summary>
		/// output program usage
		/// </summary>
		static void PrintUsage()
		{
			Console.WriteLine("Backup Usage:\n  mc7backup backup_name -folder backup_folder [-dbfolder db_backup_folder]\n\t[-full | -diff] [-log log_file_name]");
			Console.WriteLine("\tbackup_name: filename created for backup");
			Console.WriteLine("\t-folder backup_folder: folder to save backup files");
			Console.WriteLine("\t-dbfolder db_backup_folder: folder to save backup file for database");
			Console.WriteLine("\t    if not specified the backup_folder is used.");
			Console.WriteLine("\t-full: full backup");
			Console.WriteLine("\t-diff: differential backup");
			Console.WriteLine("\t-log: log_file: log file for writing backup process");
			Console.WriteLine("Example: mc7backup MyBackup -folder d:\\backup -full");
			Console.WriteLine("Example: mc7backup MyBackup -folder d:\\backup -diff");

			Console.WriteLine();

			Console.WriteLine("Restore Usage:\n  mc7backup backup_name -restore -folder backup_folder [-set set_number]");
			Console.WriteLine("\tbackup_name: filename for restoring");
			Console.WriteLine("\t-folder backup_folder: folder to save backup files");
			Console.WriteLine("\t-set set_number: number of backup set for restoring");
			Console.WriteLine("\t    if not specified all the backup sets are restored.");
			Console.WriteLine("Example: mc7backup MyBackup -restore -folder d:\\backup -set 3");

			Console.WriteLine();

			Console.WriteLine("Restore Usage(indivisual message):\n  mc7backup backup_name -restore -folder backup_folder [-set set_number] -user mail_address");
			Console.WriteLine("\tbackup_name: filename for restoring");
			Console.WriteLine("\t-folder backup_folder: folder to save backup files");
			Console.WriteLine("\t-set set_number: number of backup set for restoring");
			Console.WriteLine("\t    if not specified all the backup sets are restored.");
			Console.WriteLine("\t-user mail_address: user mail address for restoring");
			Console.WriteLine("Example: mc7backup MyBackup -restore -folder d:\\backup -set 3 -user test@mailhost.example");

			Console.WriteLine();

			Console.WriteLine("List Backup Set Usage:\n  mc7backup backup_name -list -folder backup_folder");
			Console.WriteLine("\tbackup_name: filename created for backup");
			Console.WriteLine("\t-folder backup_folder: folder to save backup files");
			Console.WriteLine("Example: mc7backup MyBackup -list -folder d:\\backup");
		}
	}
}
