/*
 * Copies a domain's stored mail message files and data files into a destination folder, keeping
 * each file's path below its file group root. CopyDomainResource runs the initializer steps and
 * creates the Mailbox and Filebox subfolders. It then runs the mailbox copy and the filebox copy,
 * in that order, each with its own timer. The Get methods collect file group and file id pairs
 * from several queries, and the Copy methods resolve them to source paths through the
 * initializer's file group. A Ctrl+C handler sets a shared flag that the loops check after each
 * file, so a stop takes effect between files.
 */
using System;

namespace solleno
{
	class CopyStorage
	{
		/// <summary>
		/// Pairs a file group id with a file id, since the file group needs both to resolve a
		/// source path.
		/// </summary>
		private class StorageFile
		{
			public Guid FgId {get; set;}
			public Guid FileId {get; set;}
		}

		private Initializer _init = null;
		/// <summary>
		/// Set by the cancel handler and read by both copy loops and by CopyDomainResource between
		/// phases. Nothing resets it once it is true.
		/// </summary>
		private bool _ctrl_break = false;

		public CopyStorage()
		{
			// Setting e.Cancel keeps the process alive after Ctrl+C so the current file can
			// finish. The message prints only on the first press; later presses just cancel again.
			Console.CancelKeyPress += new ConsoleCancelEventHandler( delegate( object sender, ConsoleCancelEventArgs e ) 
			{
				if( ! _ctrl_break )
				{ 
					Console.ForegroundColor = ConsoleColor.Red;
					Console.WriteLine( "\nPlease wait for a moment to exit." );
					Console.ResetColor();
				}
				e.Cancel = true;
				_ctrl_break = true;
			});
		}

		/// <summary>
		/// Returns silently when a subfolder cannot be made or a phase fails, because CreateFolder
		/// and the copy methods print their own errors. The filebox phase does not start after a
		/// Ctrl+C stop in the mailbox phase.
		/// </summary>
		public void CopyDomainResource( string domain, string destRootFolder )
		{
			_init = new Initializer();
			if (_init.Initialize() == true)
			{
				if (_init.Impersonate() == true)
				{
					if (_init.TestDatabase() == true)
					{
						// Both subfolders are made before any copying, so a folder failure stops
						// the run with nothing copied.
						string mailboxStorage = string.Format( "{0}\\Mailbox", destRootFolder );
						if( ! this.CreateFolder( mailboxStorage ) )
							return;

						string fileboxStorage = string.Format( "{0}\\Filebox", destRootFolder );
						if( ! this.CreateFolder( fileboxStorage ) )
							return;

						Console.ForegroundColor = ConsoleColor.Green;
						Console.WriteLine( "*** Press Ctrl+C to exit safely ***" );
						Console.ResetColor();

						ElapedTime mboxElapse = new ElapedTime( );
						if( ! this.CopyMailboxFiles( domain, mailboxStorage, mboxElapse ) )
							return;
						// Needed because a Ctrl+C stop also returns true. Without it the run would
						// print the total and go on to the filebox phase.
						if( _ctrl_break )
							return;
						Console.WriteLine( "\nTotal elapsed time: {0}", mboxElapse.GetFormmatedTotalElapsed() );

						ElapedTime fboxElapse = new ElapedTime( );
						if( ! this.CopyFileboxFiles( domain, fileboxStorage, fboxElapse ) )
							return;
						if( _ctrl_break )
							return;
						Console.WriteLine( "\nTotal elapsed time: {0}", fboxElapse.GetFormmatedTotalElapsed() );
					}
				}
			}
		}

