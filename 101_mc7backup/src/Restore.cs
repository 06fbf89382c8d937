/*
 * Restores data from a pair of backup files (.bkset and .bkdat) back into the mail system's file
 * store. A full restore walks the chosen backup set for messages, filebox files, board files and
 * apv files, in that order. It writes back only items that still have a database row but whose
 * file is missing, then deletes message rows whose files are still absent. A per-user restore
 * instead re-imports that user's messages that no longer have a database row into the user's
 * folders. The shared FileGroup builds each file path from a file group ID and an item ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;

namespace mc7backup
{
	/// <summary>
	/// implemant restore form backup file
	/// </summary>
	class Restore
	{
		/// <summary>
		/// Copied from AppConfig; every database helper builds its own SqlConnection from this
		/// string.
		/// </summary>
		string _connString;			//connection string to Database
		/// <summary>
		/// Created in Do only after the backup files load, so every helper that resolves a path
		/// must run after that point.
		/// </summary>
		FileGroup _fileGroup;		//object for getting file path

		/// <summary>
		/// Shared log writer owned by AppConfig; this class writes to it but never closes it.
		/// </summary>
		LogWriter _logw;

		/// <summary>
		/// initialize parameter
		/// </summary>
		public Restore(AppConfig appConfig)
		{
			_connString = appConfig.ConnString;
			_logw = appConfig.logWriter;
		}

		/// <summary>
		/// Restore from backup file
		/// </summary>
		public void Do(string backupName, string backupFolder, int setNo, string userAccount)
		{
			//create backup set filename and backup data filename
			string backupSetPath = string.Format(@"{0}\{1}.bkset", backupFolder == "" ? "." : backupFolder, backupName);
			// An empty folder means the current directory, e.g. folder "" and name "MyBackup" give
			// .\MyBackup.bkset and .\MyBackup.bkdat.
			string backupDataPath = string.Format(@"{0}\{1}.bkdat", backupFolder == "" ? "." : backupFolder, backupName);


			//open backup file
			BackupStorage storage = new BackupStorage();
			// If loading fails, Do returns without touching the database.
			if (!storage.Load(backupSetPath, backupDataPath, true, _logw))
			{
				return;
			}

			_fileGroup = new FileGroup(_connString, "");

			// An empty account selects the full restore. Its four categories run in order and stop
			// at the first one that returns false. CleanUnlinkMessages runs only after all four
			// succeed, so message files restored above are already back when rows with missing
			// files are pruned.
			if (userAccount == "")
			{
				//restore messages
				if (!RestoreMessages(storage, setNo))
				{
					return;
				}

				//restore filebox files
				if (!RestoreFileboxFiles(storage, setNo))
				{
					return;
				}

				//restore board files
				if (!RestoreBoardFiles(storage, setNo))
				{
					return;
				}

				//restore apv files
				if (!RestoreApvFiles(storage, setNo))
				{
					return;
				}

				//remove unlink messages
				CleanUnlinkMessages();
			}
			else
			{
				//get specified user ID
				Guid ownerId = GetUserID(userAccount);
				// GetUserID returns Guid.Empty when the address does not split into exactly two
				// parts or does not match exactly one user.
				if (ownerId != Guid.Empty)
				{
					RestorePartialMessages(storage, setNo, ownerId);
				}
				else
				{
					Console.WriteLine("\nError: Cannot find the user {0}", userAccount);
					_logw.Write("\nError: Cannot find the user " + userAccount);
				}
			}
		}

		/// <summary>
		/// restore message from backup storage
		/// </summary>
		bool RestoreMessages(BackupStorage storage, int setNo)
		{
			// An item is written back only when exactly one McMailboxMsg row names it and the file
			// at the path built from that row's fg_id is missing. Items with no row, or whose file
			// already exists, are skipped. Only IOException is caught, so a SqlException from
			// DeleteFromFileDeleted propagates out of this method and out of Do.
			bool ret = false;

			// Passed to the helpers still closed; SqlDataAdapter.Fill opens and closes a closed
			// connection by itself.
			SqlConnection conn = new SqlConnection(_connString);
			PrintPercent pp = new PrintPercent(false);	//show processing percentage

			Console.Write("Restoring from backup set for messages...");
			_logw.Write("Restoring from backup set for messages");

			Guid fileGroupId;
			BackupSet set = storage.GetSpecifiedBackupSet(BackupStorage.BackupSetType.Mail, setNo);
			// Sized to the set's item count so that each ProgressStep advances the displayed
			// percentage.
			pp.StoreCursorPosition(set.Items.Count);

			try
			{
				foreach(KeyValuePair<Guid, BackupItem> pair in set.Items)
				{
					Guid itemId = pair.Key;
					BackupItem item = pair.Value;

					//check exist at file process database
					if (ExistMessageInDB(conn, itemId, out fileGroupId))
					{
						//get restore file path
						string fileName = _fileGroup.GetMsgFilePath(fileGroupId, itemId);
						if (!File.Exists(fileName))
						{
							// The item's McFileDeleted row is removed before its data is written
							// back to the file.
							DeleteFromFileDeleted(itemId);
							// Copies item.FileLength bytes, starting at item.FilePosition in the
							// data file, to the resolved path.
							storage.SaveDataToFile(fileName, item.FilePosition, item.FileLength);
						}
					}
					pp.ProgressStep();
				}
				pp.RestoreCursorPosition();
				Console.WriteLine("OK  ");
				_logw.Write("Restoring from backup set for messages...OK");

				ret = true;
			}
			catch (IOException e)
			{
				Console.WriteLine("\nError: Cannot restore the backup set. {0}", e.Message);
				_logw.Write("\nError: Cannot restore the backup set. " + e.Message);
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// restore partial message from backup storage
		/// </summary>
		bool RestorePartialMessages(BackupStorage storage, int setNo, Guid ownerId)
		{
			// Restores messages owned by ownerId that have no McMailboxMsg row, re-importing each
			// one through MailboxMsg.SaveIntoFolder instead of writing into the file store
			// directly. Unlike the full restore, every exception is caught and reported, and the
			// result is false.
			bool ret = false;

			SqlConnection conn = new SqlConnection(_connString);
			PrintPercent pp = new PrintPercent(false);

			Guid fileGroupId;
			// Each message is staged as {temp}\{itemId}.eml and deleted after import.
			string tempPath = Path.GetTempPath();

			Console.Write("Restoring partial messages from backup set...");
			_logw.Write("Restoring partial messages from backup set");

			BackupSet set = storage.GetSpecifiedBackupSet(BackupStorage.BackupSetType.Mail, setNo);
			pp.StoreCursorPosition(set.Items.Count);

			try
			{
				int restoreMessageCount = 0;

				Guid inboxId;
				// Maps mailbox ID to folder ID, and also returns the mcInbox folder, which is the
				// fallback target.
				Dictionary<Guid, Guid> mailboxFolderIdList = GetMailboxFolderId(ownerId, out inboxId);

				foreach(KeyValuePair<Guid, BackupItem> pair in set.Items)
				{
					Guid itemId = pair.Key;
					BackupItem item = pair.Value;

					if (item.Owner == ownerId && !ExistMessageInDB(conn, itemId, out fileGroupId))
					{
						Guid mboxFolderId;
						// A message whose backed-up MboxId is not among the user's mailboxes goes
						// to the inbox.
						if (!mailboxFolderIdList.TryGetValue(item.MboxId, out mboxFolderId))
						{
							mboxFolderId = inboxId;	//use inbox instead if not exist specified mailbox
						}
						// When no mcInbox folder was found, inboxId stays empty and no message is
						// restored, including messages whose mailbox is mapped.
						if (inboxId != Guid.Empty)
						{
							//remove data from McFileDeleted table
							DeleteFromFileDeleted(itemId);

							//restore each file
							string tempFilePath = string.Format(@"{0}\{1}.eml", tempPath, itemId);
							storage.SaveDataToFile(tempFilePath, item.FilePosition, item.FileLength);
							MailboxMsg msg = new MailboxMsg(_connString, _fileGroup);
							// Saved as read, with no action flag and an empty final argument.
							msg.SaveIntoFolder(tempFilePath, itemId, mboxFolderId, Mcsp.MsgNewFlag.eRead, Mcsp.MsgActionFlag.eNull, "");
							File.Delete(tempFilePath);
							++restoreMessageCount;
						}
					}
					pp.ProgressStep();
				}
				pp.RestoreCursorPosition();
				Console.WriteLine("OK  ");
				_logw.Write("Restoring partial messages from backup set...OK");

				// The count is printed only when at least one message was restored.
				if (restoreMessageCount > 0)
				{
					Console.WriteLine("{0} messages are restored.", restoreMessageCount);
				}

				ret = true;
			}
			catch (IOException e)
			{
				Console.WriteLine("\nError: Cannot restore the backup set. {0}", e.Message);
				_logw.Write("\nError: Cannot restore the backup set. " + e.Message);
				ret = false;
			}
			catch (Exception e)
			{
				Console.WriteLine("\nError: Cannot restore the backup set. {0}", e.Message);
				_logw.Write("\nError: Cannot restore the backup set. " + e.Message);
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// get mailbox folder list from specified user
		/// </summary>
		Dictionary<Guid, Guid> GetMailboxFolderId(Guid userId, out Guid inboxId)
		{
			// Stays Guid.Empty if no returned folder is named mcInbox; if several are, the last
			// one read wins.
			inboxId = Guid.Empty;
			Dictionary<Guid, Guid> ret = new Dictionary<Guid, Guid>();

			SqlConnection conn = new SqlConnection(_connString);
			string cmdText = "SELECT a.mb_id, md_id, md_name";
			cmdText += " FROM  dbo.McDomainUser u, dbo.McRsMailBox a, dbo.McMailboxFolder b";
			// Joins the user, mailbox and folder tables to return, for each of the user's
			// mailboxes, the folders whose md_parent equals the fixed value in the query.
			cmdText += " WHERE u.du_id=a.mb_owner_id AND a.mb_id=b.mb_id AND b.md_parent='{00000000-0000-0000-0000-000000000000}' AND u.du_id=@userId";
			try
			{
				SqlCommand comm = new SqlCommand(cmdText, conn);
				comm.Parameters.Add("@userId", SqlDbType.UniqueIdentifier);
				comm.Parameters["@userId"].Value = userId;

				SqlDataAdapter adapter = new SqlDataAdapter(comm);
				DataSet ds = new DataSet();
				adapter.Fill(ds, "McMailboxFolder");

				foreach(DataRow row in ds.Tables[0].Rows)
				{
					// Keyed by mb_id, so a second row for the same mailbox makes Dictionary.Add
					// throw ArgumentException. That exception is not caught here and reaches the
					// caller's general catch.
					ret.Add((Guid)row[0], (Guid)row[1]);
					if ((string)row[2] == "mcInbox")
					{
						inboxId = (Guid)row[1];
					}
				}
			}
			catch(SqlException e)
			{
				// On a database error, the map built so far is returned, possibly empty and with
				// inboxId still empty.
				Console.WriteLine("\nDatabase Error: {0}", e.Message);
				_logw.Write("\tError: " + e.Message);
			}

			return ret;
		}

		/// <summary>
		/// restore from backup storage
		/// </summary>
		bool RestoreFileboxFiles(BackupStorage storage, int setNo)
		{
			// Same pattern as RestoreMessages, but the row check is against McFileboxFile by fl_id
			// and the path comes from GetDataFilePath instead of GetMsgFilePath.
			bool ret = false;

			SqlConnection conn = new SqlConnection(_connString);
			PrintPercent pp = new PrintPercent(false);	//show processing percentage

			Console.Write("Restoring from backup set for filebox files...");
			_logw.Write("Restoring from backup set for filebox files");

			Guid fileGroupId;
			BackupSet set = storage.GetSpecifiedBackupSet(BackupStorage.BackupSetType.Filebox, setNo);
			pp.StoreCursorPosition(set.Items.Count);

			try
			{
				foreach(KeyValuePair<Guid, BackupItem> pair in set.Items)
				{
					Guid itemId = pair.Key;
					BackupItem item = pair.Value;

					//check exist at file process database
					if (ExistFileboxFileInDB(conn, itemId, out fileGroupId))
					{
						//get restore file path
						string fileName = _fileGroup.GetDataFilePath(fileGroupId, itemId);
						if (!File.Exists(fileName))
						{
							DeleteFromFileDeleted(itemId);
							storage.SaveDataToFile(fileName, item.FilePosition, item.FileLength);
						}
					}
					pp.ProgressStep();
				}
				pp.RestoreCursorPosition();
				Console.WriteLine("OK  ");
				_logw.Write("Restoring from backup set for filebox files...OK");

				ret = true;
			}
			catch (IOException e)
			{
				Console.WriteLine("\nError: Cannot restore the backup set. {0}", e.Message);
				_logw.Write("\nError: Cannot restore the backup set. " + e.Message);
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// restore from backup storage
		/// </summary>
		bool RestoreBoardFiles(BackupStorage storage, int setNo)
		{
			// Same pattern for board files: rows in McBoardFile by bf_id, with the path from
			// GetDataFilePath.
			bool ret = false;

			SqlConnection conn = new SqlConnection(_connString);
			PrintPercent pp = new PrintPercent(false);	//show processing percentage

			Console.Write("Restoring from backup set for board files...");
			_logw.Write("Restoring from backup set for board files");

			Guid fileGroupId;
			BackupSet set = storage.GetSpecifiedBackupSet(BackupStorage.BackupSetType.Board, setNo);
			pp.StoreCursorPosition(set.Items.Count);

			try
			{
				foreach(KeyValuePair<Guid, BackupItem> pair in set.Items)
				{
					Guid itemId = pair.Key;
					BackupItem item = pair.Value;

					//check exist at file process database
					if (ExistBoardFileInDB(conn, itemId, out fileGroupId))
					{
						//get restore file path
						string fileName = _fileGroup.GetDataFilePath(fileGroupId, itemId);
						if (!File.Exists(fileName))
						{
							DeleteFromFileDeleted(itemId);
							storage.SaveDataToFile(fileName, item.FilePosition, item.FileLength);
						}
					}
					pp.ProgressStep();
				}
				pp.RestoreCursorPosition();
				Console.WriteLine("OK  ");
				_logw.Write("Restoring from backup set for board files...OK");

				ret = true;
			}
			catch (IOException e)
			{
				Console.WriteLine("\nError: Cannot restore the backup set. {0}", e.Message);
				_logw.Write("\nError: Cannot restore the backup set. " + e.Message);
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// restore from backup storage
		/// </summary>
		bool RestoreApvFiles(BackupStorage storage, int setNo)
		{
			// Same pattern for apv files: rows in ApvFile by apf_id. The DataSet table name
			// McApvFile used below is only a label and does not have to match the SQL table.
			bool ret = false;

			SqlConnection conn = new SqlConnection(_connString);
			PrintPercent pp = new PrintPercent(false);	//show processing percentage

			Console.Write("Restoring from backup set for apv files...");
			_logw.Write("Restoring from backup set for apv files");

			Guid fileGroupId;
			BackupSet set = storage.GetSpecifiedBackupSet(BackupStorage.BackupSetType.Apv, setNo);
			pp.StoreCursorPosition(set.Items.Count);

			try
			{
				foreach(KeyValuePair<Guid, BackupItem> pair in set.Items)
				{
					Guid itemId = pair.Key;
					BackupItem item = pair.Value;

					//check exist at file process database
					if (ExistApvFileInDB(conn, itemId, out fileGroupId))
					{
						//get restore file path
						string fileName = _fileGroup.GetDataFilePath(fileGroupId, itemId);
						if (!File.Exists(fileName))
						{
							DeleteFromFileDeleted(itemId);
							storage.SaveDataToFile(fileName, item.FilePosition, item.FileLength);
						}
					}
					pp.ProgressStep();
				}
				pp.RestoreCursorPosition();
				Console.WriteLine("OK  ");
				_logw.Write("Restoring from backup set for apv files...OK");

				ret = true;
			}
			catch (IOException e)
			{
				Console.WriteLine("\nError: Cannot restore the backup set. {0}", e.Message);
				_logw.Write("\nError: Cannot restore the backup set. " + e.Message);
				ret = false;
			}

			return ret;
		}

		/// <summary>
		///  remove message files are not linked in database
		/// </summary>
		void CleanUnlinkMessages()
		{
			//get all mailbox message list
			DataSet ds = GetAllMailboxMsg();
			// A null DataSet means the query failed; cleaning is then skipped without a message.
			if (ds == null)
				return;

			PrintPercent pp = new PrintPercent(false);
			Console.Write("Cleaning unlink message files...");
			_logw.Write("Cleaning unlink message files");

			//count
			pp.StoreCursorPosition(ds.Tables[0].Rows.Count);

			Guid fileGrpId;
			Guid itemId;
			string path;

			foreach(DataRow row in ds.Tables[0].Rows)
			{
				fileGrpId = (Guid)row[0];
				itemId = (Guid)row[1];
				path = _fileGroup.GetMsgFilePath(fileGrpId, itemId);
				// A message row whose file is still absent after the restore steps is deleted
				// through Mcsp.McMailboxMsgDeleteEx on its own opened connection.
				if (!File.Exists(path))
				{
					SqlConnection conn = new SqlConnection(_connString);
					try
					{
						conn.Open();
						Mcsp.McMailboxMsgDeleteEx(conn, itemId);
					}
					catch (SqlException)
					{
					}
					finally
					{
						// SQL errors for one row are swallowed so the remaining rows are still
						// checked; the connection is closed either way.
						conn.Close();
					}
				}
				pp.ProgressStep();
			}

			pp.RestoreCursorPosition();
			Console.WriteLine("OK  ");
			_logw.Write("Cleaning unlink message files...OK");
		}

		#region check database
		/// <summary>
		/// check existance of record from database
		/// </summary>
		bool ExistMessageInDB(SqlConnection conn, Guid itemId, out Guid fileGroupId)
		{
			// Returns true, with the row's fg_id, only when exactly one row matches. Zero rows,
			// several rows or a SqlException (printed but not logged) give false, and the caller
			// then skips the item.
			bool isExist = false;
			fileGroupId = Guid.Empty;

			try
			{
				string cmdText = "SELECT fg_id FROM dbo.McMailboxMsg WHERE mm_id=@ItemId";
				SqlCommand comm = new SqlCommand(cmdText, conn);
				comm.Parameters.Add("@ItemId", SqlDbType.UniqueIdentifier);
				comm.Parameters["@ItemId"].Value = itemId;

				SqlDataAdapter adapter = new SqlDataAdapter(comm);
				DataSet ds = new DataSet();
				adapter.Fill(ds, "McMailboxMsg");

				//check it is one
				if (ds.Tables[0].Rows.Count == 1)
				{
					DataRow row = ds.Tables[0].Rows[0];
					fileGroupId = (Guid)row["fg_id"];
					isExist = true;
				}
			}
			catch(SqlException e)
			{
				Console.WriteLine("\nDatabase Error: {0}", e.Message);
			}

			return isExist;
		}

		/// <summary>
		/// check existance of record from database
		/// </summary>
		bool ExistFileboxFileInDB(SqlConnection conn, Guid itemId, out Guid fileGroupId)
		{
			// Same rule as ExistMessageInDB, checked against McFileboxFile.fl_id.
			bool isExist = false;
			fileGroupId = Guid.Empty;

			try
			{
				string cmdText = "SELECT fg_id FROM dbo.McFileboxFile WHERE fl_id=@ItemId";
				SqlCommand comm = new SqlCommand(cmdText, conn);
				comm.Parameters.Add("@ItemId", SqlDbType.UniqueIdentifier);
				comm.Parameters["@ItemId"].Value = itemId;

				SqlDataAdapter adapter = new SqlDataAdapter(comm);
				DataSet ds = new DataSet();
				adapter.Fill(ds, "McFileboxFile");

				//check it is one
				if (ds.Tables[0].Rows.Count == 1)
				{
					DataRow row = ds.Tables[0].Rows[0];
					fileGroupId = (Guid)row["fg_id"];
					isExist = true;
				}
			}
			catch(SqlException e)
			{
				Console.WriteLine("\nDatabase Error: {0}", e.Message);
			}

			return isExist;
		}

		/// <summary>
		/// check existance of record from database
		/// </summary>
		bool ExistBoardFileInDB(SqlConnection conn, Guid itemId, out Guid fileGroupId)
		{
			// Same rule as ExistMessageInDB, checked against McBoardFile.bf_id.
			bool isExist = false;
			fileGroupId = Guid.Empty;

			try
			{
				string cmdText = "SELECT fg_id FROM dbo.McBoardFile WHERE bf_id=@ItemId";
				SqlCommand comm = new SqlCommand(cmdText, conn);
				comm.Parameters.Add("@ItemId", SqlDbType.UniqueIdentifier);
				comm.Parameters["@ItemId"].Value = itemId;

				SqlDataAdapter adapter = new SqlDataAdapter(comm);
				DataSet ds = new DataSet();
				adapter.Fill(ds, "McBoardFile");

				//check it is one
				if (ds.Tables[0].Rows.Count == 1)
				{
					DataRow row = ds.Tables[0].Rows[0];
					fileGroupId = (Guid)row["fg_id"];
					isExist = true;
				}
			}
			catch(SqlException e)
			{
				Console.WriteLine("\nDatabase Error: {0}", e.Message);
			}

			return isExist;
		}

		/// <summary>
		/// check existance of record from database
		/// </summary>
		bool ExistApvFileInDB(SqlConnection conn, Guid itemId, out Guid fileGroupId)
		{
			// Same rule as ExistMessageInDB, checked against ApvFile.apf_id.
			bool isExist = false;
			fileGroupId = Guid.Empty;

			try
			{
				string cmdText = "SELECT fg_id FROM dbo.ApvFile WHERE apf_id=@ItemId";
				SqlCommand comm = new SqlCommand(cmdText, conn);
				comm.Parameters.Add("@ItemId", SqlDbType.UniqueIdentifier);
				comm.Parameters["@ItemId"].Value = itemId;

				SqlDataAdapter adapter = new SqlDataAdapter(comm);
				DataSet ds = new DataSet();
				adapter.Fill(ds, "McApvFile");

				//check it is one
				if (ds.Tables[0].Rows.Count == 1)
				{
					DataRow row = ds.Tables[0].Rows[0];
					fileGroupId = (Guid)row["fg_id"];
					isExist = true;
				}
			}
			catch(SqlException e)
			{
				Console.WriteLine("\nDatabase Error: {0}", e.Message);
			}

			return isExist;
		}
		#endregion

		/// <summary>
		/// get all message information from database
		/// </summary>
		DataSet GetAllMailboxMsg()
		{
			// Loads fg_id and mm_id for every message into one DataSet; a SqlException yields null
			// instead of a partial result.
			DataSet ds = null;

			SqlConnection conn = new SqlConnection(_connString);

			string cmdText = "SELECT fg_id, mm_id FROM dbo.McMailboxMsg";
			try
			{
				SqlCommand comm = new SqlCommand(cmdText, conn);

				SqlDataAdapter adapter = new SqlDataAdapter(comm);
				ds = new DataSet();
				adapter.Fill(ds, "McMailboxMsg");
			}
			catch(SqlException)
			{
				ds = null;
			}

			return ds;
		}

		/// <summary>
		/// get use id from user mail address
		/// </summary>
		Guid GetUserID(string userAccount)
		{
			Guid eUserId = Guid.Empty;

			//split user account
			string[] userId = userAccount.Split('@');
			if (userId.Length == 2)
			{
				SqlConnection conn = new SqlConnection(_connString);

				DataSet ds = Mcsp.McDomainUserSelectByUser(conn, userId[0], userId[1]);
				// Exactly one matching user is required; no match or several matches also return
				// Guid.Empty.
				if (ds.Tables[0].Rows.Count == 1)
				{
					DataRow row = ds.Tables[0].Rows[0];
					eUserId = (Guid)row["du_id"];
				}
			}

			return eUserId;
		}

		/// <summary>
		/// delete the file information from McFileDelete table
		/// </summary>
		void DeleteFromFileDeleted(Guid fileId)
		{
			// Deletes any McFileDeleted row whose f_id equals the given ID, and zero matches is
			// not an error. There is no catch, so a SqlException reaches the caller after finally
			// closes the connection.
			SqlConnection conn = new SqlConnection(_connString);

			try
			{
				conn.Open();
				SqlCommand comm = new SqlCommand("DELETE FROM McFileDeleted WHERE f_id=@id", conn);
				comm.Parameters.Add("@id", SqlDbType.UniqueIdentifier);
				comm.Parameters["@id"].Value = fileId;
				comm.ExecuteNonQuery();
			}
			finally
			{
				conn.Close();
			}
		}
	}
}
