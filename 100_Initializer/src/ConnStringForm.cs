/*
 * Lets the user enter a server, database, user id and password, test them against the database,
 * and save them through a DBConnStr object. On load, saved values are read from DBConnStr into the
 * private fields and pushed into the text boxes through the UpdateData delegate. The test and OK
 * buttons pull the boxes back into the fields first. Saving is refused until a test has succeeded
 * in this form instance, which hadConnTest records.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Initializer
{
    public partial class ConnStringForm : Form
    {
        #region Variable

        DBConnStr _dbConn;
        private string _server;
        private string _database;
        private string _uid;
        private string _pwd;
        /// <summary>
        /// Set only after a test connection and query succeed; RegisterConnStr refuses to save
        /// while it is false.
        /// </summary>
        bool hadConnTest = false;
        /// <summary>
        /// Stays null until the Load handler attaches DoDataExchange to it.
        /// </summary>
        private DDX UpdateData;

        #endregion

        #region Delegate declaration


        private delegate void DDX(bool dx);

        #endregion	// DDX routine

        #region Constructor Method

        public ConnStringForm()
        {
            InitializeComponent();
            _dbConn = new DBConnStr();
        }   // close of method/ConnStringForm

        #endregion

        #region Event-Handler Method

        private void ConnStringForm_Load(object sender, EventArgs e)
        {
            // delegate 설정
            UpdateData += new DDX(DoDataExchange);

            // The fields and boxes are filled only when saved settings load; otherwise the boxes
            // keep their designer contents.
            if (_dbConn.LoadDatabaseConnectionString())
            {
                _server = _dbConn.Server;
                _database = _dbConn.Database;
                _uid = _dbConn.Uid;
                _pwd = _dbConn.Pwd;
                UpdateData(false);
            }
            ServerTextbox.Focus();
        }   // close of method/ConnStringForm_Load

        /// <summary>
        /// Reads the boxes, opens a connection built from them and runs a stored-procedure query,
        /// reading at most one row, so both the login and that procedure are exercised.
        /// </summary>
        private void ConnTestButton_Click(object sender, EventArgs e)
        {
            UpdateData(true);

            string connString = string.Format(Initializer.CONNSTR_03, _server, _database, _uid, _pwd);
            SqlConnection dbConn = new SqlConnection(connString);

            try
            {
                dbConn.Open();

                string strQry = "exec McFileGroupSelectAll";
                SqlCommand cmd = new SqlCommand(strQry, dbConn);
                SqlDataReader dr = cmd.ExecuteReader();
                dr.Read();
                dr.Close();
                MessageBox.Show(Initializer.DB_CONN_SUCC, Initializer.DBCONN_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Initializer.DBCONN_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returning here skips setting hadConnTest, so a failed test never enables saving;
                // the finally block still closes the connection.
                return;
            }
            finally
            {
                dbConn.Close();
            }   // end try-catch

            hadConnTest = true;
        }   // close of method/ConnTestButton_Click

        private void OKButton_Click(object sender, EventArgs e)
        {
            if (RegisterConnStr())
                Close();
        }   // close of method/OKButton_Click

        private void NonOKButton_Click(object sender, EventArgs e)
        {
            Close();
        }   // close of method/NonOKButton_Click

        #endregion

        #region Private Method

        /// <summary>
        /// With dx true each field takes its box's text, as in the test and save paths; with dx
        /// false each box shows its field, as after loading.
        /// </summary>
        private void DoDataExchange(bool dx)
        {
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
        }   // close of method/DoDataExchange

        /// <summary>
        /// Pulls the boxes into the fields and copies them onto _dbConn before checking the test
        /// flag, so _dbConn holds the edited values even when saving is refused. A missing test is
        /// raised as an exception so it shares one error path with the make and save calls.
        /// </summary>
        private bool RegisterConnStr()
        {
            UpdateData(true);

            _dbConn.Server = _server;
            _dbConn.Database = _database;
            _dbConn.Uid = _uid;
            _dbConn.Pwd = _pwd;

            try
            {
                if (!hadConnTest)
                    throw new Exception(Initializer.DBCONN_TEST_MSG);

                _dbConn.MakeDatabaseConnectionString();
                _dbConn.SaveDatabaseConnectionString();            
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Initializer.DBCONN_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }   // end try-catch

            MessageBox.Show(Initializer.DBCONN_SUCC, Initializer.DBCONN_MGR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }   // close of method/RegisterConnStr

        #endregion
    }
}