		/// <summary>
		/// Returns false to abort the run on a folder failure or a copy error it does not tolerate.
		/// Returns true when the list is done or Ctrl+C stopped it.
		/// </summary>
		private bool CopyMailboxFiles( string domain, string destRootFolder, ElapedTime es )
		{
			TABS.MailCarrier.AuxLib.FileGroup fileGroup = _init.FileGroup;
			System.Collections.Generic.List<StorageFile> files = this.GetMailboxFiles( domain );

			int totalCount = files.Count;
			Console.WriteLine( "{0} mailbox files for {1} will be copied.", totalCount, domain );

			int handledCount = 0;
			int oldRate = -1;
			// Records where the progress line starts so each update overwrites it in place. xPos
			// holds the row and yPos the column, which is the left-then-top order
			// SetCursorPosition takes below.
			int xPos = Console.CursorTop;
			int yPos = Console.CursorLeft;

			foreach( StorageFile storageFile in files )
			{
				string fgFileComple = fileGroup.GetMsgFileGroup( storageFile.FgId );
				string mailCompleFile = fileGroup.GetMsgFilePath( storageFile.FgId, storageFile.FileId );
				// The part of the source path after the group root is appended to the destination,
				// so the layout below the root is kept. For a root C:\g and a file C:\g\0042\f,
				// the target is destRootFolder\0042\f. This needs the file path to start with the
				// root path, and it runs outside the try block.
				string relativePath  = mailCompleFile.Substring( fgFileComple.Length );
				string localFileName = string.Format( "{0}{1}", destRootFolder, relativePath );

				// The hash is formatted to at least four digits, so hash 7 gives
				// destRootFolder\0007.
				string hashFolder    = string.Format( "{0}\\{1:D4}", destRootFolder, TABS.MailCarrier.StgBase.McspUtil.GetHashValueFromGuid( storageFile.FileId ) );
				try
				{
					if( !this.CreateFolder( hashFolder ) )
						return false;

					// With overwrite false, an existing target raises IOException, which is
					// handled below.
					System.IO.File.Copy( mailCompleFile, localFileName, false );
				}
				catch( System.IO.FileNotFoundException ex )
				{
					// A missing source is reported and the loop moves on. This catch must stay
					// above the IOException one, because FileNotFoundException derives from
					// IOException.
					Console.WriteLine( "Cannot copy file \"{0}\": {1}", mailCompleFile, ex.Message );
				}
				catch( System.IO.IOException ex )
				{
					// Other I/O errors are ignored when the target already exists, so a rerun
					// after a stop passes over files copied before. Otherwise the run aborts.
					if( ! System.IO.File.Exists( localFileName ) )
					{
						Console.WriteLine( "Cannot copy file \"{0}\": {1}", mailCompleFile, ex.Message );
						return false;
					}
				}
				catch( Exception ex )
				{
					Console.WriteLine( "Cannot copy file \"{0}\": {1}", mailCompleFile, ex.Message );
					return false;
				}

				// The flag is checked after the file is handled, so a stopped file is not counted
				// in the progress.
				if( _ctrl_break )
					break;

				handledCount++;
				// The progress is an integer percent and redraws only when it rises. With 250
				// files it redraws at file 1 (0%), 3 (1%), 5 (2%) and so on. An empty list never
				// enters the loop, so there is no division by zero.
				int newRate = handledCount * 100 / totalCount;
				if( newRate > oldRate )
				{
					Console.SetCursorPosition( yPos, xPos );
					Console.Write( "{0}/{1} ({2}%, {3})", handledCount, totalCount, newRate, es.GetFormmatedTotalElapsed() );
					oldRate = newRate;

					// The pause follows redraws only, which adds at most 101 pauses of 50 ms per
					// phase.
					System.Threading.Thread.Sleep( 50 );
				}
			}
			return true;
		}

		/// <summary>
		/// Builds the list from two queries on one connection: first mailboxes owned by users of
		/// the domain, then mailboxes whose owner id is the domain's own id. Rows are appended in
		/// query order and nothing is deduplicated.
		/// </summary>
		private System.Collections.Generic.List<StorageFile> GetMailboxFiles( string domain )
		{
			System.Collections.Generic.List<StorageFile> retVal = new System.Collections.Generic.List<StorageFile>();
			using( System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection( _init.ConnString ) )
			{
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(
					   "select m.fg_id, m.mm_id from McDomain d join McDomainUser u on d.dm_id=u.dm_id join McRsMailBox r on u.du_id=r.mb_owner_id join McMailboxFolder f on r.mb_id=f.mb_id join McMailboxMsg m on f.md_id=m.md_id where d.dm_name=@domain",
					   conn );
				cmd.Parameters.Add( "@domain", System.Data.SqlDbType.NVarChar );
				cmd.Parameters["@domain"].Value = domain;

				System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter( cmd );
				System.Data.DataSet ds = new System.Data.DataSet();

				// The connection is never opened here, so Fill opens and closes it for each query.
				adapter.Fill( ds, "McMailboxMsg" );
				foreach( System.Data.DataRow row in ds.Tables[0].Rows )
				{
					StorageFile file = new StorageFile();
					// Columns are read by position, so each select must keep the file group id
					// first and the file id second. A null value fails the Guid cast.
					file.FgId = (System.Guid)row[0];
					file.FileId = (System.Guid)row[1];

					retVal.Add( file );
				}

				System.Data.SqlClient.SqlCommand cmd2 = new System.Data.SqlClient.SqlCommand(
					"select m.fg_id, m.mm_id from McDomain d join McRsMailBox r on d.dm_id=r.mb_owner_id join McMailboxFolder f on r.mb_id=f.mb_id join McMailboxMsg m on f.md_id=m.md_id where d.dm_name=@domain",
					conn );
				cmd2.Parameters.Add( "@domain", System.Data.SqlDbType.NVarChar );
				cmd2.Parameters["@domain"].Value = domain;

				System.Data.SqlClient.SqlDataAdapter adapter2 = new System.Data.SqlClient.SqlDataAdapter( cmd2 );
				// A new DataSet is needed because filling the same table name again would add rows
				// to the first result, and those rows would be listed twice.
				ds = new System.Data.DataSet();

				adapter2.Fill( ds, "McMailboxMsg" );
				foreach( System.Data.DataRow row in ds.Tables[0].Rows )
				{
					StorageFile file = new StorageFile();
					file.FgId = (System.Guid)row[0];
					file.FileId = (System.Guid)row[1];

					retVal.Add( file );
				}
			}
			return retVal;
		}

