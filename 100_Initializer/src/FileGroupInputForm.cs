/*
 * A dialog for adding a new file group or editing an existing one, writing it through a
 * FileGroupManager. The caller sets Action, FileGroupType, FileGroupManager and, for edits,
 * SelectedIndex before showing it, because the Load handler reads them to fill the controls. On OK
 * the chosen folder must exist. An add then inserts a record, while an edit asks for confirmation,
 * copies the old folder to the new one through a progress dialog and only then updates the record.
 * Setting DialogResult ends the modal dialog.
 */
using System;
using System.Windows.Forms;
using TABS.MailCarrier;

namespace Initializer
{
    public partial class FileGroupInputForm : Form
    {
        #region Variable

        ActionType _actType;
        FileGroupType _fgType;
        FileGroupManager _fgm;
        int _index;
        /// <summary>
        /// Holds the path loaded in edit mode, which becomes the copy source when the path changes;
        /// it stays empty for adds.
        /// </summary>
        string _oldPath = "";   //폴더 변경시 전달하는 기존 경로명.

        #endregion

        #region Property

        public ActionType Action
        {
            set { _actType = value; }
        }
        public FileGroupType FileGroupType
        {
            set { _fgType = value; }
        }
        public FileGroupManager FileGroupManager
        {
            set { _fgm = value; }
        }
        public int SelectedIndex
        {
            set { _index = value; }
        }

        #endregion

        public FileGroupInputForm()
        {
            InitializeComponent();
        }

        #region Event-Handler Method

        private void FileGroupInputForm_Load(object sender, EventArgs e)
        {
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;

            if (_actType == ActionType.Edit)
            {
                // SelectedIndex is looked up in the list that matches FileGroupType, so it must
                // index that list rather than a combined one.
                FileGroup fg = (_fgType == FileGroupType.Filebox) ? _fgm.Fileboxes[_index] : _fgm.Mailboxes[_index];
                FgIdTextBox.Text = fg.Id;
                FgTypeTextBox.Text = fg.Type.ToString();
                FgPathTextBox.Text = fg.Path;
                _oldPath = fg.Path;
                FgWeightUpDown.Value = Decimal.Parse(fg.Weight);
            }
            else
            {
                // A new record gets a freshly generated GUID, in the text form that
                // FileGroupManager later parses back.
                FgIdTextBox.Text = Guid.NewGuid().ToString();
                FgTypeTextBox.Text = _fgType.ToString();
            }   // end if
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Any action other than Add is handled as an update.
            if (_actType == ActionType.Add)
                InsertFileGroup();
            else
                UpdateFileGroup();
        }

        private void NonOKButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        // ----- private method area start -----

        private FileGroup GetFileGroupFromControl()
        {
            string id = FgIdTextBox.Text;
            // Relies on the text written at load by the enum's ToString: "Mailbox" maps back to
            // Mailbox, and any other text becomes Filebox.
            FileGroupType type = (FgTypeTextBox.Text == "Mailbox") ? FileGroupType.Mailbox : FileGroupType.Filebox;
            string name = FgTypeTextBox.Text;
            string path = FgPathTextBox.Text;
            // The up-down value becomes text, so 100 becomes "100", which FileGroupManager parses
            // back with Int32.Parse.
            string weight = FgWeightUpDown.Value.ToString();

            return new FileGroup(id, type, name, path, weight);
        }   // close of method/GetFileGroupFromControl

        private void InsertFileGroup()
        {
            // 경로에 해당 위치가 유효한지 검사해야 한다.(fileboxPath, mailboxPath)
            if (IsValidFileGroupPath())
            {
                // Both outcomes set DialogResult, which closes the dialog; an invalid path only
                // shows a message and leaves it open for correction.
                if (_fgm.AddFileGroup(GetFileGroupFromControl()))
                    DialogResult = DialogResult.OK;
                else
                {
                    MessageBox.Show(Initializer.FILEGROUP_ADD_ERR, Initializer.FILEGROUP_INPUT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                MessageBox.Show(Initializer.FILEGROUP_PATH_ERR, Initializer.FILEGROUP_INPUT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }   // close if of "if (IsValidFileGroupPath()) "
        }   // close of method/InsertFileGroup

        private void UpdateFileGroup()
        {
            try
            {
                // 경로에 해당 위치가 유효한지 검사해야 한다.(fileboxPath, mailboxPath)
                if (!IsValidFileGroupPath())
                    throw new Exception(Initializer.FILEGROUP_PATH_ERR);

                // Answering No leaves DialogResult unset, so the dialog stays open with nothing
                // copied or saved.
                DialogResult ret = MessageBox.Show(Initializer.FILEGROUP_COPY_CONFIRM_MSG, Initializer.FILEGROUP_INPUT_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (ret == DialogResult.Yes)
                {
                    // The && order runs the folder copy first and updates the record only if the
                    // copy succeeded; an update that fails after a finished copy still reports the
                    // edit error.
                    if (FileGroupFolderCopy(_oldPath, FgPathTextBox.Text) && _fgm.EditFileGroup(GetFileGroupFromControl()))
                        DialogResult = DialogResult.OK;
                    else
                        throw new Exception(Initializer.FILEGROUP_EDIT_ERR);
                }

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Initializer.FILEGROUP_INPUT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }   // end try-catch
        }   // close of method/UpdateFileGroup

        private void FileOpenButton_Click(object sender, EventArgs e)
        {
            if (_actType == ActionType.Edit)
            {
                string path = FgPathTextBox.Text;
                if (path != "")
                    folderBrowserDialog.SelectedPath = path;
            }   // end if

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                FgPathTextBox.Text = folderBrowserDialog.SelectedPath;
        }   // close of method/FileOpenButton_Click

        private bool IsValidFileGroupPath()
        {
            try
            {
                string path = FgPathTextBox.Text;
                // An empty or malformed path makes the DirectoryInfo constructor throw, which the
                // catch turns into false, the same result as a well-formed path that does not
                // exist.
                System.IO.DirectoryInfo dirPath = new System.IO.DirectoryInfo(path);
                return dirPath.Exists;
            }
            catch
            {
                return false;
            }
        }   // close of method/IsValidFileGroupPath

        private bool FileGroupFolderCopy(string oldPath, string newPath)
        {
            // 옛날과 새로운 경로명이 같다면 그대로 true을 반환
            if (oldPath == newPath)
                return true;

            // A changed path is handed to FgProgressForm, and only an OK result from its dialog
            // counts as a successful copy.
            FgProgressForm fp = new FgProgressForm();
            fp.SrcPath = oldPath;
            fp.DestPath = newPath;
            if (fp.ShowDialog() == DialogResult.OK)
                return true;
            else 
                return false;
        }

        #endregion
    }   // close of class/FileGroupInputForm
}   // close of namespace/Initializer
