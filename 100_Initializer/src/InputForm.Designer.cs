namespace Initializer
{
    partial class InputForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputForm));
            this.DBNameLabel = new System.Windows.Forms.Label();
            this.DBNameTextBox = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // DBNameLabel
            // 
            resources.ApplyResources(this.DBNameLabel, "DBNameLabel");
            this.DBNameLabel.Name = "DBNameLabel";
            // 
            // DBNameTextBox
            // 
            resources.ApplyResources(this.DBNameTextBox, "DBNameTextBox");
            this.DBNameTextBox.Name = "DBNameTextBox";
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
            // 
            // InputForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.NonOKButton;
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.DBNameTextBox);
            this.Controls.Add(this.DBNameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.InputDBForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label DBNameLabel;
        private System.Windows.Forms.TextBox DBNameTextBox;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button NonOKButton;
    }
}
