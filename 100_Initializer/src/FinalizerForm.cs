/*
 * Runs a one-time database setup in a small progress window and closes the window when it
 * finishes. Load copies default connection settings, derives a Storage folder beside the startup
 * folder and the script paths, then starts a short one-shot timer whose tick launches a
 * BackgroundWorker. The worker opens a SQL connection and creates and seeds the database only if
 * it is absent. It then rewrites the database entries in two sibling web folders' Web.config
 * files, applies upgrade scripts chosen from the stored schema version, and may finally switch the
 * login password. Each step reports failure through a bool and a ref message, which the worker
 * turns into an exception, so the first failure stops every later step. Status text, the progress
 * maximum and closing are marshalled to the UI thread, and progress values arrive through
 * ReportProgress.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Xml;
using System.IO;

namespace Initializer
{
    /// <summary>
    /// The form has its control box turned off, so the user cannot close it while the worker runs;
    /// the window closes through CloseWindow, which the worker calls from its finally block on
    /// success and on failure alike.
    /// </summary>
    public class FinalizerForm : Form
    {
        /// <summary>
        /// Owns the timer created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Label label1;
        /// <summary>
        /// Each script step resets its Maximum to that script's batch count, and its Value is
        /// changed only in the ProgressChanged handler on the UI thread.
        /// </summary>
        private ProgressBar InitProgressBar;
        /// <summary>
        /// Used as a one-shot delay: it is started in Load and stopped on its first tick.
        /// </summary>
        private System.Windows.Forms.Timer InitTimer;
        /// <summary>
        /// Runs the whole setup in DoWork; WorkerReportsProgress is set in InitializeComponent, so
        /// ReportProgress calls from the script methods are allowed.
        /// </summary>
        private BackgroundWorker InitBgWorker;
        /// <summary>
        /// Holds the connection defaults as static fields, so the struct is never instantiated;
        /// Load copies them into _dbConn.
        /// </summary>
        private struct DefaultDatabaseInfo
        {
            /// <summary>
            /// "(local)\\name" addresses a named instance on this machine; the doubled backslash is
            /// C# escaping for a single one.
            /// </summary>
            static public string Server = "(local)\\MC7";
            static public string Database = "MC7";
            static public string UserId = "sa";
            static public string Password = "<SA_PASSWORD>";
            /// <summary>
            /// False means a SQL login built from UserId and Password is used rather than Windows
            /// authentication.
            /// </summary>
            static public bool IsWindowsAuth = false;
        }

        /// <summary>
        /// Shared between threads: filled on the UI thread in Load, then read on the worker thread
        /// for the connection string, the USE statements and the Web.config connection strings.
        /// </summary>
        private DBConnStr _dbConn = new DBConnStr();
        private string _appPath = Application.StartupPath;
        /// <summary>
        /// Each script path field below is filled in Load and read by one step method on the worker
        /// thread.
        /// </summary>
        private string _sqlBase = "";
        private string _sqlSp = "";
        private string _sqlInit = "";
        private string _sqlMimeMap = "";
        private string _sqlUpdate = "";
        private string _sqlSpUpdate = "";
        /// <summary>
        /// Derived in Load; it holds the database files, is the parent of the Mailbox and Filebox
        /// paths, and becomes each web folder path when "Storage" is replaced.
        /// </summary>
        private string _storagePath = "";
        /// <summary>
        /// Encoding for reading the SQL scripts; StreamReader(path, encoding) still follows a byte
        /// order mark if the file has one.
        /// </summary>
        private Encoding _encode = Encoding.UTF8;

        public FinalizerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the UI thread before the form is shown, so all paths and connection fields are
        /// set before the timer can start the worker.
        /// </summary>
        private void FinalizerForm_Load(object sender, EventArgs e)
        {
            //디폴트 접속정보로 초기화..
            _dbConn.Server = DefaultDatabaseInfo.Server;
            _dbConn.Database = DefaultDatabaseInfo.Database;
            _dbConn.Uid = DefaultDatabaseInfo.UserId;
            _dbConn.Pwd = DefaultDatabaseInfo.Password;
            _dbConn.IsWindowsAuth = DefaultDatabaseInfo.IsWindowsAuth;

            //Storage 위치..
            string appPath = Application.StartupPath;
            // Replaces the last path segment with "Storage": for a startup path of
            // C:\App\Initializer the segment is "Initializer" and the result is C:\App\Storage.
            _storagePath = appPath.Replace(appPath.Substring(appPath.LastIndexOf(Path.DirectorySeparatorChar) + 1), "Storage");

            //초기화 진행바 설정..
            InitProgressBar.Minimum = 0;

            //스크립트 위치..
            _sqlBase = string.Format("{0}\\Schema\\Schema.sql", _appPath);
            _sqlSp = string.Format("{0}\\Schema\\Sp.sql", _appPath);
            _sqlInit = string.Format("{0}\\Schema\\Initialize.sql", _appPath);
            _sqlMimeMap = string.Format("{0}\\Schema\\McMimeMap.sql", _appPath);
            _sqlUpdate = string.Format("{0}\\Schema\\Update.sql", _appPath);
            _sqlSpUpdate = string.Format("{0}\\Schema\\UpdateSp.sql", _appPath);

            //이닛 타이머 작동..
            InitTimer.Interval = 50;
            // The tick is raised by the message loop only after Load returns, so the window is on
            // screen before any work starts.
            InitTimer.Start();
        }

        private void InitTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick run once; a second RunWorkerAsync while the worker is
            // busy would throw.
            InitTimer.Stop();

            //작업개시..(백그라운드)
            SetStatusText(Initializer.DB_CONNECTING);
            // The status text above is set directly on the UI thread; from here on the setup runs
            // on a thread-pool thread.
            InitBgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Steps run strictly in order: open the connection, create only when FindDatabase reports
        /// the database absent, update Web.config, upgrade by schema version, then change the
        /// password. Any step returning false throws with the step name as prefix, and the catch
        /// below shows it.
        /// </summary>
        private void InitBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //접속한 계정이 sa계정에 초기암호인 경우 패스워드 변경을 해줌..
            bool isChangedSaPassword = false;
            // Opened here and closed in the finally block, whatever the outcome.
            SqlConnection myConn = new SqlConnection();
            // Only server, user and password go into the format, so the connection does not start
            // in the target database; this is why later steps issue USE before touching its
            // tables.
            myConn.ConnectionString = string.Format(Initializer.CONNSTR_01, _dbConn.Server, _dbConn.Uid, _dbConn.Pwd);
            bool result = false;
            try
            {
                try
                {
                    myConn.Open();
                }
                catch(Exception)
                {
                    // If the configured credentials are refused, the connection is retried once with
                    // the initial account password. The flag set next makes step 9 switch that
                    // password to the configured one after everything else has succeeded. A second
                    // failure here is shown by the catch below, which also closes the window.
                    myConn.ConnectionString = string.Format(Initializer.CONNSTR_01, _dbConn.Server, _dbConn.Uid, "<SA_INITIAL_PASSWORD>");
                    myConn.Open();
                    isChangedSaPassword = true;
                }

                //1.DB를 찾습니다.
                string errorMessage = "";
                // FindDatabase returns true when the database does not exist; false means it
                // exists or the lookup failed.
                result = FindDatabase(myConn, ref errorMessage);
                // The whole creation and seeding block runs only for a database that was just
                // found missing; an existing one goes straight to the Web.config and upgrade
                // steps.
                if (result == true)
                {
                    //1.데이터 베이스 생성
                    result = CreateDatabase(myConn, ref errorMessage);
                    if (result == false)
                        throw new Exception(string.Format("CreateDatabase: {0}", errorMessage));

                    //2.테이블 생성
                    result = CreateTable(myConn, ref errorMessage);
                    if (result == false)
                        throw new Exception(string.Format("CreateTable: {0}", errorMessage));

                    //3.스토어드 프로시저 생성
                    result = CreateStoredProcedure(myConn, ref errorMessage);
                    if (result == false)
                        throw new Exception(string.Format("CreateStoredProcedure: {0}", errorMessage));

                    //4.초기 설정 (메일서버)
                    result = InitMailServerInfo(myConn, ref errorMessage);
                    if (result == false)
                        throw new Exception(string.Format("InitMailServerInfo: {0}", errorMessage));

                    //5.초기 설정 (MimeMap)
                    result = InitMimeMapInfo(myConn, ref errorMessage);
                    if (result == false)
                        throw new Exception(string.Format("InitMimeMapInfo: {0}", errorMessage));

                    //6.초기 설정 (File Group)
                    result = InitFileGroup(myConn, ref errorMessage);
                    if (result == false)
                        throw new Exception(string.Format("InitFileGroup: {0}", errorMessage));
                }

                //7. WebConfig 파일의 DBInfo를 갱신	
                result = UpdateWebConfig(ref errorMessage);
                if (result == false)
                    throw new Exception(string.Format("UpdateWebConfig: {0}", errorMessage));

                //8. DB 업그레이드 초기화
                string curVersion;
                // Any error while reading the version, such as a missing table, falls into the
                // outer catch and stops the run.
                curVersion = GetSchemaVersion(myConn);

                //8. DB 업그레이드
                switch (curVersion)
                {
                    // An empty stored value is handled the same as "600" and runs the full chain
                    // starting at Update610.
                    case "":
                    case "600":
                        result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update610.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
                        result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update620.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
                        result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update650.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
                        result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update660.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update670.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						result = UpdateStoredProcedure(myConn, string.Format("{0}\\Schema\\UpdateSp671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						break;
					case "610":
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update620.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
                        result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update650.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
                        result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update660.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update670.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						result = UpdateStoredProcedure(myConn, string.Format("{0}\\Schema\\UpdateSp671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						break;
                    case "620":
                    // "621" follows the same path as "620".
                    case "621":	// 6.3 UPDATE는 6.2 이상인 설치버전에서 처리됨
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update650.sql", _appPath), ref errorMessage);
                        if (result == false)
                            throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update660.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update670.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						result = UpdateStoredProcedure(myConn, string.Format("{0}\\Schema\\UpdateSp671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						break;
                    case "650":
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update660.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update670.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						result = UpdateStoredProcedure(myConn, string.Format("{0}\\Schema\\UpdateSp671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						break;
                    case "660":
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update670.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));						
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						result = UpdateStoredProcedure(myConn, string.Format("{0}\\Schema\\UpdateSp671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						break;
					case "670":
						result = UpdateDatabase(myConn, string.Format("{0}\\Schema\\Update671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						result = UpdateStoredProcedure(myConn, string.Format("{0}\\Schema\\UpdateSp671.sql", _appPath), ref errorMessage);
						if (result == false)
							throw new Exception(string.Format("UpdateDatabase: {0}", errorMessage));
						break;
				}

                //9. SA 계정 최초 설치 시 암호변경..
                if (isChangedSaPassword == true)
                {
                    // Runs last, so the password is switched only after every earlier step
                    // succeeded; if anything failed, the initial password stays and the next run
                    // takes the fallback login again.
                    result = ExecuteSpPassword(myConn, ref errorMessage);
                    if (result == false)
                        throw new Exception("sa 암호 변경 실패: " + errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Shown from the worker thread; the message carries the step prefix from the
                // thrown exception, for example "CreateTable: " followed by the SQL error.
                MessageBox.Show(string.Format("{0} ({1})", Initializer.DB_INIT_ERR, ex.Message), Initializer.DB_MGR_EXP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Closing the connection and the window happens on success too, so a successful
                // run ends with no message.
                myConn.Close();
                //종료..
                CloseWindow();
            }
        }

        /// <summary>
        /// Raised on the UI thread for each ReportProgress call, so setting the bar here needs no
        /// Invoke.
        /// </summary>
        private void InitBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            InitProgressBar.Value = e.ProgressPercentage;
        }

        //스키마 버전 구하기
        private string GetSchemaVersion(SqlConnection conn)
        {
            // USE and SELECT are sent as one batch, so the query runs against the target database
            // whatever the connection's current one is.
            string sql = string.Format("USE {0} ", _dbConn.Database);
            sql += "SELECT gc_attrvalue as version FROM McGlobalConfig WHERE gc_attrname='SchemaVersion'";

            SqlCommand myCmd = new SqlCommand(sql, conn);
            SqlDataReader myReader = myCmd.ExecuteReader();
            // Returned when no row matches, which leads to the full upgrade chain in the caller's
            // switch.
            string schemaVer = "600"; //unknown이면 6.0으로 간주
            while (myReader.Read())
            {
                // With several matching rows the last one read wins; a NULL column is DBNull,
                // which the as cast turns into null.
                schemaVer = myReader["version"] as string;
            }
            myReader.Close();
            return schemaVer;
        }

        //1.데이터 베이스 검색
        private bool FindDatabase(SqlConnection conn, ref string exceptionMessage)
        {
            // sp_databases returns one row per database, with its name in the DATABASE_NAME
            // column.
            string sql = "exec sp_databases";
            SqlCommand myCmd = null;
            SqlDataReader myReader = null;
            try
            {
                myCmd = new SqlCommand(sql, conn);
                myReader = myCmd.ExecuteReader();
                if (myReader.HasRows == true)
                {
                    while (myReader.Read())
                    {
                        // An ordinal, case-sensitive string comparison against the configured
                        // database name.
                        if ((myReader["DATABASE_NAME"] as string) == _dbConn.Database)
                        {
                            myReader.Close();
                            // False here means the database already exists, so the caller skips
                            // creation.
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                // A lookup error also returns false, so the caller skips creation exactly as for
                // an existing database, and this message is not shown.
                return false;
            }
            finally
            {
                if (myReader != null)
                    myReader.Close();
            }
            // Reached when no row matched, meaning the database must be created.
            return true;
        }

        //2.데이터 베이스 생성
        private bool CreateDatabase(SqlConnection conn, ref string exceptionMessage)
        {
            // Creates the database, sets its options and switches the connection into it, in that
            // order; the later scripts depend on the final USE.
            SetStatusText(Initializer.DB_INIT_MSG);
            try
            {
                //데이터 베이스 생성...
                string sqlCreate = "CREATE DATABASE {0} ON PRIMARY ( NAME = '{0}_Data', FILENAME = '{1}\\{0}_Data.mdf' ) LOG ON ( NAME = '{0}_Log', FILENAME = '{1}\\{0}_Log.ldf' )";
                // Quotes in the storage path are doubled for the T-SQL string literal: a folder
                // C:\it's\Storage becomes 'C:\it''s\Storage\<db>_Data.mdf'. The database name is
                // inserted as it stands.
                string sql = string.Format(sqlCreate, _dbConn.Database, _storagePath.Replace("'", "''"));
                SqlCommand myCmd = new SqlCommand(sql, conn);
                myCmd.ExecuteNonQuery();

                //로그 다이어트 설정..
                string sqlRecovery = "ALTER DATABASE {0} SET RECOVERY SIMPLE, AUTO_SHRINK ON, AUTO_CLOSE ON ";
                // SIMPLE recovery lets the log be truncated at checkpoints, AUTO_SHRINK lets the
                // files shrink on their own, and AUTO_CLOSE releases the database when no one is
                // using it.
                sql = string.Format(sqlRecovery, _dbConn.Database);
                myCmd.CommandText = sql;
                myCmd.ExecuteNonQuery();

                //데이터 베이스 전환..
                sql = string.Format("USE {0}", _dbConn.Database);
                // Leaves the shared connection inside the new database for CreateTable and the
                // following steps.
                myCmd.CommandText = sql;
                myCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            return true;
        }
        
        //3.테이블 생성
        private bool CreateTable(SqlConnection conn, ref string exceptionMessage)
        {
            // Reads the schema script, splits it into batches, and executes them one by one on the
            // shared connection, reporting each batch's text and index.
            SetStatusText(Initializer.TABLE_INIT_MSG);
            try
            {
                //
                // GO 라인 이후 실행처리를 위한 스크립트 분해처리..
                //
                using (StreamReader sr = new StreamReader(_sqlBase, _encode))
                {
                    //커맨드 리스트..
                    List<string> commandList = new List<string>();

                    //SQL 파일을 읽어 들임..
                    string totalText = "";
                    string sqlLine;
                    // Only a line that is exactly GO in any letter case ends a batch; a line such
                    // as " GO" or "GO;" stays inside the batch text. A script "A\nGO\nB" yields
                    // the batches "A\r\n" and "B\r\n".
                    while ((sqlLine = sr.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            commandList.Add(totalText);
                            totalText = "";
                        }
                        else
                        {
                            totalText += sqlLine;
                            totalText += "\r\n";
                        }
                    }
                    // Text after the last GO becomes a final batch; a script that ends with GO
                    // adds nothing more here.
                    if (totalText != "")
                    {
                        commandList.Add(totalText);
                    }

                    //프로그레스 바..
                    SetProgressMaximum(commandList.Count);
                    // A single command object is reused, and only its text changes for each batch.
                    SqlCommand myCmd = new SqlCommand();
                    myCmd.Connection = conn;
                    // The bar maximum equals the batch count and values run from 0 to count-1:
                    // four batches report 0, 1, 2, 3, so the bar stops one step short of full
                    // before the reset.
                    for (int i = 0; i < commandList.Count; i++)
                    {
                        myCmd.CommandText = commandList[i];
                        myCmd.ExecuteNonQuery();
                        // The status shows at most the first 55 characters of the batch without
                        // line breaks.
                        SetStatusText(GetShortCutString(commandList[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                // Runs on success and on failure, returning the bar to empty before the next step
                // sets its own maximum.
                InitBgWorker.ReportProgress(0);
            }
            return true;
        }

        //4.스토어드 프로시저 생성
        private bool CreateStoredProcedure(SqlConnection conn, ref string exceptionMessage)
        {
            // Splitting on GO matters most here, because T-SQL requires CREATE PROCEDURE to be the
            // first statement in its batch, so each procedure must be sent on its own.
            SetStatusText(Initializer.SP_INIT_MSG);
            try
            {
                //
                // GO 라인 이후 실행처리를 위한 스크립트 분해처리..
                //
                using (StreamReader sr = new StreamReader(_sqlSp, _encode))
                {
                    //커맨드 리스트..
                    List<string> commandList = new List<string>();

                    //SQL 파일을 읽어 들임..
                    string totalText = "";
                    string sqlLine;
                    while ((sqlLine = sr.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            commandList.Add(totalText);
                            totalText = "";
                        }
                        else
                        {
                            totalText += sqlLine;
                            totalText += "\r\n";
                        }
                    }
                    if (totalText != "")
                    {
                        commandList.Add(totalText);
                    }

                    //프로그레스 바..
                    SetProgressMaximum(commandList.Count);
                    SqlCommand myCmd = new SqlCommand();
                    myCmd.Connection = conn;
                    for (int i = 0; i < commandList.Count; i++)
                    {
                        myCmd.CommandText = commandList[i];
                        myCmd.ExecuteNonQuery();
                        SetStatusText(GetShortCutString(commandList[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                InitBgWorker.ReportProgress(0);
            }
            return true;
        }

        //5.초기 데이터(메일서버 정보)
        private bool InitMailServerInfo(SqlConnection conn, ref string exceptionMessage)
        {
            // Runs the Initialize script in the database selected by CreateDatabase's USE; it
            // follows the same split-and-run steps as CreateTable.
            SetStatusText(Initializer.MAILSERVER_INIT_MSG);
            try
            {
                //
                // GO 라인 이후 실행처리를 위한 스크립트 분해처리..
                //
                using (StreamReader sr = new StreamReader(_sqlInit, _encode))
                {
                    //커맨드 리스트..
                    List<string> commandList = new List<string>();

                    //SQL 파일을 읽어 들임..
                    string totalText = "";
                    string sqlLine;
                    while ((sqlLine = sr.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            commandList.Add(totalText);
                            totalText = "";
                        }
                        else
                        {
                            totalText += sqlLine;
                            totalText += "\r\n";
                        }
                    }
                    if (totalText != "")
                    {
                        commandList.Add(totalText);
                    }

                    //프로그레스 바..
                    SetProgressMaximum(commandList.Count);
                    SqlCommand myCmd = new SqlCommand();
                    myCmd.Connection = conn;
                    for (int i = 0; i < commandList.Count; i++)
                    {
                        myCmd.CommandText = commandList[i];
                        myCmd.ExecuteNonQuery();
                        SetStatusText(GetShortCutString(commandList[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                InitBgWorker.ReportProgress(0);
            }
            return true;
        }

        //5-2.초기 데이터(Mime 매핑 정보)
        private bool InitMimeMapInfo(SqlConnection conn, ref string exceptionMessage)
        {
            // Runs the MIME map script, with the same splitting, progress and reset behavior as
            // the other creation scripts.
            SetStatusText(Initializer.MIMEMAP_INIT_MSG);
            try
            {
                //
                // GO 라인 이후 실행처리를 위한 스크립트 분해처리..
                //
                using (StreamReader sr = new StreamReader(_sqlMimeMap, _encode))
                {
                    //커맨드 리스트..
                    List<string> commandList = new List<string>();

                    //SQL 파일을 읽어 들임..
                    string totalText = "";
                    string sqlLine;
                    while ((sqlLine = sr.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            commandList.Add(totalText);
                            totalText = "";
                        }
                        else
                        {
                            totalText += sqlLine;
                            totalText += "\r\n";
                        }
                    }
                    if (totalText != "")
                    {
                        commandList.Add(totalText);
                    }

                    //프로그레스 바..
                    SetProgressMaximum(commandList.Count);
                    SqlCommand myCmd = new SqlCommand();
                    myCmd.Connection = conn;
                    for (int i = 0; i < commandList.Count; i++)
                    {
                        myCmd.CommandText = commandList[i];
                        myCmd.ExecuteNonQuery();
                        SetStatusText(GetShortCutString(commandList[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                InitBgWorker.ReportProgress(0);
            }
            return true;
        }

        //6.FullText 검색엔진 설정
        private bool InitFullTextSearch(SqlConnection conn, ref string exceptionMessage)
        {
            SetStatusText(Initializer.FULLTEXT_INIT_MSG);
            SqlDataReader dataReader = null;
            try
            {
                SqlCommand myCmd = new SqlCommand();
                myCmd.Connection = conn;

                myCmd.CommandText = "SELECT FULLTEXTSERVICEPROPERTY('IsFullTextInstalled')";
                dataReader = myCmd.ExecuteReader();
                if (dataReader.HasRows == true)
                {
                    dataReader.Read();
                    if ((int)dataReader[0] == 1)
                    {
                        //SQL 버전 얻기..
                        dataReader.Close();
                        myCmd.CommandText = "SELECT PATINDEX('%2005%', @@VERSION)";
                        dataReader = myCmd.ExecuteReader();
                        dataReader.Read();
                        if ((int)dataReader[0] < 25 && (int)dataReader[0] > 0)
                        {
                            //MS-SQL 2005번 이상
                            string sqlFull = "sp_fulltext_database 'enable' CREATE FULLTEXT CATALOG DiamondCatalog CREATE FULLTEXT INDEX ON dbo.McMailboxMsg(mm_subject, mm_searchText) KEY INDEX PK_McMailBoxMsg ON DiamondCatalog WITH CHANGE_TRACKING AUTO CREATE FULLTEXT INDEX ON dbo.McBoardThread(bt_title, bt_content) KEY INDEX PK_McBoardThread ON DiamondCatalog WITH CHANGE_TRACKING AUTO";

                            myCmd.CommandText = sqlFull;
                            dataReader.Close();
                            myCmd.ExecuteNonQuery();
                        }
                        else
                        {
                            dataReader.Close();
                            myCmd.CommandText = "SELECT PATINDEX('%2000%', @@VERSION)";
                            dataReader = myCmd.ExecuteReader();
                            dataReader.Read();
                            if ((int)dataReader[0] < 25 && (int)dataReader[0] > 0)
                            {
                                //MS-SQL 2000번대
                                string sqlFull = "EXEC sp_fulltext_catalog 'DiamondCatalog', 'create'\r\n" +
                                    "EXEC sp_fulltext_database 'enable'\r\n" +
                                    "EXEC sp_fulltext_table 'McMailBoxMsg', 'create', 'DiamondCatalog', 'PK_McMailBoxMsg'\r\n" +
                                    "EXEC sp_fulltext_column 'McMailBoxMsg', 'mm_subject', 'add'\r\n" +
                                    "EXEC sp_fulltext_column 'McMailBoxMsg', 'mm_searchText', 'add'\r\n" +
                                    "EXEC sp_fulltext_table 'McMailBoxMsg','activate'\r\n" +
                                    "EXEC sp_fulltext_table 'McBoardThread', 'create', 'DiamondCatalog', 'PK_McBoardThread'\r\n" +
                                    "EXEC sp_fulltext_column 'McBoardThread', 'bt_title', 'add'\r\n" +
                                    "EXEC sp_fulltext_column 'McBoardThread', 'bt_content', 'add'\r\n" +
                                    "EXEC sp_fulltext_table 'McBoardThread','activate'\r\n";

                                myCmd.CommandText = sqlFull;
                                dataReader.Close();
                                myCmd.ExecuteNonQuery();
                            }
                        }
                    }
                    else
                    {
                        dataReader.Close();
                    }
                }
                else
                {
                    dataReader.Close();
                }
                return true;
            }
            catch (Exception)
            {
                //실패하더라도 무조건 True(실패하는 것은 전문검색엔진 설치 안한 것)
                return true;
            }
        }

        //6.FileGroup 초기화
        private bool InitFileGroup(SqlConnection conn, ref string exceptionMessage)
        {
            // Inserts the two file group rows with fixed ids, both weighted 100, that point at the
            // Mailbox and Filebox folders under the storage path; it runs only for a newly created
            // database.
            try
            {
                SqlCommand myCmd = new SqlCommand();
                myCmd.Connection = conn;
                // These paths are passed as parameters below, so unlike the CREATE DATABASE text
                // they need no quote doubling.
                string myMbPath = string.Format("{0}\\Mailbox", _storagePath);
                string myFbPath = string.Format("{0}\\Filebox", _storagePath);
                // Both INSERTs go in one batch, so a failure in either one fails the whole step.
                myCmd.CommandText = "INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('512162eb-889c-48eb-b1c3-887d27d63413', 2, 'Filebox', @fbPath, 100) " + "INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('7f1d19cb-9553-4785-836f-f3165d44a0f1', 1, 'Mailbox', @mbPath, 100)";
                myCmd.Parameters.AddWithValue("@fbPath", myFbPath);
                myCmd.Parameters.AddWithValue("@mbPath", myMbPath);

                myCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }

            return true;
        }

        //DB Update
        private bool UpdateDatabase(SqlConnection conn, string sqlUpdate, ref string exceptionMessage)
        {
            // Applies one upgrade script; a missing file counts as success with an empty message,
            // so a chain of upgrades silently skips any script that is not installed.
            SetStatusText(Initializer.DB_UPDATING);
            if (File.Exists(sqlUpdate) == false)
            {
                exceptionMessage = "";
                return true;
            }
            try
            {
                //
                // GO 라인 이후 실행처리를 위한 스크립트 분해처리..
                //
                using (StreamReader sr = new StreamReader(sqlUpdate, _encode))
                {
                    //커맨드 리스트..
                    List<string> commandList = new List<string>();

                    //SQL 파일을 읽어 들임..
                    string totalText = "";
                    string sqlLine;
                    while ((sqlLine = sr.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            commandList.Add(totalText);
                            totalText = "";
                        }
                        else
                        {
                            totalText += sqlLine;
                            totalText += "\r\n";
                        }
                    }
                    if (totalText != "")
                    {
                        commandList.Add(totalText);
                    }

                    //프로그레스 바..
                    SetProgressMaximum(commandList.Count);
                    SqlCommand myCmd = new SqlCommand();
                    myCmd.Connection = conn;
                    // A timeout of 0 lets a long upgrade batch run without the default command
                    // time limit.
                    myCmd.CommandTimeout = 0;
                    // Needed because on an existing database no earlier step has switched the
                    // connection away from its starting database.
                    myCmd.CommandText = string.Format("USE {0}", _dbConn.Database);
                    myCmd.ExecuteNonQuery();

                    for (int i = 0; i < commandList.Count; i++)
                    {
                        myCmd.CommandText = commandList[i];
                        myCmd.ExecuteNonQuery();
                        SetStatusText(GetShortCutString(commandList[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                InitBgWorker.ReportProgress(0);
            }
            return true;
        }

        //5.소트어드 프로시저 업데이트
        private bool UpdateStoredProcedure(SqlConnection conn, string sqlSpUpdate, ref string exceptionMessage)
        {
            // Same rules as UpdateDatabase: a missing file is skipped as a success, there is no
            // time limit, and it runs USE first and then one batch per GO block.
            SetStatusText(Initializer.DB_UPDATING);
            if (File.Exists(sqlSpUpdate) == false)
            {
                exceptionMessage = "";
                return true;
            }
            try
            {
                //
                // GO 라인 이후 실행처리를 위한 스크립트 분해처리..
                //
                using (StreamReader sr = new StreamReader(sqlSpUpdate, _encode))
                {
                    //커맨드 리스트..
                    List<string> commandList = new List<string>();

                    //SQL 파일을 읽어 들임..
                    string totalText = "";
                    string sqlLine;
                    while ((sqlLine = sr.ReadLine()) != null)
                    {
                        if (sqlLine.ToUpper() == "GO" && sqlLine.Length == 2)
                        {
                            commandList.Add(totalText);
                            totalText = "";
                        }
                        else
                        {
                            totalText += sqlLine;
                            totalText += "\r\n";
                        }
                    }
                    if (totalText != "")
                    {
                        commandList.Add(totalText);
                    }

                    //프로그레스 바..
                    SetProgressMaximum(commandList.Count);
                    SqlCommand myCmd = new SqlCommand();
                    myCmd.Connection = conn;
                    myCmd.CommandTimeout = 0;
                    myCmd.CommandText = string.Format("USE {0}", _dbConn.Database);
                    myCmd.ExecuteNonQuery();

                    for (int i = 0; i < commandList.Count; i++)
                    {
                        myCmd.CommandText = commandList[i];
                        myCmd.ExecuteNonQuery();
                        SetStatusText(GetShortCutString(commandList[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                InitBgWorker.ReportProgress(0);
            }
            return true;
        }

        //9.SA 계정 최초 설치 시 암호변경..
        protected bool ExecuteSpPassword(SqlConnection conn, ref string errorMessage)
        {
            try
            {
                SqlCommand myCmd = new SqlCommand();
                myCmd.Connection = conn;
                // sp_password changes the sa login from the initial password used by the fallback
                // connection to the configured one; it runs only when that fallback was needed.
                myCmd.CommandText = @"EXEC sp_password @old='<SA_INITIAL_PASSWORD>', @new='<SA_PASSWORD>', @loginame='sa'";
                myCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
            return true;
        }

        //7.웹 컨피그 갱신
        private bool UpdateWebConfig(ref string exceptionMessage)
        {
            // Updates two Web.config files in turn, one in each sibling web folder, and writes
            // each back before moving on, so if the second one fails the first stays changed.
            try
            {
                //Access의 웹 컨피그 Update
                string webPath = _storagePath.Replace("Storage", "WebAccess");
                // With a storage path of C:\App\Storage the file is C:\App\WebAccess\Web.config.
                string webConfigPath = string.Format("{0}\\Web.config", webPath);
                XmlDocument myXmlDoc = new XmlDocument();
                // A null resolver keeps Load from fetching external resources such as a DTD that
                // the file references.
                myXmlDoc.XmlResolver = null;
                myXmlDoc.Load(webConfigPath);
                // Scans every "add" element in the file, whichever section it sits in.
                XmlNodeList myList = myXmlDoc.GetElementsByTagName("add");
                foreach (XmlNode subNode in myList)
                {
                    foreach (XmlAttribute attr in subNode.Attributes)
                    {
                        if (attr.Name == "key" && attr.Value == "Telerik.RadUpload.TempFolder")
                        {
                            // If a matching element lacks a value attribute, the indexer returns
                            // null, the assignment throws, and the step fails through the catch.
                            subNode.Attributes["value"].Value = string.Format("{0}\\WebTemp", webPath);
                        }

                        if (attr.Name == "name" && attr.Value == "MC7DB")
                        {
                            // Writes the server, database, user and password from _dbConn into the
                            // connection string of the entry with the matching name.
                            subNode.Attributes["connectionString"].Value = string.Format(Initializer.WEB_CONFIG_DBSTR, _dbConn.Server, _dbConn.Database, _dbConn.Uid, _dbConn.Pwd);
                        }
                    }
                }
                // The file is rewritten in place with indentation, so its original formatting is
                // not kept.
                XmlTextWriter writer = new XmlTextWriter(webConfigPath, Encoding.UTF8);
                writer.Formatting = System.Xml.Formatting.Indented;
                myXmlDoc.WriteContentTo(writer);
                writer.Close();

                //Manager의 웹 컨피그 Update
                webPath = _storagePath.Replace("Storage", "WebManager");
                // The second file is handled exactly like the first but under the WebManager
                // folder.
                webConfigPath = string.Format("{0}\\Web.config", webPath);
                myXmlDoc = new XmlDocument();
                myXmlDoc.XmlResolver = null;
                myXmlDoc.Load(webConfigPath);
                myList = myXmlDoc.GetElementsByTagName("add");
                foreach (XmlNode subNode in myList)
                {
                    foreach (XmlAttribute attr in subNode.Attributes)
                    {
                        if (attr.Name == "key" && attr.Value == "Telerik.RadUpload.TempFolder")
                        {
                            subNode.Attributes["value"].Value = string.Format("{0}\\WebTemp", webPath);
                        }

                        if (attr.Name == "name" && attr.Value == "MC7DB")
                        {
                            subNode.Attributes["connectionString"].Value = string.Format(Initializer.WEB_CONFIG_DBSTR, _dbConn.Server, _dbConn.Database, _dbConn.Uid, _dbConn.Pwd);
                        }
                    }
                }
                writer = new XmlTextWriter(webConfigPath, Encoding.UTF8);
                writer.Formatting = System.Xml.Formatting.Indented;
                myXmlDoc.WriteContentTo(writer);
                writer.Close();
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                // Resets the progress bar even though this step sets no maximum of its own.
                InitBgWorker.ReportProgress(0);
            }
            return true;
        }

        /// <summary>
        /// Strips line breaks, then cuts to length characters plus "...". An 80-character batch
        /// with length 55 shows its first 55 characters followed by "..."; a 40-character batch
        /// comes back whole.
        /// </summary>
        private string GetShortCutString(string str, int length)
        {
            string newStr = str.Replace("\r\n", "");
            newStr = newStr.Replace("\n", "");

            if (length > newStr.Length)
                return newStr;


            return newStr.Substring(0, length) + "...";
        }

        private delegate void SetTextCallback(string text);
        /// <summary>
        /// Called from the worker thread; Invoke re-enters this method on the UI thread and blocks
        /// the worker until the label is set.
        /// </summary>
        private void SetStatusText(string text)
        {
            if (this.InvokeRequired)
            {
                SetTextCallback myDelegate = new SetTextCallback(SetStatusText);
                Invoke(myDelegate, new object[] { text });
            }
            else
            {
                label1.Text = text;
            }
        }

        private delegate void SetMaximumCallback(int maximum);
        /// <summary>
        /// Runs the same marshalling as SetStatusText; it is called before each script's batches
        /// run, so the Maximum is set before any progress value for that script arrives.
        /// </summary>
        private void SetProgressMaximum(int maximum)
        {
            if (this.InvokeRequired)
            {
                SetMaximumCallback myDelegate = new SetMaximumCallback(SetProgressMaximum);
                Invoke(myDelegate, new object[] { maximum });
            }
            else
            {
                InitProgressBar.Maximum = maximum;
            }
        }

        private delegate void CloseWindowCallback();
        /// <summary>
        /// Called from the worker's finally block and marshalled to the UI thread, where Close ends
        /// the form.
        /// </summary>
        private void CloseWindow()
        {
            if (this.InvokeRequired)
            {
                CloseWindowCallback myDelegate = new CloseWindowCallback(CloseWindow);
                Invoke(myDelegate);
            }
            else
            {
                Close();
            }
        }
        /// <summary>
        /// Disposes the designer container, and with it the timer, before the base form cleanup.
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
        /// Designer setup: it creates the label, the bar, the timer and the worker, and wires Load,
        /// Tick, DoWork and ProgressChanged, which together drive the whole setup sequence.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinalizerForm));
            this.label1 = new System.Windows.Forms.Label();
            this.InitProgressBar = new System.Windows.Forms.ProgressBar();
            this.InitTimer = new System.Windows.Forms.Timer(this.components);
            this.InitBgWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // InitProgressBar
            // 
            resources.ApplyResources(this.InitProgressBar, "InitProgressBar");
            this.InitProgressBar.Name = "InitProgressBar";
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
            // 
            // FinalizerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.InitProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FinalizerForm";
            this.Load += new System.EventHandler(this.FinalizerForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
