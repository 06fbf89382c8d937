namespace Initializer
{
    partial class FileGroupInputForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileGroupInputForm));
            this.FgPathTextBox = new System.Windows.Forms.TextBox();
            this.FgIdTextBox = new System.Windows.Forms.TextBox();
            this.FgWeightLabel = new System.Windows.Forms.Label();
            this.FgPathLabel = new System.Windows.Forms.Label();
            this.FgTypeLabel = new System.Windows.Forms.Label();
            this.FgIdLabel = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.FgTypeTextBox = new System.Windows.Forms.TextBox();
            this.FileOpenButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.FgWeightUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.FgWeightUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // FgPathTextBox
            // 
            resources.ApplyResources(this.FgPathTextBox, "FgPathTextBox");
            this.FgPathTextBox.Name = "FgPathTextBox";
            // 
            // FgIdTextBox
            // 
            resources.ApplyResources(this.FgIdTextBox, "FgIdTextBox");
            this.FgIdTextBox.Name = "FgIdTextBox";
            // 
            // FgWeightLabel
            // 
            resources.ApplyResources(this.FgWeightLabel, "FgWeightLabel");
            this.FgWeightLabel.Name = "FgWeightLabel";
            // 
            // FgPathLabel
            // 
            resources.ApplyResources(this.FgPathLabel, "FgPathLabel");
            this.FgPathLabel.Name = "FgPathLabel";
            // 
            // FgTypeLabel
            // 
            resources.ApplyResources(this.FgTypeLabel, "FgTypeLabel");
            this.FgTypeLabel.Name = "FgTypeLabel";
            // 
            // FgIdLabel
            // 
            resources.ApplyResources(this.FgIdLabel, "FgIdLabel");
            this.FgIdLabel.Name = "FgIdLabel";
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
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            this.NonOKButton.Click += new System.EventHandler(this.NonOKButton_Click);
            // 
            // FgTypeTextBox
            // 
            resources.ApplyResources(this.FgTypeTextBox, "FgTypeTextBox");
            this.FgTypeTextBox.Name = "FgTypeTextBox";
            // 
            // FileOpenButton
            // 
            resources.ApplyResources(this.FileOpenButton, "FileOpenButton");
            this.FileOpenButton.Name = "FileOpenButton";
            this.FileOpenButton.UseVisualStyleBackColor = true;
            this.FileOpenButton.Click += new System.EventHandler(this.FileOpenButton_Click);
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            // 
            // FgWeightUpDown
            // 
            this.FgWeightUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.FgWeightUpDown, "FgWeightUpDown");
            this.FgWeightUpDown.Name = "FgWeightUpDown";
            this.FgWeightUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // FileGroupInputForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FgWeightUpDown);
            this.Controls.Add(this.FileOpenButton);
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.FgPathTextBox);
            this.Controls.Add(this.FgTypeTextBox);
            this.Controls.Add(this.FgIdTextBox);
            this.Controls.Add(this.FgWeightLabel);
            this.Controls.Add(this.FgPathLabel);
            this.Controls.Add(this.FgTypeLabel);
            this.Controls.Add(this.FgIdLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileGroupInputForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FileGroupInputForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.FgWeightUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox FgPathTextBox;
        private System.Windows.Forms.TextBox FgIdTextBox;
        private System.Windows.Forms.Label FgWeightLabel;
        private System.Windows.Forms.Label FgPathLabel;
        private System.Windows.Forms.Label FgTypeLabel;
        private System.Windows.Forms.Label FgIdLabel;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button NonOKButton;
        private System.Windows.Forms.TextBox FgTypeTextBox;
        private System.Windows.Forms.Button FileOpenButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.NumericUpDown FgWeightUpDown;
    }
}
