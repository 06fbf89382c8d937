using System.Windows.Forms;

namespace Initializer
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.FileGroupRadio = new System.Windows.Forms.RadioButton();
            this.ConnStrRadio = new System.Windows.Forms.RadioButton();
            this.updateDBRadio = new System.Windows.Forms.RadioButton();
            this.InitDBRadio = new System.Windows.Forms.RadioButton();
            this.InfoLabel2 = new System.Windows.Forms.Label();
            this.InfoLabel1 = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.FileGroupRadio);
            this.panel1.Controls.Add(this.ConnStrRadio);
            this.panel1.Controls.Add(this.updateDBRadio);
            this.panel1.Controls.Add(this.InitDBRadio);
            this.panel1.Controls.Add(this.InfoLabel2);
            this.panel1.Controls.Add(this.InfoLabel1);
            this.panel1.Name = "panel1";
            // 
            // FileGroupRadio
            // 
            resources.ApplyResources(this.FileGroupRadio, "FileGroupRadio");
            this.FileGroupRadio.Name = "FileGroupRadio";
            this.FileGroupRadio.TabStop = true;
            this.FileGroupRadio.UseVisualStyleBackColor = true;
            // 
            // ConnStrRadio
            // 
            resources.ApplyResources(this.ConnStrRadio, "ConnStrRadio");
            this.ConnStrRadio.Name = "ConnStrRadio";
            this.ConnStrRadio.TabStop = true;
            this.ConnStrRadio.UseVisualStyleBackColor = true;
            // 
            // updateDBRadio
            // 
            resources.ApplyResources(this.updateDBRadio, "updateDBRadio");
            this.updateDBRadio.Name = "updateDBRadio";
            this.updateDBRadio.TabStop = true;
            this.updateDBRadio.UseVisualStyleBackColor = true;
            // 
            // InitDBRadio
            // 
            resources.ApplyResources(this.InitDBRadio, "InitDBRadio");
            this.InitDBRadio.Name = "InitDBRadio";
            this.InitDBRadio.TabStop = true;
            this.InitDBRadio.UseVisualStyleBackColor = true;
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
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // NonOKButton
            // 
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            this.NonOKButton.Click += new System.EventHandler(this.NonOKButton_Click);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.NonOKButton;
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panel1;
        private Label InfoLabel2;
        private Label InfoLabel1;
        private Button OKButton;
        private Button NonOKButton;
        private RadioButton FileGroupRadio;
        private RadioButton ConnStrRadio;
        private RadioButton InitDBRadio;
        private RadioButton updateDBRadio;
    }
}