		/// <summary>
		/// Works like CopyMailboxFiles, but paths come from the file group's data-file methods. Its
		/// return value has the same meaning.
		/// </summary>
		private bool CopyFileboxFiles( string domain, string destRootFolder, ElapedTime es )
		{
			TABS.MailCarrier.AuxLib.FileGroup fileGroup = _init.FileGroup;
			System.Collections.Generic.List<StorageFile> files = this.GetFileboxFiles( domain );

			int totalCount = files.Count;
			Console.WriteLine( "{0} filebox files for {1} will be copied.", totalCount, domain );

			int handledCount = 0;
			int oldRate = -1;
			int xPos = Console.CursorTop;
			int yPos = Console.CursorLeft;

			foreach( StorageFile storageFile in files )
			{
				string fgFileComple = fileGroup.GetDataFileGroup( storageFile.FgId );
				string mailCompleFile = fileGroup.GetDataFilePath( storageFile.FgId, storageFile.FileId );
				string relativePath  = mailCompleFile.Substring( fgFileComple.Length );
				string localFileName = string.Format( "{0}{1}", destRootFolder, relativePath );

				string hashFolder    = string.Format( "{0}\\{1:D4}", destRootFolder, TABS.MailCarrier.StgBase.McspUtil.GetHashValueFromGuid( storageFile.FileId ) );
				try
				{
					if( !this.CreateFolder( hashFolder ) )
						return false;

					System.IO.File.Copy( mailCompleFile, localFileName, false );
				}
				catch( System.IO.FileNotFoundException ex )
				{
					Console.WriteLine( "Cannot copy file \"{0}\": {1}", mailCompleFile, ex.Message );
				}
				catch( System.IO.IOException ex )
				{
					if( ! System.IO.File.Exists( localFileName ) )
					{
						Console.WriteLine( "Cannot copy file \"{0}\": {1}", mailCompleFile, ex.Message );
						return false;
					}
				}
				catch( Exception ex )
				{
					Console.WriteLine( "Cannot copy file \"{0}\": {1}", mailCompleFile, ex.Message );
					return false;
				}

				if( _ctrl_break )
					break;

				handledCount++;
				int newRate = handledCount * 100 / totalCount;
				if( newRate > oldRate )
				{
					Console.SetCursorPosition( yPos, xPos );
					Console.Write( "{0}/{1} ({2}%, {3})", handledCount, totalCount, newRate, es.GetFormmatedTotalElapsed() );
					oldRate = newRate;

					System.Threading.Thread.Sleep( 50 );
				}
			}
			return true;
		}

