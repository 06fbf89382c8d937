/*
 * Copies the mailbox message files of the accounts listed in a text file. Do runs the initializer
 * steps. DoCopy reads the list, creates the numbered folders once, looks up each address and
 * copies its messages as .eml files into hashed subfolders. An exception that escapes the per-file
 * handling ends the run with one error line.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.WebSDK.User;
using TABS.MailCarrier.StgBase;



namespace solleno
{
	class CopyUsersMailbox
	{
		private Initializer _init = null;
        
		public CopyUsersMailbox()
		{
		}
        
		public void Do(string userListFile, string destFolder)
		{
			_init = new Initializer();
			if ( _init.Initialize() == true )
				if (_init.Impersonate() == true)
					if (_init.TestDatabase() == true)
						this.DoCopy(userListFile, destFolder);
		}

		private void DoCopy(string userListFile, string destFolder)
		{
			// Makes folder setup happen once, and only when the list has at least one non-empty
			// line.
			bool exec = true;
			try
			{
				Console.WriteLine("Reading accounts from {0}", userListFile);
				foreach (string mailAddr in System.IO.File.ReadAllLines(userListFile))
				{
					if (mailAddr.Length > 0)
					{
						if (exec == true)
						{
							exec = false;
							if (this.PrepareDestFolder(destFolder) == false)
								return ;
						}

						DomainUser user = new DomainUser (mailAddr);
						// An empty user id marks an unknown address, which is reported before the
						// next line is read.
						if (user.DomainUserID != Guid.Empty)
						{
							Console.WriteLine("------------------------------------------------------------");
							Console.WriteLine("{0}", mailAddr);

							DataSet ds = LoadAllMessage(user.DomainUserID);
							Console.WriteLine("\tMessages: {0}", ds.Tables[0].Rows.Count);
							CopyMessages(ds, destFolder);
						}
						else
						{
							Console.WriteLine("The account '{0}' doesn't exist.", mailAddr);
						}
					}
				}
				Console.WriteLine("");
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: {0}", ex.Message);
			}
		}

		private DataSet LoadAllMessage(Guid duId)
		{
			SqlConnection conn = new SqlConnection(_init.ConnString);
			SqlCommand cmd = new SqlCommand("select fg_id, mm_id from McMailboxMsg m, McMailboxFolder f, McRsMailBox r, McDomainUser d where m.md_id = f.md_id and f.mb_id = r.mb_id and r.mb_owner_id = d.du_id and d.du_id = @DuId", conn);
			cmd.Parameters.Add("@DuId", SqlDbType.UniqueIdentifier);
			cmd.Parameters["@DuId"].Value = duId;

			SqlDataAdapter adapter = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
	
			adapter.Fill(ds, "McMailboxMsg");

			return ds;
		}

		private void CopyMessages(DataSet ds, string destFolder)
		{
			int i = 0;
			int copied = 0;
			int skipped = 0;
			int noError = 0;
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				Guid msgId = (Guid)row["mm_id"];
				string srcMessage = _init.FileGroup.GetMsgFilePath((Guid)row["fg_id"], msgId);
				// The hash of the message id picks the folder. For example, hash 12 gives
				// destFolder\0012\ followed by the id and .eml.
				string dstMessage = string.Format("{0}\\{1:d4}\\{2}.eml", destFolder, McspUtil.GetHashValueFromGuid(msgId), msgId.ToString());

				try
				{
					System.IO.File.Copy(srcMessage, dstMessage, false);
					copied++;
				}
				catch (System.IO.IOException)
				{
					// Any IOException, such as a missing source or an already existing target,
					// counts as skipped rather than as an error.
					skipped++;
				}
				catch 
				{
					Console.Write("E");
					noError++;
				}

				// Prints one dot per ten messages tried, whatever each outcome was.
				if ((++i) % 10 == 0)
					Console.Write(".");
			}

			Console.WriteLine();
			Console.WriteLine("\tCopied: {0}, Skipped: {1}, Error: {2}", copied, skipped, noError);
		}

		private bool PrepareDestFolder(string destFolder)
		{
			bool bRet = true;

			Console.WriteLine("Preparing destination folders");
			try
			{
				// Creates 5003 folders, 0000 to 5002 inclusive. CreateDirectory leaves existing
				// folders as they are, so a rerun does not fail here.
				for (int i=0; i<=5002; i++)
				{
					System.IO.Directory.CreateDirectory(string.Format("{0}\\{1:d4}", destFolder, i));
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: {0}", ex.Message);
				bRet = false;
			}

			return bRet;
		}
	}
}
