using System.Windows.Forms;

namespace Initializer
{
    partial class FileGroupForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileGroupForm));
            this.FileGroupTab = new System.Windows.Forms.TabControl();
            this.FileGroupPage = new System.Windows.Forms.TabPage();
            this.RemoveMailboxButton = new System.Windows.Forms.Button();
            this.FileboxListView = new System.Windows.Forms.ListView();
            this.FbIdColumn = new System.Windows.Forms.ColumnHeader();
            this.FbPathColumn = new System.Windows.Forms.ColumnHeader();
            this.FbWeightColumn = new System.Windows.Forms.ColumnHeader();
            this.MailboxListView = new System.Windows.Forms.ListView();
            this.MbIdColumn = new System.Windows.Forms.ColumnHeader();
            this.MbPathColumn = new System.Windows.Forms.ColumnHeader();
            this.MbWeightColumn = new System.Windows.Forms.ColumnHeader();
            this.EditMailboxButton = new System.Windows.Forms.Button();
            this.RemoveFileboxButton = new System.Windows.Forms.Button();
            this.AddMailboxButton = new System.Windows.Forms.Button();
            this.EditFileboxButton = new System.Windows.Forms.Button();
            this.FileboxTitleLabel = new System.Windows.Forms.Label();
            this.AddFileboxButton = new System.Windows.Forms.Button();
            this.MailboxTitleLabel = new System.Windows.Forms.Label();
            this.InfoLabel3 = new System.Windows.Forms.Label();
            this.InfoLabel2 = new System.Windows.Forms.Label();
            this.InfoLabel1 = new System.Windows.Forms.Label();
            this.ExitButton = new System.Windows.Forms.Button();
            this.FileGroupTab.SuspendLayout();
            this.FileGroupPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // FileGroupTab
            // 
            resources.ApplyResources(this.FileGroupTab, "FileGroupTab");
            this.FileGroupTab.Controls.Add(this.FileGroupPage);
            this.FileGroupTab.Name = "FileGroupTab";
            this.FileGroupTab.SelectedIndex = 0;
            // 
            // FileGroupPage
            // 
            resources.ApplyResources(this.FileGroupPage, "FileGroupPage");
            this.FileGroupPage.Controls.Add(this.RemoveMailboxButton);
            this.FileGroupPage.Controls.Add(this.FileboxListView);
            this.FileGroupPage.Controls.Add(this.MailboxListView);
            this.FileGroupPage.Controls.Add(this.EditMailboxButton);
            this.FileGroupPage.Controls.Add(this.RemoveFileboxButton);
            this.FileGroupPage.Controls.Add(this.AddMailboxButton);
            this.FileGroupPage.Controls.Add(this.EditFileboxButton);
            this.FileGroupPage.Controls.Add(this.FileboxTitleLabel);
            this.FileGroupPage.Controls.Add(this.AddFileboxButton);
            this.FileGroupPage.Controls.Add(this.MailboxTitleLabel);
            this.FileGroupPage.Controls.Add(this.InfoLabel3);
            this.FileGroupPage.Controls.Add(this.InfoLabel2);
            this.FileGroupPage.Controls.Add(this.InfoLabel1);
            this.FileGroupPage.Name = "FileGroupPage";
            this.FileGroupPage.UseVisualStyleBackColor = true;
            // 
            // RemoveMailboxButton
            // 
            resources.ApplyResources(this.RemoveMailboxButton, "RemoveMailboxButton");
            this.RemoveMailboxButton.Name = "RemoveMailboxButton";
            this.RemoveMailboxButton.UseVisualStyleBackColor = true;
            this.RemoveMailboxButton.Click += new System.EventHandler(this.RemoveMailboxButton_Click);
            // 
            // FileboxListView
            // 
            resources.ApplyResources(this.FileboxListView, "FileboxListView");
            this.FileboxListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FbIdColumn,
            this.FbPathColumn,
            this.FbWeightColumn});
            this.FileboxListView.FullRowSelect = true;
            this.FileboxListView.HideSelection = false;
            this.FileboxListView.MultiSelect = false;
            this.FileboxListView.Name = "FileboxListView";
            this.FileboxListView.ShowItemToolTips = true;
            this.FileboxListView.UseCompatibleStateImageBehavior = false;
            this.FileboxListView.View = System.Windows.Forms.View.Details;
            // 
            // FbIdColumn
            // 
            resources.ApplyResources(this.FbIdColumn, "FbIdColumn");
            // 
            // FbPathColumn
            // 
            resources.ApplyResources(this.FbPathColumn, "FbPathColumn");
            // 
            // FbWeightColumn
            // 
            resources.ApplyResources(this.FbWeightColumn, "FbWeightColumn");
            // 
            // MailboxListView
            // 
            resources.ApplyResources(this.MailboxListView, "MailboxListView");
            this.MailboxListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.MbIdColumn,
            this.MbPathColumn,
            this.MbWeightColumn});
            this.MailboxListView.FullRowSelect = true;
            this.MailboxListView.HideSelection = false;
            this.MailboxListView.MultiSelect = false;
            this.MailboxListView.Name = "MailboxListView";
            this.MailboxListView.ShowItemToolTips = true;
            this.MailboxListView.UseCompatibleStateImageBehavior = false;
            this.MailboxListView.View = System.Windows.Forms.View.Details;
            // 
            // MbIdColumn
            // 
            resources.ApplyResources(this.MbIdColumn, "MbIdColumn");
            // 
            // MbPathColumn
            // 
            resources.ApplyResources(this.MbPathColumn, "MbPathColumn");
            // 
            // MbWeightColumn
            // 
            resources.ApplyResources(this.MbWeightColumn, "MbWeightColumn");
            // 
            // EditMailboxButton
            // 
            resources.ApplyResources(this.EditMailboxButton, "EditMailboxButton");
            this.EditMailboxButton.Name = "EditMailboxButton";
            this.EditMailboxButton.UseVisualStyleBackColor = true;
            this.EditMailboxButton.Click += new System.EventHandler(this.EditMailboxButton_Click);
            // 
            // RemoveFileboxButton
            // 
            resources.ApplyResources(this.RemoveFileboxButton, "RemoveFileboxButton");
            this.RemoveFileboxButton.Name = "RemoveFileboxButton";
            this.RemoveFileboxButton.UseVisualStyleBackColor = true;
            this.RemoveFileboxButton.Click += new System.EventHandler(this.RemoveFileboxButton_Click);
            // 
            // AddMailboxButton
            // 
            resources.ApplyResources(this.AddMailboxButton, "AddMailboxButton");
            this.AddMailboxButton.Name = "AddMailboxButton";
            this.AddMailboxButton.UseVisualStyleBackColor = true;
            this.AddMailboxButton.Click += new System.EventHandler(this.AddMailboxButton_Click);
            // 
            // EditFileboxButton
            // 
            resources.ApplyResources(this.EditFileboxButton, "EditFileboxButton");
            this.EditFileboxButton.Name = "EditFileboxButton";
            this.EditFileboxButton.UseVisualStyleBackColor = true;
            this.EditFileboxButton.Click += new System.EventHandler(this.EditFileboxButton_Click);
            // 
            // FileboxTitleLabel
            // 
            resources.ApplyResources(this.FileboxTitleLabel, "FileboxTitleLabel");
            this.FileboxTitleLabel.Name = "FileboxTitleLabel";
            // 
            // AddFileboxButton
            // 
            resources.ApplyResources(this.AddFileboxButton, "AddFileboxButton");
            this.AddFileboxButton.Name = "AddFileboxButton";
            this.AddFileboxButton.UseVisualStyleBackColor = true;
            this.AddFileboxButton.Click += new System.EventHandler(this.AddFileboxButton_Click);
            // 
            // MailboxTitleLabel
            // 
            resources.ApplyResources(this.MailboxTitleLabel, "MailboxTitleLabel");
            this.MailboxTitleLabel.Name = "MailboxTitleLabel";
            // 
            // InfoLabel3
            // 
            resources.ApplyResources(this.InfoLabel3, "InfoLabel3");
            this.InfoLabel3.Name = "InfoLabel3";
            // 
            // InfoLabel2
            // 
            resources.ApplyResources(this.InfoLabel2, "InfoLabel2");
            this.InfoLabel2.Name = "InfoLabel2";
            // 
            // InfoLabel1
            // 
            resources.ApplyResources(this.InfoLabel1, "InfoLabel1");
            this.InfoLabel1.Name = "InfoLabel1";
            // 
            // ExitButton
            // 
            resources.ApplyResources(this.ExitButton, "ExitButton");
            this.ExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.UseVisualStyleBackColor = true;
            this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
            // 
            // FileGroupForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ExitButton;
            this.Controls.Add(this.FileGroupTab);
            this.Controls.Add(this.ExitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileGroupForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FileGroupForm_Load);
            this.FileGroupTab.ResumeLayout(false);
            this.FileGroupPage.ResumeLayout(false);
            this.FileGroupPage.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TabControl FileGroupTab;
        private TabPage FileGroupPage;
        private Label InfoLabel1;
        private Label InfoLabel3;
        private Label MailboxTitleLabel;
        private Button AddFileboxButton;
        private Button RemoveMailboxButton;
        private Button EditMailboxButton;
        private Button RemoveFileboxButton;
        private Button AddMailboxButton;
        private Button EditFileboxButton;
        private Label FileboxTitleLabel;
        private ListView MailboxListView;
        private ColumnHeader MbIdColumn;
        private ColumnHeader MbPathColumn;
        private ColumnHeader MbWeightColumn;
        private Button ExitButton;
        private ListView FileboxListView;
        private ColumnHeader FbIdColumn;
        private ColumnHeader FbPathColumn;
        private Label InfoLabel2;
        private ColumnHeader FbWeightColumn;

    }
}
