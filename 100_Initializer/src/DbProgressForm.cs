/*
 * Runs a database setup against SQL Server inside a modal progress dialog. It connects with the
 * settings in DbConn and rejects a server whose version banner starts with the SQL Server 2000
 * text. It then finds or creates the target database and runs the table, server-info, update,
 * stored-procedure and MIME-map scripts before inserting two file-group rows. Load works out the
 * script paths and starts a one-shot timer, and the timer's tick launches a BackgroundWorker, so
 * all SQL runs off the UI thread. The steps share _isRaiseError and _errorMessage: a failing step
 * records its error there instead of throwing, and later steps are skipped. Status text, progress,
 * button state and nested dialogs are marshalled back to the UI thread, and RunWorkerCompleted
 * turns the flag into the form's DialogResult.
 */
namespace Initializer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    using System.Data.SqlClient;

    /// <summary>
    /// Modal dialog: the caller sets DbConn, shows it and reads DialogResult, which is OK only when
    /// no step recorded an error.
    /// </summary>
    public class DbProgressForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds components created with a container (the timer), so Dispose releases them together
        /// with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar InitProgressBar;
        private System.Windows.Forms.Button NonOKButton;
        /// <summary>
        /// One-shot timer whose single tick starts the worker after Load.
        /// </summary>
        private System.Windows.Forms.Timer InitTimer;
        private System.ComponentModel.BackgroundWorker InitBgWorker;
        private System.Windows.Forms.Label StatusLabel;

        /// <summary>
        /// Disposes the container-owned components only when called from Dispose() rather than from
        /// a finalizer, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the form's resources through ApplyResources. The button's
        /// Cancel DialogResult makes a click close the dialog with Cancel. WorkerReportsProgress
        /// must stay true, or every ReportProgress call in the script runners throws.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbProgressForm));
            this.InitProgressBar = new System.Windows.Forms.ProgressBar();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.InitTimer = new System.Windows.Forms.Timer(this.components);
            this.InitBgWorker = new System.ComponentModel.BackgroundWorker();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // InitProgressBar
            // 
            resources.ApplyResources(this.InitProgressBar, "InitProgressBar");
            this.InitProgressBar.Name = "InitProgressBar";
            // 
            // NonOKButton
            // 
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            // 
            // InitTimer
            // 
            this.InitTimer.Tick += new System.EventHandler(this.InitTimer_Tick);
            // 
            // InitBgWorker
            // 
            this.InitBgWorker.WorkerReportsProgress = true;
            this.InitBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.InitBgWorker_DoWork);
            this.InitBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.InitBgWorker_ProgressChanged);
            this.InitBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.InitBgWorker_RunWorkerCompleted);
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.Name = "StatusLabel";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.InitProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DbProgressForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region プロパティ
        /// <summary>
        /// Connection settings read by the worker; they must be assigned before the dialog is
        /// shown, because DoWork reads them at once. FindDatabase may change Database and rewrite
        /// the stored connection string.
        /// </summary>
        private DBConnStr _dbConn;
        public DBConnStr DbConn
        {
            get { return this._dbConn; }
            set { this._dbConn = value; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Folder of the running executable; the script paths, the update file paths and the
        /// storage path are all derived from it.
        /// </summary>
        private string _appPath  = Application.StartupPath;
        /// <summary>
        /// This and the next three fields hold the full paths of the script files, filled in by
        /// ProgressForm_Load.
        /// </summary>
        private string _sqlBase  = "";
        private string _sqlSp    = "";
        private string _sqlInit  = "";
        private string _sqlMimeMap = "";
        /// <summary>
        /// Folder under which InitFileGroup places the Mailbox and Filebox paths.
        /// </summary>
        private string _storagePath = "";
        /// <summary>
        /// Message shown by RunWorkerCompleted when _isRaiseError is set; each failing step
        /// overwrites it.
        /// </summary>
        private string _errorMessage = "";

        /// <summary>
        /// Batch count of the script now running; written on the worker thread before
        /// ReportProgress and copied into the bar's Maximum on the UI thread.
        /// </summary>
        private int      _progressMaximum;

        /// <summary>
        /// Set by any failing step; each later step in DoWork checks it and is skipped, and
        /// RunWorkerCompleted maps it to DialogResult.Cancel.
        /// </summary>
        private bool     _isRaiseError;
        /// <summary>
        /// Set when the user picks Ignore for an existing database; DoWork then skips
        /// CreateDatabase and runs the scripts on that database as it is.
        /// </summary>
        private bool     _isOverwrite;

        /// <summary>
        /// Encoding used to read every SQL script file.
        /// </summary>
        private Encoding _encode = Encoding.UTF8;

        #endregion

        #region コンストラクタ/デストラクタ

        public DbProgressForm()
        {
            InitializeComponent();
        }

        #endregion

        #region コントロールイベントハンドラ

        /// <summary>
        /// ロードイベントハンドラ
        /// </summary>
        private void ProgressForm_Load(object sender, EventArgs e)
        {
            // プログレスバー初期化
            this.InitProgressBar.Minimum = 0;

            // テーブル作成用スクリプトファイルパス
            this._sqlBase   = string.Format(Initializer.DB_SCHEMA_01, this._appPath);
            // Each resource pattern takes the application folder as {0}; _sqlBase, _sqlSp,
            // _sqlInit and _sqlMimeMap feed CreateTable, CreateStoredProcedure, InitMailServerInfo
            // and InitMimeMapInfo in that order.
            this._sqlSp     = string.Format(Initializer.DB_SCHEMA_02, this._appPath);
            this._sqlInit   = string.Format(Initializer.DB_SCHEMA_03, this._appPath);
            this._sqlMimeMap = string.Format(Initializer.DB_SCHEMA_04, this._appPath);

            // 格納パス取得
            this._storagePath = this._appPath.Replace("Tools", "Storage");

            // タイマ開始
            InitTimer.Interval = 50;
            // The worker is started from a timer tick rather than here, so Load returns and the
            // form is shown before any SQL runs.
            InitTimer.Start();
        }

        private void InitTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick fires only once; RunWorkerAsync throws if the worker is
            // already busy.
            InitTimer.Stop();
            // Cancel stays disabled while the worker runs, and DoWork's finally block enables it
            // again.
            this.EnableCancelButton(false);
            this.SetStatusText(Initializer.DB_CONNECTING);
            // Runs InitBgWorker_DoWork on a thread-pool thread; the result comes back through
            // InitBgWorker_RunWorkerCompleted.
            this.InitBgWorker.RunWorkerAsync();
        }

        #endregion

        #region BackgroundWorker実行処理

        /// <summary>
        /// バックグラウンド処理
        ///    データベース初期化処理
        ///      ※１再生成フラグ　
        /// </summary>
        private void InitBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // One connection object serves every step; each step opens and closes it itself, and
            // its connection string is swapped once the target database exists.
            SqlConnection conn = new SqlConnection();

            // These strings are formatted without the database name, so the version check, the
            // search and CREATE DATABASE run before the target database needs to exist.
            if (this._dbConn.IsWindowsAuth)
            {
                conn.ConnectionString = string.Format(Initializer.CONNSTR_02, this._dbConn.Server);
            }
            else
            {
                conn.ConnectionString = string.Format(Initializer.CONNSTR_01, this._dbConn.Server, this._dbConn.Uid, this._dbConn.Pwd);
            }

            // ハンドル化
            try
            {
                // [0] バージョンチェック
                if (!this._isRaiseError)
                {
                    // Each step catches its own exceptions and turns them into _isRaiseError, so
                    // every later if skips the rest of the chain once a step fails.
                    this.CheckDatabaseVersion(conn);
                }

                // [1] データベース検索
                if (!this._isRaiseError)
                {
                    // May rename the target, set _isOverwrite, or set the error flag when the user
                    // cancels.
                    this.FindDatabase(conn);
                }

                // [3] データベース作成
                if (!this._isRaiseError && !this._isOverwrite)
                {
                    // Skipped when the user chose to reuse the existing database.
                    this.CreateDatabase(conn);
                }

                if (!this._isRaiseError)
                {
                    // From here on, the connection string also names the database, so the scripts
                    // below run inside it.
                    if (this._dbConn.IsWindowsAuth)
                    {
                        conn.ConnectionString = string.Format(Initializer.CONNSTR_04, this._dbConn.Server, this._dbConn.Database);
                    }
                    else
                    {
                        conn.ConnectionString = string.Format(Initializer.CONNSTR_03, this._dbConn.Server, this._dbConn.Database, this._dbConn.Uid, this._dbConn.Pwd);
                    }
                }

                // [4] テーブル作成
                if (!this._isRaiseError)
                {
                    this.CreateTable(conn);
                }

                // [5] サーバー情報生成
                if (!this._isRaiseError)
                {
                    this.InitMailServerInfo(conn);
                }

                // [5] データベース更新
                // ----------------------------------------------
                // ※メジャーバージョンアップ時、更新番号を追加すること ※
                //   SchemaVersionが対象外のバージョンの場合、以後のバージョンも実行される
                //   故に、対象外は以後も対象外にすること
                //   [‎2010/‎5/‎18] licenseバージョンなので現状は最終となる更新番号を示しておく
                // ----------------------------------------------
                if (!this._isRaiseError)
                {
                    // This block has no catch of its own, so a failure opening the connection or
                    // reading the version escapes DoWork and reaches RunWorkerCompleted as
                    // e.Error.
                    conn.Open();
                    string schemaVersion = this.GetSchemaVersion(conn);
                    conn.Close();

                    // Update numbers in ascending order, ended by -1 as a sentinel; each number n
                    // maps to Schema\Update{n}.sql under the application folder.
                    int[] intVersion = {
		                    610, 620, 650, 660, 670, 671, 700, 703, 710, 
                            713, 714, 715, 716, 721, 722, 725, 730, 731, 732,
		                    740, 741, 742, 743, 744,
		                    -1
	                    };

                    // 文字列 -> 数値
                    int intSchemaVersion = 600;
                    // When parsing fails, including a null result from GetSchemaVersion, TryParse
                    // writes 0, so every listed update runs; the initial 600 does not survive a
                    // failed parse.
                    int.TryParse(schemaVersion, out intSchemaVersion);

                    // Runs each script whose number is above the stored version and stops at the
                    // sentinel or at the first failed update. With a stored 715, this runs the
                    // twelve files Update716 through Update744, and a missing file is passed over
                    // without error.
                    for (int i = 0; intVersion[i] != -1 && !this._isRaiseError; i++)
                    {
                        if (intSchemaVersion < intVersion[i])
                        {
                            this.UpdateDatabase(conn, string.Format("{0}\\Schema\\Update{1}.sql", this._appPath, intVersion[i]));
                        }
                    }
                }

                // [6] ストアド作成
                if (!this._isRaiseError)
                {
                    this.CreateStoredProcedure(conn);
                }

                // [7] MIMEMAP情報生成
                if (!this._isRaiseError)
                {
                    this.InitMimeMapInfo(conn);
                }

                // [8] ファイルグループテーブル作成
                if (!this._isRaiseError)
                {
                    // Inserts the two default file-group rows under the storage folder.
                    this.InitFileGroup(conn);
                }
            }
            finally
            {
                // ボタン制御
                this.EnableCancelButton(true);
            }
        }

        /// <summary>
        /// バックグラウンドワーカー進行状況報告処理
        /// </summary>
        private void InitBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // 進行状況再設定
            if (this.InitProgressBar.Maximum != this._progressMaximum)
            {
                // Maximum follows _progressMaximum, which each script runner sets before its first
                // report. For a script of 5 batches, the bar gets Maximum 5 and values 0 to 4,
                // then 0 from the runner's finally block.
                this.InitProgressBar.Maximum = this._progressMaximum;
            }
            // 進行状況設定
            this.InitProgressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// バックグラウンドワーカー終了処理
        /// </summary>
        private void InitBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception that escaped DoWork is recorded only if no step recorded an error
            // first, so the earliest message is the one shown.
            if (e.Error != null && !this._isRaiseError)
            {
                this._isRaiseError = true;
                this._errorMessage = e.Error.Message;
            }

            // 例外エラー表示
            if (this._isRaiseError)
            {
                // Setting DialogResult on a modal form closes it, so the dialog ends here with
                // Cancel after the message box, or with OK below.
                MessageBox.Show(this._errorMessage, Initializer.DB_INIT_ERR, MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        #endregion

        #region Subroutine

        /// <summary>
        /// SQLServer 2000ではAUTO_SHRINKを使用できないので、バージョンをチェックする。
        /// </summary>
        /// <param name="conn"></param>
        private void CheckDatabaseVersion(SqlConnection conn)
        {
            // Returns one row whose first column is the server's version banner.
            string sql = "SELECT @@VERSION";
            SqlCommand apl = null;
            SqlDataReader dsr = null;

            try
            {
                conn.Open();
                
                apl = new SqlCommand(sql, conn);
                dsr = apl.ExecuteReader();
                dsr.Read();
                string version = dsr[0] as string;
                // Only a banner that begins with this exact text counts as a match; any other
                // server passes the check.
                if (version.IndexOf("Microsoft SQL Server  2000") == 0)
                {
                    this._isRaiseError = true;
                    this._errorMessage = Initializer.DB_VER_ERROR;
                }
            }
            catch (Exception ex)
            {
                // Connection or query failures are recorded in the same way as a rejected version.
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
            finally
            {
                if (dsr != null)
                {
                    dsr.Close();
                }
                // Closed on every path so the next step can open the connection again.
                conn.Close();
            }
        }

        /// <summary>
        /// スキーマバージョンを取得する
        /// </summary>
        /// <param name="conn"></param>
        /// <returns>スキーマバージョン</returns>
        private string GetSchemaVersion(SqlConnection conn)
        {
            // The caller must have opened conn, and the USE prefix runs the query in the target
            // database. The method returns gc_attrvalue of the SchemaVersion row.
            string sql = string.Format("USE {0} ", QuoteName(this._dbConn.Database))
                       + "SELECT gc_attrvalue as version FROM McGlobalConfig WHERE gc_attrname='SchemaVersion'";

            SqlCommand apl = new SqlCommand(sql, conn);
            SqlDataReader dsr = apl.ExecuteReader();

            // Value returned when McGlobalConfig has no SchemaVersion row; with several rows, the
            // last one read wins.
            string version = "600";
            while (dsr.Read())
            {
                version = dsr["version"] as string;
            }
            dsr.Close();

            return version;
        }

        /// <summary>
        /// DBの既存チェックを行う
        /// </summary>
        /// <param name="conn"></param>
        private void FindDatabase(SqlConnection conn)
        {
            // sp_databases lists the databases on the server, and the loop compares each
            // DATABASE_NAME with the target name using case-sensitive string equality.
            string sql = "exec sp_databases";

            SqlCommand apl = null;
            SqlDataReader dsr = null;

            try
            {
                apl = new SqlCommand(sql, conn);
                conn.Open();
                dsr = apl.ExecuteReader();

                if (dsr.HasRows)
                {
                    while (dsr.Read())
                    {
                        if (dsr["DATABASE_NAME"] as string == this._dbConn.Database)
                        {
                            // 存在する場合
                            ChkDatabaseForm dbchk = new ChkDatabaseForm();
                            dbchk.Database = this._dbConn.Database;
                            // Shown through the UI thread because this runs on the worker. OK
                            // means rename, Cancel aborts, Ignore reuses the database, and any
                            // other result just keeps scanning.
                            DialogResult dresult = this.ShowDialogOnUi(dbchk);

                            if (DialogResult.OK == dresult)
                            {
                                // 名前変更
                                InputForm idlg = new InputForm();
                                if (this.ShowDialogOnUi(idlg) == DialogResult.Cancel)
                                {
                                    dsr.Close();
                                    this._isRaiseError = true;
                                    this._errorMessage = Initializer.DB_INIT_EXIT;
                                    return;
                                }
                                // The new name replaces Database in the shared settings, and the
                                // connection string is rebuilt, saved and reloaded; a failed
                                // reload sets the error flag without writing a new message.
                                this._dbConn.Database = idlg.Database;
                                this._dbConn.MakeDatabaseConnectionString();
                                this._dbConn.SaveDatabaseConnectionString();
                                if (!this._dbConn.LoadDatabaseConnectionString())
                                {
                                    dsr.Close();
                                    this._isRaiseError = true;
                                    return;
                                }
                                // Keeps reading the remaining rows, now compared against the new
                                // name, so picking another existing name can bring up the prompt
                                // again.
                                continue;
                            }
                            else if (DialogResult.Cancel == dresult)
                            {
                                dsr.Close();
                                this._isRaiseError = true;
                                this._errorMessage = Initializer.DB_INIT_EXIT;
                                return;
                            }
                            else if (DialogResult.Ignore == dresult)
                            {
                                dsr.Close();
                                // Leaves the error flag clear, so DoWork skips only CreateDatabase
                                // and goes on to the scripts.
                                this._isOverwrite = true;
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
            finally
            {
                if (dsr != null)
                {
                    dsr.Close();
                }
                conn.Close();
            }
        }

		/// <summary>
		/// データベース作成処理
		/// </summary>
		/// <param name="conn"></param>
		private void CreateDatabase(SqlConnection conn)
        {
            string sql = "";

            this.SetStatusText(Initializer.DB_INIT_MSG);
            try
            {
                // Each statement runs on a freshly opened connection, and the name is
                // bracket-quoted through QuoteName.
                sql = string.Format("CREATE DATABASE {0} ", QuoteName(this._dbConn.Database));
                SqlCommand apl = new SqlCommand(sql, conn);

                conn.Open();
                apl.ExecuteNonQuery();
                conn.Close();

                // Applied only after CREATE DATABASE succeeds; a failure in any statement sets the
                // error flag and stops the chain.
                string setdb = "ALTER DATABASE {0} SET RECOVERY SIMPLE, AUTO_SHRINK ON, AUTO_CLOSE ON ";

                sql = string.Format(setdb, QuoteName(this._dbConn.Database));
                apl.CommandText = sql;
                conn.Open();
                apl.ExecuteNonQuery();
                conn.Close();

                sql = string.Format("USE {0}", QuoteName(this._dbConn.Database));
                apl.CommandText = sql;
                conn.Open();
                apl.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
        }

    	/// <summary>
        /// テーブル作成処理
        /// </summary>
        /// <param name="conn"></param>
        private void CreateTable(SqlConnection conn)
        {
            this.SetStatusText(Initializer.TABLE_INIT_MSG);
            try
            {
                using (StreamReader sqlFile = new StreamReader(this._sqlBase, this._encode))
                {
                    List<string> sqlList = new List<string>();
                    string sqlLine = string.Empty;
                    string sqlPart = string.Empty;

                    // Splits the script into batches at lines that are exactly GO in any letter
                    // case, so lines such as "GO " or "GO 5" stay inside a batch. Each kept line
                    // gets CRLF appended; for example, lines A, GO, B give the batches "A\r\n" and
                    // "B\r\n".
                    while ((sqlLine = sqlFile.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            sqlList.Add(sqlPart);
                            sqlPart = string.Empty;
                        }
                        else
                        {
                            sqlPart += sqlLine;
                            sqlPart += "\r\n";
                        }
                    }
                    // Text after the last GO becomes a final batch only when it is not empty.
                    if (sqlPart != "")
                    {
                        sqlList.Add(sqlPart);
                    }

                    // Set before the first ReportProgress so the UI handler can size the bar.
                    this._progressMaximum = sqlList.Count;

                    SqlCommand apl = new SqlCommand();
                    apl.Connection = conn;
                    for (int i = 0; i < sqlList.Count; i++)
                    {
                        apl.CommandText = sqlList[i];

                        // Each batch opens and closes the connection. An exception ends the loop,
                        // and the batches that already ran stay applied.
                        conn.Open();
                        apl.ExecuteNonQuery();
                        conn.Close();

                        // Reports the zero-based batch index, so the bar's highest value is Count
                        // minus 1.
                        this.InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
            finally
            {
                // 進行状況初期化
                this.InitBgWorker.ReportProgress(0);
            }
        }

        /// <summary>
        /// ストアド作成処理
        /// </summary>
        /// <param name="conn"></param>
        private void CreateStoredProcedure(SqlConnection conn)
        {
            this.SetStatusText(Initializer.SP_INIT_MSG);

            // try...finallyでbgw.ReportProgressして進行状況再設定
            try
            {
                // Same GO splitting and batch loop as CreateTable, applied to the stored-procedure
                // script.
                using (StreamReader sqlFile = new StreamReader(this._sqlSp, this._encode))
                {

                    List<string> sqlList = new List<string>();
                    string sqlLine = string.Empty;
                    string sqlPart = string.Empty;

                    while ((sqlLine = sqlFile.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            sqlList.Add(sqlPart);
                            sqlPart = string.Empty;
                        }
                        else
                        {
                            sqlPart += sqlLine;
                            sqlPart += "\r\n";
                        }
                    }
                    if (sqlPart != "")
                    {
                        sqlList.Add(sqlPart);
                    }

                    this._progressMaximum = sqlList.Count;

                    SqlCommand apl = new SqlCommand();
                    apl.Connection = conn;
                    for (int i = 0; i < sqlList.Count; i++)
                    {
                        apl.CommandText = sqlList[i];

                        conn.Open();
                        apl.ExecuteNonQuery();
                        conn.Close();

                        this.InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
            finally
            {
                // 進行状況初期化
                this.InitBgWorker.ReportProgress(0);
            }
        }

        /// <summary>
        /// データベース更新
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="sqlUpdate">更新スクリプトファイルパス</param>
        /// <returns>更新した場合true</returns>
        private bool UpdateDatabase(SqlConnection conn, string sqlUpdate)
        {
            bool rtn = false;

            string sql = "";
            // Takes the text after the last backslash, e.g. C:\App\Schema\Update710.sql gives
            // Update710.sql for a status line "[Update710.sql] " followed by the updating message.
            string fileName = sqlUpdate.Substring(sqlUpdate.LastIndexOf("\\") + 1);
            this.SetStatusText(string.Format("[{1}] {0}", Initializer.DB_UPDATING, fileName));

            // 更新ファイルが存在しない場合はスキップ
            if (!File.Exists(sqlUpdate))
            {
                // A missing update file is not an error: the flag stays clear and the version loop
                // moves on.
                return false;
            }

            // try...finallyでbgw.ReportProgressして進行状況再設定
            try
            {
                using (StreamReader sqlFile = new StreamReader(sqlUpdate, this._encode))
                {

                    List<string> sqlList = new List<string>();
                    string sqlLine = "";
                    string sqlPart = "";

                    while ((sqlLine = sqlFile.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            sqlList.Add(sqlPart);
                            sqlPart = "";
                        }
                        else
                        {
                            sqlPart += sqlLine;
                            sqlPart += "\r\n";
                        }
                    }
                    if (sqlPart != "")
                    {
                        sqlList.Add(sqlPart);
                    }

                    this._progressMaximum = sqlList.Count;

                    SqlCommand apl = new SqlCommand();
                    apl.Connection = conn;
                    // A timeout of 0 removes the command time limit, so long update batches are
                    // not cut off.
                    apl.CommandTimeout = 0;

                    // sql keeps the text being run, so the error message can show the batch that
                    // failed.
                    apl.CommandText = sql = string.Format("USE {0}", QuoteName(this._dbConn.Database));
                    // A failing USE is ignored; the batches still run in the database named in the
                    // connection string.
                    try
                    {
                        conn.Open();
                        apl.ExecuteNonQuery();
                    }
                    catch
                    { }
                    finally
                    {
                        conn.Close();
                    }

                    for (int i = 0; i < sqlList.Count; i++)
                    {
                        apl.CommandText = sql = sqlList[i];

                        conn.Open();
                        apl.ExecuteNonQuery();
                        conn.Close();

                        this.InitBgWorker.ReportProgress(i);
                    }
                    // Reached only when every batch ran without an exception.
                    rtn = true;
                }
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                // Joins the script path, the last SQL attempted and the exception text on separate
                // lines.
                this._errorMessage = string.Format("{0}\n{1}\n{2}", sqlUpdate, sql, ex.Message);
            }
            finally
            {
                // 進行状況初期化
                this.InitBgWorker.ReportProgress(0);
            }
            return rtn;
        }

        /// <summary>
        /// 管理サーバー情報登録処理
        /// </summary>
        /// <param name="conn"></param>
        private void InitMailServerInfo(SqlConnection conn)
        {
            this.SetStatusText(Initializer.MAILSERVER_INIT_MSG);

            // try...finallyでbgw.ReportProgressして進行状況再設定
            try
            {
                // Same splitting and execution as CreateTable, for the script at _sqlInit.
                using (StreamReader sqlFile = new StreamReader(this._sqlInit, this._encode))
                {

                    List<string> sqlList = new List<string>();
                    string sqlLine = "";
                    string sqlPart = "";

                    while ((sqlLine = sqlFile.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            sqlList.Add(sqlPart);
                            sqlPart = "";
                        }
                        else
                        {
                            sqlPart += sqlLine;
                            sqlPart += "\r\n";
                        }
                    }
                    if (sqlPart != "")
                    {
                        sqlList.Add(sqlPart);
                    }

                    this._progressMaximum = sqlList.Count;

                    SqlCommand apl = new SqlCommand();
                    apl.Connection = conn;
                    for (int i = 0; i < sqlList.Count; i++)
                    {
                        apl.CommandText = sqlList[i];

                        conn.Open();
                        apl.ExecuteNonQuery();
                        conn.Close();

                        this.InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
            finally
            {
                // 進行状況初期化
                this.InitBgWorker.ReportProgress(0);
            }
        }

        /// <summary>
        /// MIME-TYPE情報登録
        /// </summary>
        /// <param name="conn"></param>
        private void InitMimeMapInfo(SqlConnection conn)
        {
            this.SetStatusText(Initializer.MIMEMAP_INIT_MSG);

            // try...finallyでbgw.ReportProgressして進行状況再設定
            try
            {
                // Same splitting and execution as CreateTable, for the script at _sqlMimeMap.
                using (StreamReader sqlFile = new StreamReader(this._sqlMimeMap, this._encode))
                {

                    List<string> sqlList = new List<string>();
                    string sqlLine = "";
                    string sqlPart = "";

                    while ((sqlLine = sqlFile.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            sqlList.Add(sqlPart);
                            sqlPart = "";
                        }
                        else
                        {
                            sqlPart += sqlLine;
                            sqlPart += "\r\n";
                        }
                    }
                    if (sqlPart != "")
                    {
                        sqlList.Add(sqlPart);
                    }

                    this._progressMaximum = sqlList.Count;

                    SqlCommand apl = new SqlCommand();
                    apl.Connection = conn;
                    for (int i = 0; i < sqlList.Count; i++)
                    {
                        apl.CommandText = sqlList[i];

                        conn.Open();
                        apl.ExecuteNonQuery();
                        conn.Close();

                        this.InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
            finally
            {
                // 進行状況初期化
                this.InitBgWorker.ReportProgress(0);
            }
        }

        /// <summary>
        /// ファイルグループテーブル初期化処理
        /// </summary>
        /// <param name="conn"></param>
        private void InitFileGroup(SqlConnection conn)
        {
            // try...finallyで最後にCloseパス
            try
            {
                SqlCommand apl = new SqlCommand();
                apl.Connection = conn;

                // _storagePath is the application folder with every "Tools" replaced by "Storage".
                // So C:\App\Tools gives C:\App\Storage\Mailbox and C:\App\Storage\Filebox.
                string mailboxPath = string.Format("{0}\\Mailbox", this._storagePath);
                string fileboxPath = string.Format("{0}\\Filebox", this._storagePath);
                // Two INSERTs in one batch with fixed ids and weight 100: type 2 is the Filebox
                // row and type 1 the Mailbox row. The paths go in as parameters, so they need no
                // quoting.
                apl.CommandText = "INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('512162eb-889c-48eb-b1c3-887d27d63413', 2, 'Filebox', @fileboxPath, 100)"
                                           + " INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('7f1d19cb-9553-4785-836f-f3165d44a0f1', 1, 'Mailbox', @mailboxPath, 100)";
                apl.Parameters.AddWithValue("@fileboxPath", fileboxPath);
                apl.Parameters.AddWithValue("@mailboxPath", mailboxPath);

                conn.Open();
                // ExecuteNonQuery sums the rows affected by both statements; more than two is
                // treated as a failure and sent through the catch to the error flag.
                if (apl.ExecuteNonQuery() > 2)
                {
                    throw new Exception(Initializer.FILEGROUP_INIT_ERR);
                }
            }
            catch (Exception ex)
            {
                this._isRaiseError = true;
                this._errorMessage = ex.Message;
            }
            finally
            {
                // Covers both success and the thrown row-count error; this step reports no
                // progress and sets no status text.
                conn.Close();
            }
        }

        /// <summary>
        /// データベース名をSQL識別子として囲む関数
        /// </summary>
        /// <param name="name">データベース名</param>
        /// <returns>角括弧で囲んだ識別子</returns>
        private static string QuoteName(string name)
        {
            // Wraps the name in brackets and doubles each ], e.g. a]b becomes [a]]b], so the name
            // cannot close the identifier early.
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// ステータスラベルのテキストを変更する関数
        /// </summary>
        /// <param name="text"></param>
        private void SetStatusText(string text)
        {
            // Called from the worker thread; Invoke re-enters this method on the UI thread and
            // blocks until the label is set.
            if (this.InvokeRequired)
            {
                SetTextCallback setText = new SetTextCallback(SetStatusText);
                this.Invoke(setText, new object[] { text });
            }
            else
            {
                this.StatusLabel.Text = text;
            }
        }

        /// <summary>
        /// 閉じるボタンを変更する関数
        /// </summary>
        /// <param name="value"></param>
        private void EnableCancelButton(bool value)
        {
            // Same marshalling as SetStatusText, for the Enabled state of the cancel button.
            if (this.InvokeRequired)
            {
                EnableButtonCallback button = new EnableButtonCallback(EnableCancelButton);
                this.Invoke(button, new object[] { value });
            }
            else
            {
                this.NonOKButton.Enabled = value;
            }
        }

        /// <summary>
        /// Shows a modal dialog owned by this form on the UI thread and hands its result back to
        /// the worker, which Invoke blocks until the dialog closes.
        /// </summary>
        private DialogResult ShowDialogOnUi(Form dialog)
        {
            if (this.InvokeRequired)
            {
                return (DialogResult)this.Invoke(new ShowDialogCallback(ShowDialogOnUi), new object[] { dialog });
            }
            return dialog.ShowDialog(this);
        }

        /// <summary>
        /// Closes the form from any thread by marshalling Close to the UI thread.
        /// </summary>
        private void CloseWindow()
        {
            if (this.InvokeRequired)
            {
                CloseWindowCallback button = new CloseWindowCallback(CloseWindow);
                this.Invoke(button);
            }
            else
            {
                this.Close();
            }
        }
        #endregion

        /// <summary>
        /// ステータスラベル本文に文字列を設定する用のデリゲート
        /// </summary>
        /// <param name="text">ステータスラベルへ設定する文字列</param>
        private delegate void SetTextCallback(string text);

        /// <summary>
        /// 閉じるボタンの有効状態を設定する用のデリゲート
        /// </summary>
        /// <param name="value">閉じるボタンの有効状態</param>
        private delegate void EnableButtonCallback(bool value);

        /// <summary>
        /// フォームを閉じる用のデリゲート
        /// </summary>
        private delegate void CloseWindowCallback();

        /// <summary>
        /// Delegate through which ShowDialogOnUi re-invokes itself on the UI thread.
        /// </summary>
        private delegate DialogResult ShowDialogCallback(Form dialog);

    }
}
