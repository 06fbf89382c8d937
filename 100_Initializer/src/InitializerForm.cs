/*
 * Lets the user enter server, database and login details, test them, and start database creation
 * and update. Values flow from the text boxes through UpdateData(true) into the private fields and
 * then into _dbConn, while Load runs the reverse direction to fill the controls. The create button
 * chains two modal dialogs and saves the connection string only when both return OK.
 */
using System;
using System.Data.SqlClient;

namespace Initializer
{
  public partial class InitializerForm : System.Windows.Forms.Form
  {
    public InitializerForm()
    {
      InitializeComponent();
    }

    #region イベントハンドラ
    private void InitializerForm_Load( object sender, System.EventArgs e )
    {
      UpdateData += DoDataExchange;

      // If a saved connection loads, its values are copied into the fields. Otherwise "MCE7" and
      // "sa" are prefilled and _isWindowsAuth stays false, so the SQL-login radio ends up
      // selected.
      if( _dbConn.InitLoadDatabaseConnectionString() )
      {
        _server = _dbConn.Server;
        _database = _dbConn.Database;
        _uid = _dbConn.Uid;
        _pwd = _dbConn.Pwd;
        _isWindowsAuth = _dbConn.IsWindowsAuth;
        UpdateData( false );
      }
      else
      {
        ServerTextbox.Focus();
        _database = "MCE7";
        _uid = "sa";
        UpdateData( false );
      }

      // Must run after the fields are set, because it reads _isWindowsAuth.
      InitializeRadioButton();
    }

    private void ConnTestButton_Click( object sender, System.EventArgs e )
    {
      UpdateData( true );
      // The test string gets the server only (plus uid and pwd for SQL login) and no database, so
      // it checks that the server is reachable and the credentials work.
      string connStr = (_isWindowsAuth)?
        string.Format( Initializer.CONNSTR_02, _server ):
        string.Format( Initializer.CONNSTR_01, _server, _uid, _pwd );

      SqlConnection conn = new SqlConnection( connStr );
      try
      {
        conn.Open();
        System.Windows.Forms.MessageBox.Show( Initializer.DB_CONN_SUCC, Initializer.DB_MGR_TITLE,
       System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk );
      }
      catch( Exception ex )
      {
        System.Windows.Forms.MessageBox.Show( ex.Message, Initializer.DBCONN_MGR_TITLE,
       System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand );
      }
      finally
      {
        conn.Close();
      }
    }

    private void CreateDatabaseButton_Click( object sender, System.EventArgs e )
    {
      UpdateData( true );
      _dbConn.Server = _server;
      _dbConn.Database = _database;
      _dbConn.Uid = _uid;
      _dbConn.Pwd = _pwd;

      _dbConn.IsWindowsAuth = _isWindowsAuth;

      DbProgressForm progdlg = new DbProgressForm();
      progdlg.DbConn = _dbConn;
      // DbUpProgressForm runs only after DbProgressForm returns OK, and
      // SaveInitDatabaseConnectionString runs only after the update dialog also returns OK.
      if( progdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK )
      {
        DbUpProgressForm progdlg2 = new DbUpProgressForm();
        progdlg2.DbConn = _dbConn;
        if( progdlg2.ShowDialog() == System.Windows.Forms.DialogResult.OK )
        {
          _dbConn.SaveInitDatabaseConnectionString();
        }
      }
    }

    private void OKButton_Click( object sender, System.EventArgs e )
    {
      // OK copies the values into _dbConn but does not save them.
      UpdateData( true );
      _dbConn.Server = _server;
      _dbConn.Database = _database;
      _dbConn.Uid = _uid;
      _dbConn.Pwd = _pwd;

      _dbConn.IsWindowsAuth = _isWindowsAuth;

      Close();
    }

    private void ApplyButton_Click( object sender, System.EventArgs e )
    {
      UpdateData( true );
      _dbConn.Server = _server;
      _dbConn.Database = _database;
      _dbConn.Uid = _uid;
      _dbConn.Pwd = _pwd;

      _dbConn.IsWindowsAuth = _isWindowsAuth;
      _dbConn.MakeDatabaseConnectionString();
      _dbConn.SaveDatabaseConnectionString();
      ( ( System.Windows.Forms.Button )sender ).Enabled = false;
    }

    private void NonOKButton_Click( object sender, System.EventArgs e )
    {
      Close();
    }

    private void WindowsAuthRadio_CheckedChanged( object sender, EventArgs e )
    {
      // Checking LoginInfoRadio also unchecks this radio, so this one handler tracks both choices.
      _isWindowsAuth = WindowsAuthRadio.Checked;
      InitializeRadioButton();
    }
    #endregion

    #region ラジオボタン初期化メソッド
    private void InitializeRadioButton()
    {
      if( _isWindowsAuth )
      {
        WindowsAuthRadio.Checked = true;
      }
      else
      {
        LoginInfoRadio.Checked = true;
      }
      // The user ID and password controls are enabled only for SQL login.
      UidLabel.Enabled = PwdLabel.Enabled = UidTextbox.Enabled = PwdTextbox.Enabled = !_isWindowsAuth;
    }
    #endregion

    private void DoDataExchange( bool dx )
    {
      if( dx )
      {
        _server = ServerTextbox.Text;
        _database = DatabaseTextbox.Text;
        _uid = UidTextbox.Text;
        _pwd = PwdTextbox.Text;
      }
      else
      {
        ServerTextbox.Text = _server;
        DatabaseTextbox.Text = _database;
        UidTextbox.Text = _uid;
        PwdTextbox.Text = _pwd;
      }
    }
  }
}
