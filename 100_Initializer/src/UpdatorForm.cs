/*
 * Edits SQL Server connection settings, tests them and runs a database update with them. Values
 * live in the private fields and DoDataExchange moves them to and from the text boxes through the
 * UpdateData delegate; the button handlers that read input first pull the boxes into the fields.
 * At load the fields come from DBConnStr when it reports stored settings, and from defaults
 * otherwise. The update button copies them into _dbConn, shows DbUpProgressForm with it and saves
 * the settings only when that dialog returns OK.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Initializer
{
    public partial class UpdatorForm : Form
    {
        private delegate void DDX(bool dx);         // 編輯フレームのデータ入出力デリゲート

        //データベース接続情報
        private string _server;                     // サーバー名
        private string _database;                   // データベース名
        private string _uid;                        // ユーザーID
        private string _pwd;                        // ﾊﾟｽﾜｰﾄﾞ
        /// <summary>
        /// Selects the authentication mode; when true, the user ID and password boxes are disabled
        /// and the connection test ignores them.
        /// </summary>
        private bool _isWindowsAuth;                // Login認証方法True：Windows       False：SQL Server

        private DBConnStr _dbConn = new DBConnStr();// データコネクション文字列クラス

        #region ダイアログ定義

        DDX UpdateData;

        public UpdatorForm()
        {
            InitializeComponent();
        }


        private void UpdatorForm_Load(object sender, EventArgs e)
        {
            UpdateData += new DDX(DoDataExchange);

            //データベースコネクション情報取得
            if (_dbConn.InitLoadDatabaseConnectionString())
            {
                _server = _dbConn.Server;
                _database = _dbConn.Database;
                _uid = _dbConn.Uid;
                _pwd = _dbConn.Pwd;
                _isWindowsAuth = _dbConn.IsWindowsAuth;

                // false pushes the loaded fields into the text boxes.
                UpdateData(false);
            }
            else
            {
                //サーバー、データベース、ユーザーＩＤのテキストボックスをリセットする。
                ServerTextbox.Focus();
                // Defaults when no stored settings load: server and password stay null and show as
                // empty boxes, and _isWindowsAuth stays false, so SQL Server login is selected.
                _database = "MC7";
                _uid = "sa";

                UpdateData(false);
            }

            //ラジオボタンの初期化
            InitializeRadioButton();
        }
        #endregion

        //接続テストボタンクリックイベント
        private void ConnTestButton_Click(object sender, EventArgs e)             
        {
            // ダイアログデータを取得
            UpdateData(true);

            if (DatabaseConnTest())
            {
                MessageBox.Show(Initializer.DB_CONN_SUCC, Initializer.DB_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(Initializer.DB_CONN_FAILED, Initializer.DBCONN_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //データベースを更新ボタンクリックイベント
        private void UpdateDatabaseButton_Click(object sender, EventArgs e)	     
        {
            // ダイアログデータを取得
            UpdateData(true);

            //データベースコネクション情報を移す
            _dbConn.IsWindowsAuth = _isWindowsAuth;
            _dbConn.Server = _server;
            _dbConn.Database = _database;
            _dbConn.Uid = _uid;
            _dbConn.Pwd = _pwd;

            //データベース更新する
            var dialog = new DbUpProgressForm();
            dialog.DbConn = _dbConn;

            // Saving runs only when the update dialog returns OK.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                //ボタンＯＫが選択された場合,データベースコネクション文字列をセーブ
                _dbConn.SaveInitDatabaseConnectionString();
            }
        }

        //Login認証方法ラジオボタンエンジン
        private void WindowsAuthRadio_CheckedChanged(object sender, EventArgs e)
        {
            // Raised both when this radio is checked and when it is unchecked, since selecting
            // LoginInfoRadio clears it; the re-entry into InitializeRadioButton stops because
            // setting Checked to its current value raises no event.
            _isWindowsAuth = WindowsAuthRadio.Checked==true;
            
            InitializeRadioButton();
        }

		//ダイアログＯＫボタンクリックイベント
        private void OKButton_Click(object sender, EventArgs e)
        {
            //テキストボックスからデータを移す
            UpdateData(true);

            //データベースコネクション情報を移す
            _dbConn.Server = _server;
            // Values go into _dbConn only; nothing is saved here.
            _dbConn.Database = _database;
            _dbConn.Uid = _uid;
            _dbConn.Pwd = _pwd;
            _dbConn.IsWindowsAuth = _isWindowsAuth;    

            //ダイアログを閉じる。
            Close();
        }

        private void NonOKButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        //ラジオボタンの状態に合わせてログイン情報の入力を切り替える
        private void InitializeRadioButton()
        {
            if (_isWindowsAuth)
            {
                WindowsAuthRadio.Checked = true;
            }
            else
            {
                LoginInfoRadio.Checked = true;
            }

            // User ID and password inputs are usable only for SQL Server login.
            UidLabel.Enabled = PwdLabel.Enabled = UidTextbox.Enabled = PwdTextbox.Enabled = !_isWindowsAuth;
        }

        //テキストボックスとデータの入出力
        private void DoDataExchange(bool dx)
        {
            // true reads the four text boxes into the fields, and false writes the fields back;
            // the radio handler keeps the authentication mode separately.
            if (dx)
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

        //データベース接続テスト
        private bool DatabaseConnTest()
        {
            string connStr;

            // SQL Server login formats the server, database, user ID and password into CONNSTR_03;
            // Windows authentication passes only the server to CONNSTR_02.
            if (!_isWindowsAuth)
            {
                connStr = string.Format(Initializer.CONNSTR_03, _server, _database, _uid, _pwd);
            }
            else
            {
                connStr = string.Format(Initializer.CONNSTR_02, _server);
            }

            SqlConnection conn = new SqlConnection(connStr);
            bool result;

            try
            {
                // Success means Open did not throw; any exception is reported as false, and the
                // connection is closed either way.
                conn.Open();
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                conn.Close();
            }

            return result;
        }
    }
}
