/*
 * Asks for a database name in a modal dialog and exposes it through Database after OK. The
 * UpdateData delegate is wired at load and moves the text between the box and the field. An empty
 * name shows an error and keeps the dialog open.
 */
using System;
using System.Windows.Forms;

namespace Initializer
{
    public partial class InputForm : Form
    {
        /// <summary>
        /// true copies DBNameTextBox into _database, false copies the other way.
        /// </summary>
        private delegate void DDX(bool dx);     // テキストボックスのデータ入出力デリゲート

        //変更することの直接に必要なデータベース名
        private string _database;
        
        /// <summary>
        /// Null until OK has been pressed at least once.
        /// </summary>
        public string Database
        {
            get{ return _database;}
        }

        #region ダイアログ定義
        
        DDX UpdateData;

        public InputForm()
        {
            InitializeComponent();
        }

        private void InputDBForm_Load(object sender, EventArgs e)
        {
            CancelButton = NonOKButton;
            
            // Must be wired before OKButton_Click calls UpdateData.
            UpdateData += new DDX(DoDataChange);
        }
        #endregion

        private void OKButton_Click(object sender, EventArgs e)
        {
            //テキストボックスからデータを移す
            UpdateData(true);

            //データベース名がブランクのチェック
            if ( _database == ""  )
            {
                MessageBox.Show(Initializer.DBNAME_MSG, Initializer.DBNAME_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void DoDataChange(bool dx)
        {
            if (dx)
            {
                this._database = DBNameTextBox.Text;
            }
            else
            {
                DBNameTextBox.Text = this._database;
            }
        }
   }
}
