using System;
using System.Drawing;
using System.Windows.Forms;

namespace Initializer
{
    /// <summary>
    /// Asked when the database to create already exists: OK renames it, Ignore reuses the existing
    /// database, Cancel stops the initialization.
    /// </summary>
    public class ChkDatabaseForm : Form
    {
        private Label MessageLabel;
        private Button RenameButton;
        private Button ReuseButton;
        private Button NonOKButton;

        public string Database
        {
            set { MessageLabel.Text = string.Format(Initializer.DB_RENAME_MSG, value); }
        }

        public ChkDatabaseForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.MessageLabel = new Label();
            this.RenameButton = new Button();
            this.ReuseButton = new Button();
            this.NonOKButton = new Button();
            this.SuspendLayout();

            this.MessageLabel.Location = new Point(12, 12);
            this.MessageLabel.Size = new Size(376, 72);
            this.MessageLabel.Name = "MessageLabel";

            this.RenameButton.Location = new Point(151, 92);
            this.RenameButton.Size = new Size(75, 23);
            this.RenameButton.Text = "Rename";
            this.RenameButton.DialogResult = DialogResult.OK;
            this.RenameButton.Name = "RenameButton";

            this.ReuseButton.Location = new Point(232, 92);
            this.ReuseButton.Size = new Size(75, 23);
            this.ReuseButton.Text = "Reuse";
            this.ReuseButton.DialogResult = DialogResult.Ignore;
            this.ReuseButton.Name = "ReuseButton";

            this.NonOKButton.Location = new Point(313, 92);
            this.NonOKButton.Size = new Size(75, 23);
            this.NonOKButton.Text = "Cancel";
            this.NonOKButton.DialogResult = DialogResult.Cancel;
            this.NonOKButton.Name = "NonOKButton";

            this.AcceptButton = this.RenameButton;
            this.CancelButton = this.NonOKButton;
            this.ClientSize = new Size(400, 127);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.RenameButton);
            this.Controls.Add(this.ReuseButton);
            this.Controls.Add(this.NonOKButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ChkDatabaseForm";
            this.Text = Initializer.DB_MGR_TITLE;
            this.ResumeLayout(false);
        }
    }
}
