/*
 * Applies pending SQL update scripts to the database described by _dbConn while showing progress.
 * Load starts a 50 ms timer whose single tick disables the cancel button and launches
 * InitBgWorker. DoWork builds the connection, checks the server version, reads the stored schema
 * version, then runs each script newer than it, splitting each file into batches on GO lines. The
 * steps share _isRaiseError and _errorMessage: once a step sets the flag the later ones are
 * skipped, and RunWorkerCompleted shows the message and sets DialogResult. Worker-thread code
 * reaches the controls only through Invoke wrappers and ReportProgress.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;

namespace Initializer
{
  public partial class DbUpProgressForm : Form
  {
    public DbUpProgressForm()
    {
      InitializeComponent();
    }

    private void DbUpProgressForm_Load( object sender, EventArgs e )
    {
      InitProgressBar.Minimum = 0;
      // A maximum of 0 keeps the bar empty until the first ProgressChanged sets it to a script's
      // batch count.
      InitProgressBar.Maximum = 0;
      InitTimer.Interval = 50;
      InitTimer.Start();
    }

    private void InitTimer_Tick( object sender, EventArgs e )
    {
      // Stopping first makes the tick run once, so the worker is started a single time.
      InitTimer.Stop();
      EnableCancelButton( false );
      SetStatusText( Initializer.DB_UPDATING );
      InitBgWorker.RunWorkerAsync();
    }

    private void InitBgWorker_DoWork( object sender, System.ComponentModel.DoWorkEventArgs e )
    {
      SqlConnection conn = new SqlConnection();

      // Windows authentication formats CONNSTR_04 with server and database only, while SQL login
      // formats CONNSTR_03, which adds Uid and Pwd.
      if (_dbConn.IsWindowsAuth)
      {
        conn.ConnectionString = string.Format( Initializer.CONNSTR_04,
          _dbConn.Server, _dbConn.Database );
      }
      else
      {
      conn.ConnectionString = string.Format( Initializer.CONNSTR_03,
        _dbConn.Server, _dbConn.Database, _dbConn.Uid, _dbConn.Pwd );
      }

      try
      {
        // CheckDatabaseVersion catches its own exceptions and sets the flag, but GetSchemaVersion
        // does not, so its failures land in the catch below.
        CheckDatabaseVersion( conn );

        //スキーマバージョン取得
        string version = "";
        if( !_isRaiseError )
        {
          version = GetSchemaVersion( conn );
        }

        //データベース更新
        if( !_isRaiseError )
        {
          // Each entry n names Schema\Update{n}.sql and is compared numerically with the schema
          // version; -1 ends the loop, so new entries go before it in ascending order.
          int[] update_file_name = {
            610, 620, 650, 660, 670, 671,
            700, 703, 710, 713, 714, 715, 716, 721, 722, 725, 730, 731, 732,
            740, 741, 742, 743, 744,
            -1, 
          };

          int intVersion = 600;
          // On a failed parse TryParse sets intVersion to 0, not 600, so a null or non-numeric
          // version runs every script. For example, version "720" runs 721 through 744 and then
          // UpdateSp744.
          int.TryParse( version, out intVersion );

          // A failing script sets _isRaiseError inside UpdateDatabase and stops the loop, but a
          // missing file only returns false, so later scripts still run.
          for( int i = 0; update_file_name[i] != -1 && !_isRaiseError; i++ )
          {
            if( intVersion < update_file_name[i] )
            {
              UpdateDatabase( conn, string.Format( @"{0}\Schema\Update{1}.sql", _appPath, update_file_name[i] ) );
            }
          }

          // Runs after the numbered scripts for any version below 744.
          if( intVersion < 744 && !_isRaiseError )
          {
            UpdateDatabase( conn, string.Format( @"{0}\Schema\UpdateSp744.sql", _appPath ) );
          }

        }
      }
      catch( Exception ex )
      {
        _isRaiseError = true;
        _errorMessage = string.Format( "{0}: {1}", Initializer.DB_INIT_ERR, ex.Message );
      }
      finally
      {
        // Runs on the worker thread; EnableCancelButton marshals the change to the UI thread.
        EnableCancelButton( true );
      }
    }

    private void CheckDatabaseVersion( SqlConnection conn )
    {
      string cmd = "SELECT @@VERSION";
      SqlCommand command = null;
      SqlDataReader dataReader = null;

      try
      {
        conn.Open();

        command = new SqlCommand( cmd, conn );

        dataReader = command.ExecuteReader();
        dataReader.Read();

        // Reads the first column of the first row; IndexOf returning 0 means the version text
        // starts with that prefix.
        string row = dataReader[0] as string;
        if( row.IndexOf( "Microsoft SQL Server  2000" ) == 0 )
        {
          //SQL Serverバージョンエラー
          _isRaiseError = true;
          _errorMessage = Initializer.DB_VER_ERROR;
        }
      }
      catch( System.Exception ex )
      {
        // Any failure, including failing to connect, is reported through the flag instead of being
        // thrown.
        _isRaiseError = true;
        _errorMessage = ex.Message;
      }
      finally
      {
        if( dataReader != null ) dataReader.Close();

        conn.Close();
      }
    }

    //スキーマバージョンを取得
    private string GetSchemaVersion( SqlConnection conn )
    {
      string version = "600"; //初期値

      try
      {
        conn.Open();

        // The database name goes through QuoteName so that USE accepts names containing spaces or
        // brackets.
        string cmdText = string.Format( "USE {0} ", QuoteName( _dbConn.Database ) ) +
                          "SELECT gc_attrvalue as version "
                        + "FROM McGlobalConfig "
                        + "WHERE gc_attrname='SchemaVersion'";

        SqlCommand command = new SqlCommand( cmdText, conn );
        SqlDataReader dataReader = command.ExecuteReader();

        // With several matching rows the last one wins; with none, the "600" default is returned.
        while( dataReader.Read() )
        {
          version = dataReader["version"] as string;
        }

        dataReader.Close();
      }
      finally
      {
        conn.Close();
      }
      return version;
    }

    //データベース名を識別子として囲む
    private static string QuoteName( string name )
    {
      // Closing brackets are doubled: "a]b" becomes "[a]]b]", and null becomes "[]".
      return "[" + ( name ?? "" ).Replace( "]", "]]" ) + "]";
    }


    #region バックグラウンド処理イベント
    private void InitBgWorker_ProgressChanged( object sender, System.ComponentModel.ProgressChangedEventArgs e )
    {
      // _progressMaximum is written on the worker thread before a script's reports, so each script
      // resets the maximum to its own batch count.
      if( InitProgressBar.Maximum != _progressMaximum )
      {
        InitProgressBar.Maximum = _progressMaximum;
      }
      // The value is the zero-based batch index, so it reaches Maximum-1 after the last batch; the
      // final ReportProgress(0) then empties the bar.
      InitProgressBar.Value = e.ProgressPercentage;
    }

    private void InitBgWorker_RunWorkerCompleted( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e )
    {
      if( _isRaiseError )
      {
        MessageBox.Show( _errorMessage, Initializer.DB_UPDATE_ERR,
       MessageBoxButtons.OK, MessageBoxIcon.Exclamation );

        // Setting DialogResult closes the modal dialog, and the caller saves the connection only
        // on OK.
        this.DialogResult = DialogResult.Cancel;
      }
      else
      {
        MessageBox.Show( Initializer.DB_UPDATE_SUCC, Initializer.DB_MGR_TITLE,
       MessageBoxButtons.OK, MessageBoxIcon.Asterisk );

        this.DialogResult = DialogResult.OK;
      }
    }
    #endregion

    #region データベース更新メソッド
    private bool UpdateDatabase( SqlConnection conn, string sqlUpdate )
    {
      bool ret_state = false;

      string query = "";
      // Keeps the text after the last backslash for the status label, for example "Update721.sql".
      string file_name = sqlUpdate.Substring( sqlUpdate.LastIndexOf( "\\" ) + 1 );

      SetStatusText( string.Format( "[{1}] {0}", Initializer.DB_UPDATING, file_name ) );

      if( File.Exists( sqlUpdate ) == false )
      {
        return false; // 失敗
      }
      try
      {
        using( StreamReader sr = new StreamReader( sqlUpdate, _encode ) )
        {
          List<string> queryList = new List<string>();
          string sql = "";
          string line;
          while( ( line = sr.ReadLine() ) != null )
          {
            // Only a line that is exactly GO, in any letter case, splits batches; " GO" or "GO;"
            // stays in the batch text. Other lines are rejoined with CRLF.
            if( line.ToUpper() == "GO" && line.Length == 2 )
            {
              queryList.Add( sql );
              sql = "";
            }
            else
            {
              sql += line;
              sql += "\r\n";
            }
          }

          // Text after the last GO forms a final batch.
          if( sql != "" )
          {
            queryList.Add( sql );
          }

          _progressMaximum = queryList.Count;
          SqlCommand command = new SqlCommand();
          command.Connection = conn;
          // A timeout of 0 removes the time limit for long-running scripts.
          command.CommandTimeout = 0;

          // USE データベース
          command.CommandText = query = string.Format( "USE {0}", QuoteName( _dbConn.Database ) );
          // Errors from USE are ignored, so a real connection problem surfaces on the first batch
          // instead.
          try
          {
            conn.Open();
            command.ExecuteNonQuery();
          }
          catch
          {
          }
          finally
          {
            conn.Close();
          }

          // SQL文の実行
          for( int i = 0; i < queryList.Count; i++ )
          {
            //スクリプト実行
            command.CommandText = query = queryList[i];
            // The connection is opened and closed around every batch; an exception in any batch
            // skips the remaining batches and reaches the catch with query holding that batch.
            conn.Open();
            command.ExecuteNonQuery();
            conn.Close();

            InitBgWorker.ReportProgress( i );

          }
          ret_state = true; // 成功
        }
      }
      catch( System.Exception ex )
      {
        _isRaiseError = true;
        // The message gives the script path, the failing batch text and the error on separate
        // lines.
        _errorMessage = string.Format( "{0}\n{1}\n{2}", sqlUpdate, query, ex.Message );

        ret_state = false; // 失敗
      }
      finally
      {
        // Resets the bar to zero after every script, whether it succeeded or failed.
        InitBgWorker.ReportProgress( 0 );
      }
      return ret_state;
    }
    #endregion

    #region スレッドセーフ操作メソッド
    delegate void SetTextCallback( string text );

    #region ラベルテキストメソッド
    private void SetStatusText( string text )
    {
      // When called from the worker thread, Invoke runs this same method on the UI thread and
      // waits for it to finish.
      if( this.InvokeRequired )
      {
        SetTextCallback d = new SetTextCallback( SetStatusText );
        this.Invoke( d, new object[] { text } );
      }
      else
      {
        StatusLabel.Text = text;
      }
    }
    #endregion

    #region ボタン制御メソッド
    delegate void EnableButtonCallback( bool value );

    private void EnableCancelButton( bool value )
    {
      // Uses the same marshalling pattern as SetStatusText.
      if( this.InvokeRequired )
      {
        EnableButtonCallback d = new EnableButtonCallback( EnableCancelButton );
        this.Invoke( d, new object[] { value } );
      }
      else
      {
        NonOKButton.Enabled = value;
      }
    }
    #endregion

    #region ウィンドウ制御メソッド
    delegate void CloseWindowCallback();

    private void CloseWindow()
    {
      if( this.InvokeRequired )
      {
        CloseWindowCallback d = new CloseWindowCallback( CloseWindow );
        this.Invoke( d, null );
      }
      else
      {
        Close();
      }
    }
    #endregion
    #endregion
  }
}
