namespace Initializer
{
    partial class FgProgressForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FgProgressForm));
            this.NonOKButton = new System.Windows.Forms.Button();
            this.FgCpyProgressBar = new System.Windows.Forms.ProgressBar();
            this.FgBgWorker = new System.ComponentModel.BackgroundWorker();
            this.FgCpyTimer = new System.Windows.Forms.Timer(this.components);
            this.StatusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // NonOKButton
            // 
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            // 
            // FgCpyProgressBar
            // 
            resources.ApplyResources(this.FgCpyProgressBar, "FgCpyProgressBar");
            this.FgCpyProgressBar.Name = "FgCpyProgressBar";
            // 
            // FgBgWorker
            // 
            this.FgBgWorker.WorkerReportsProgress = true;
            this.FgBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.FgBgWorker_DoWork);
            this.FgBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.FgBgWorker_ProgressChanged);
            this.FgBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.FgBgWorker_RunWorkerCompleted);
            // 
            // FgCpyTimer
            // 
            this.FgCpyTimer.Tick += new System.EventHandler(this.FgCpyTimer_Tick);
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.Name = "StatusLabel";
            // 
            // FgProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.FgCpyProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FgProgressForm";
            this.Load += new System.EventHandler(this.FgProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button NonOKButton;
        private System.Windows.Forms.ProgressBar FgCpyProgressBar;
        private System.ComponentModel.BackgroundWorker FgBgWorker;
        private System.Windows.Forms.Timer FgCpyTimer;
        private System.Windows.Forms.Label StatusLabel;
    }
}