		/// <summary>
		/// Appends the results of five queries in order: file boxes owned by domain users, file
		/// boxes owned by the domain, files on threads of boards owned by the domain, files of the
		/// domain's documents, and the files of three file boxes fixed by id.
		/// </summary>
		private System.Collections.Generic.List<StorageFile> GetFileboxFiles( string domain )
		{
			System.Collections.Generic.List<StorageFile> retVal = new System.Collections.Generic.List<StorageFile>();
			using( System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection( _init.ConnString ) )
			{
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(
					"select ff.fg_id, ff.fl_id from McDomain d join McDomainUser u on d.dm_id=u.dm_id join McRsFileBox r on u.du_id=r.fb_owner_id join McFileBoxFolder f on r.fb_id=f.fb_id join McFileBoxFile ff on f.fd_id=ff.fd_id where d.dm_name=@domain",
					conn );
				cmd.Parameters.Add( "@domain", System.Data.SqlDbType.NVarChar );
				cmd.Parameters["@domain"].Value = domain;

				System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter( cmd );
				System.Data.DataSet ds = new System.Data.DataSet();

				adapter.Fill( ds, "McFile" );
				foreach( System.Data.DataRow row in ds.Tables[0].Rows )
				{
					StorageFile file = new StorageFile();
					file.FgId = (System.Guid)row[0];
					file.FileId = (System.Guid)row[1];

					retVal.Add( file );
				}

				System.Data.SqlClient.SqlCommand cmd2 = new System.Data.SqlClient.SqlCommand(
					"select ff.fg_id, ff.fl_id from McDomain d join McRsFileBox r on d.dm_id=r.fb_owner_id join McFileBoxFolder f on r.fb_id=f.fb_id join McFileBoxFile ff on f.fd_id=ff.fd_id where d.dm_name=@domain",
					conn );
				cmd2.Parameters.Add( "@domain", System.Data.SqlDbType.NVarChar );
				cmd2.Parameters["@domain"].Value = domain;

				System.Data.SqlClient.SqlDataAdapter adapter2 = new System.Data.SqlClient.SqlDataAdapter( cmd2 );
				ds = new System.Data.DataSet();

				adapter2.Fill( ds, "McFile" );
				foreach( System.Data.DataRow row in ds.Tables[0].Rows )
				{
					StorageFile file = new StorageFile();
					file.FgId = (System.Guid)row[0];
					file.FileId = (System.Guid)row[1];

					retVal.Add( file );
				}

				// Board files and document files use their own id columns, but they go into the
				// same list and are resolved as data files.
				System.Data.SqlClient.SqlCommand cmd3 = new System.Data.SqlClient.SqlCommand(
					"select f.fg_id, f.bf_id from McDomain d join McRsBoard r on d.dm_id=r.b_owner_id join McBoardThread t on r.b_id=t.b_id join McBoardFile f on t.bt_id=f.bt_id where d.dm_name=@domain",
					conn );
				cmd3.Parameters.Add( "@domain", System.Data.SqlDbType.NVarChar );
				cmd3.Parameters["@domain"].Value = domain;

				System.Data.SqlClient.SqlDataAdapter adapter3 = new System.Data.SqlClient.SqlDataAdapter( cmd3 );
				ds = new System.Data.DataSet();

				adapter3.Fill( ds, "McFile" );
				foreach( System.Data.DataRow row in ds.Tables[0].Rows )
				{
					StorageFile file = new StorageFile();
					file.FgId = (System.Guid)row[0];
					file.FileId = (System.Guid)row[1];

					retVal.Add( file );
				}

				System.Data.SqlClient.SqlCommand cmd4 = new System.Data.SqlClient.SqlCommand(
					"select f.fg_id, f.apf_id from McDomain d join ApvDocument dc on d.dm_id=dc.dm_id join ApvFile f on dc.apd_id=f.apd_id where d.dm_name=@domain",
					conn );
				cmd4.Parameters.Add( "@domain", System.Data.SqlDbType.NVarChar );
				cmd4.Parameters["@domain"].Value = domain;

				System.Data.SqlClient.SqlDataAdapter adapter4 = new System.Data.SqlClient.SqlDataAdapter( cmd4 );
				ds = new System.Data.DataSet();

				adapter4.Fill( ds, "McFile" );
				foreach( System.Data.DataRow row in ds.Tables[0].Rows )
				{
					StorageFile file = new StorageFile();
					file.FgId = (System.Guid)row[0];
					file.FileId = (System.Guid)row[1];

					retVal.Add( file );
				}

				// Unlike the queries above, this one has no domain filter in its where clause. Its
				// rows are therefore added whichever domain is passed in.
				System.Data.SqlClient.SqlCommand cmd5 = new System.Data.SqlClient.SqlCommand(
					"select ff.fg_id, ff.fl_id from McRsFileBox r join McFileBoxFolder f on r.fb_id=f.fb_id join McFileBoxFile ff on f.fd_id=ff.fd_id where r.fb_id in ('6ffb1f9e-30db-4e64-b2cd-4843959fb2ba', 'd1195527-8790-43c5-926d-3718548502bb', '24594bf4-c633-48c3-a1c8-806bf4742dae')",
					conn );
				cmd5.Parameters.Add( "@domain", System.Data.SqlDbType.NVarChar );
				cmd5.Parameters["@domain"].Value = domain;

				System.Data.SqlClient.SqlDataAdapter adapter5 = new System.Data.SqlClient.SqlDataAdapter( cmd5 );
				ds = new System.Data.DataSet();

				adapter5.Fill( ds, "McFile" );
				foreach( System.Data.DataRow row in ds.Tables[0].Rows )
				{
					StorageFile file = new StorageFile();
					file.FgId = (System.Guid)row[0];
					file.FileId = (System.Guid)row[1];

					retVal.Add( file );
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns true when the folder exists or has been created, including missing parent
		/// folders. Any error is printed and turned into false rather than thrown, so callers can
		/// just return.
		/// </summary>
		private bool CreateFolder( string folder )
		{
			bool exists = false;
			try
			{
				if( ! System.IO.Directory.Exists( folder ) )
					System.IO.Directory.CreateDirectory( folder );

				exists = true;
			}
			catch( Exception ex )
			{
				Console.WriteLine( "Cannot create folder \"{0}\": {1}", folder, ex.Message );
			}
			return exists;
		}
	}
}
