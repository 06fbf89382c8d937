namespace Initializer
{
    partial class UpdatorForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdatorForm));
            this.DatabaseTab = new System.Windows.Forms.TabControl();
            this.DatabasePage = new System.Windows.Forms.TabPage();
            this.UpdateDatabaseButton = new System.Windows.Forms.Button();
            this.ConnTestButton = new System.Windows.Forms.Button();
            this.LoginInfoRadio = new System.Windows.Forms.RadioButton();
            this.WindowsAuthRadio = new System.Windows.Forms.RadioButton();
            this.PwdTextbox = new System.Windows.Forms.TextBox();
            this.PwdLabel = new System.Windows.Forms.Label();
            this.UidTextbox = new System.Windows.Forms.TextBox();
            this.UidLabel = new System.Windows.Forms.Label();
            this.DatabaseTextbox = new System.Windows.Forms.TextBox();
            this.DatabaseLabel = new System.Windows.Forms.Label();
            this.LoginTitleLabel = new System.Windows.Forms.Label();
            this.ServerTextbox = new System.Windows.Forms.TextBox();
            this.DatabaseTitleLabel = new System.Windows.Forms.Label();
            this.ServerLabel = new System.Windows.Forms.Label();
            this.ServerTitleLabel = new System.Windows.Forms.Label();
            this.InfoLabel2 = new System.Windows.Forms.Label();
            this.InfoLabel1 = new System.Windows.Forms.Label();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.DatabaseTab.SuspendLayout();
            this.DatabasePage.SuspendLayout();
            this.SuspendLayout();
            // 
            // DatabaseTab
            // 
            resources.ApplyResources(this.DatabaseTab, "DatabaseTab");
            this.DatabaseTab.Controls.Add(this.DatabasePage);
            this.DatabaseTab.Name = "DatabaseTab";
            this.DatabaseTab.SelectedIndex = 0;
            // 
            // DatabasePage
            // 
            resources.ApplyResources(this.DatabasePage, "DatabasePage");
            this.DatabasePage.Controls.Add(this.UpdateDatabaseButton);
            this.DatabasePage.Controls.Add(this.ConnTestButton);
            this.DatabasePage.Controls.Add(this.LoginInfoRadio);
            this.DatabasePage.Controls.Add(this.WindowsAuthRadio);
            this.DatabasePage.Controls.Add(this.PwdTextbox);
            this.DatabasePage.Controls.Add(this.PwdLabel);
            this.DatabasePage.Controls.Add(this.UidTextbox);
            this.DatabasePage.Controls.Add(this.UidLabel);
            this.DatabasePage.Controls.Add(this.DatabaseTextbox);
            this.DatabasePage.Controls.Add(this.DatabaseLabel);
            this.DatabasePage.Controls.Add(this.LoginTitleLabel);
            this.DatabasePage.Controls.Add(this.ServerTextbox);
            this.DatabasePage.Controls.Add(this.DatabaseTitleLabel);
            this.DatabasePage.Controls.Add(this.ServerLabel);
            this.DatabasePage.Controls.Add(this.ServerTitleLabel);
            this.DatabasePage.Controls.Add(this.InfoLabel2);
            this.DatabasePage.Controls.Add(this.InfoLabel1);
            this.DatabasePage.Name = "DatabasePage";
            this.DatabasePage.UseVisualStyleBackColor = true;
            // 
            // UpdateDatabaseButton
            // 
            resources.ApplyResources(this.UpdateDatabaseButton, "UpdateDatabaseButton");
            this.UpdateDatabaseButton.Name = "UpdateDatabaseButton";
            this.UpdateDatabaseButton.UseVisualStyleBackColor = true;
            this.UpdateDatabaseButton.Click += new System.EventHandler(this.UpdateDatabaseButton_Click);
            // 
            // ConnTestButton
            // 
            resources.ApplyResources(this.ConnTestButton, "ConnTestButton");
            this.ConnTestButton.Name = "ConnTestButton";
            this.ConnTestButton.UseVisualStyleBackColor = true;
            this.ConnTestButton.Click += new System.EventHandler(this.ConnTestButton_Click);
            // 
            // LoginInfoRadio
            // 
            resources.ApplyResources(this.LoginInfoRadio, "LoginInfoRadio");
            this.LoginInfoRadio.Name = "LoginInfoRadio";
            this.LoginInfoRadio.UseVisualStyleBackColor = true;
            // 
            // WindowsAuthRadio
            // 
            resources.ApplyResources(this.WindowsAuthRadio, "WindowsAuthRadio");
            this.WindowsAuthRadio.Checked = true;
            this.WindowsAuthRadio.Name = "WindowsAuthRadio";
            this.WindowsAuthRadio.TabStop = true;
            this.WindowsAuthRadio.UseVisualStyleBackColor = true;
            this.WindowsAuthRadio.CheckedChanged += new System.EventHandler(this.WindowsAuthRadio_CheckedChanged);
            // 
            // PwdTextbox
            // 
            resources.ApplyResources(this.PwdTextbox, "PwdTextbox");
            this.PwdTextbox.Name = "PwdTextbox";
            this.PwdTextbox.UseSystemPasswordChar = true;
            // 
            // PwdLabel
            // 
            resources.ApplyResources(this.PwdLabel, "PwdLabel");
            this.PwdLabel.Name = "PwdLabel";
            // 
            // UidTextbox
            // 
            resources.ApplyResources(this.UidTextbox, "UidTextbox");
            this.UidTextbox.Name = "UidTextbox";
            // 
            // UidLabel
            // 
            resources.ApplyResources(this.UidLabel, "UidLabel");
            this.UidLabel.Name = "UidLabel";
            // 
            // DatabaseTextbox
            // 
            resources.ApplyResources(this.DatabaseTextbox, "DatabaseTextbox");
            this.DatabaseTextbox.Name = "DatabaseTextbox";
            // 
            // DatabaseLabel
            // 
            resources.ApplyResources(this.DatabaseLabel, "DatabaseLabel");
            this.DatabaseLabel.Name = "DatabaseLabel";
            // 
            // LoginTitleLabel
            // 
            resources.ApplyResources(this.LoginTitleLabel, "LoginTitleLabel");
            this.LoginTitleLabel.Name = "LoginTitleLabel";
            // 
            // ServerTextbox
            // 
            resources.ApplyResources(this.ServerTextbox, "ServerTextbox");
            this.ServerTextbox.Name = "ServerTextbox";
            // 
            // DatabaseTitleLabel
            // 
            resources.ApplyResources(this.DatabaseTitleLabel, "DatabaseTitleLabel");
            this.DatabaseTitleLabel.Name = "DatabaseTitleLabel";
            // 
            // ServerLabel
            // 
            resources.ApplyResources(this.ServerLabel, "ServerLabel");
            this.ServerLabel.Name = "ServerLabel";
            // 
            // ServerTitleLabel
            // 
            resources.ApplyResources(this.ServerTitleLabel, "ServerTitleLabel");
            this.ServerTitleLabel.Name = "ServerTitleLabel";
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
            // NonOKButton
            // 
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            this.NonOKButton.Click += new System.EventHandler(this.NonOKButton_Click);
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // UpdatorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.NonOKButton;
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.DatabaseTab);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdatorForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.UpdatorForm_Load);
            this.DatabaseTab.ResumeLayout(false);
            this.DatabasePage.ResumeLayout(false);
            this.DatabasePage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl DatabaseTab;
        private System.Windows.Forms.TabPage DatabasePage;
        private System.Windows.Forms.Button UpdateDatabaseButton;
        private System.Windows.Forms.Button ConnTestButton;
        private System.Windows.Forms.RadioButton LoginInfoRadio;
        private System.Windows.Forms.RadioButton WindowsAuthRadio;
        private System.Windows.Forms.TextBox PwdTextbox;
        private System.Windows.Forms.Label PwdLabel;
        private System.Windows.Forms.TextBox UidTextbox;
        private System.Windows.Forms.Label UidLabel;
        private System.Windows.Forms.TextBox DatabaseTextbox;
        private System.Windows.Forms.Label DatabaseLabel;
        private System.Windows.Forms.Label LoginTitleLabel;
        private System.Windows.Forms.TextBox ServerTextbox;
        private System.Windows.Forms.Label DatabaseTitleLabel;
        private System.Windows.Forms.Label ServerLabel;
        private System.Windows.Forms.Label ServerTitleLabel;
        private System.Windows.Forms.Label InfoLabel2;
        private System.Windows.Forms.Label InfoLabel1;
        private System.Windows.Forms.Button NonOKButton;
        private System.Windows.Forms.Button OKButton;
    }
}
