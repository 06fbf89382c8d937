namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  partial class ArchiveSvrPropControl2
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

    private void InitializeComponent()
    {
      System.Windows.Forms.TextBox textBox1;
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveSvrPropControl2));
      this.label1 = new System.Windows.Forms.Label();
      this.saveFolderTextBox = new System.Windows.Forms.TextBox();
      this.openFolderButton = new System.Windows.Forms.Button();
      this.ipFilterTextBox = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.cacheUpDown = new System.Windows.Forms.NumericUpDown();
      this.label5 = new System.Windows.Forms.Label();
      this.folderDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.daysUpDown = new System.Windows.Forms.NumericUpDown();
      this.label9 = new System.Windows.Forms.Label();
      textBox1 = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
      System.Windows.Forms.TextBox textBox4 = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.cacheUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.daysUpDown)).BeginInit();
      this.SuspendLayout();
      //
      // textBox1
      //
      resources.ApplyResources(textBox1, "textBox1");
      textBox1.BackColor = System.Drawing.SystemColors.Control;
      textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      textBox1.Name = "textBox1";
      textBox1.ReadOnly = true;
      textBox1.TabStop = false;
      //
      // label3
      //
      resources.ApplyResources(label3, "label3");
      label3.Name = "label3";
      //
      // textBox4
      //
      resources.ApplyResources(textBox4, "textBox4");
      textBox4.BackColor = System.Drawing.SystemColors.Control;
      textBox4.BorderStyle = System.Windows.Forms.BorderStyle.None;
      textBox4.Name = "textBox4";
      textBox4.ReadOnly = true;
      textBox4.TabStop = false;
      //
      // label6
      //
      resources.ApplyResources(label6, "label6");
      label6.Name = "label6";
      //
      // label1
      //
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      //
      // saveFolderTextBox
      //
      resources.ApplyResources(this.saveFolderTextBox, "saveFolderTextBox");
      this.saveFolderTextBox.Name = "saveFolderTextBox";
      this.saveFolderTextBox.TextChanged += new System.EventHandler(this.saveFolderTextBox_TextChanged);
      //
      // openFolderButton
      //
      resources.ApplyResources(this.openFolderButton, "openFolderButton");
      this.openFolderButton.Name = "openFolderButton";
      this.openFolderButton.UseVisualStyleBackColor = true;
      this.openFolderButton.Click += new System.EventHandler(this.openFolderButton_Click);
      //
      // ipFilterTextBox
      //
      resources.ApplyResources(this.ipFilterTextBox, "ipFilterTextBox");
      this.ipFilterTextBox.Name = "ipFilterTextBox";
      this.ipFilterTextBox.TextChanged += new System.EventHandler(this.ipFilterTextBox_TextChanged);
      //
      // label2
      //
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      //
      // label4
      //
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      //
      // cacheUpDown
      //
      resources.ApplyResources(this.cacheUpDown, "cacheUpDown");
      this.cacheUpDown.Maximum = new decimal(new int[] { 4096, 0, 0, 0 });
      this.cacheUpDown.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
      this.cacheUpDown.Name = "cacheUpDown";
      this.cacheUpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
      this.cacheUpDown.ValueChanged += new System.EventHandler(this.cacheUpDown_ValueChanged);
      //
      // label5
      //
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      //
      // label7
      //
      resources.ApplyResources(this.label7, "label7");
      this.label7.BackColor = System.Drawing.SystemColors.Control;
      this.label7.ForeColor = System.Drawing.SystemColors.Highlight;
      this.label7.Name = "label7";
      //
      // label8
      //
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      //
      // daysUpDown
      //
      resources.ApplyResources(this.daysUpDown, "daysUpDown");
      this.daysUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      this.daysUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.daysUpDown.Name = "daysUpDown";
      this.daysUpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
      this.daysUpDown.ValueChanged += new System.EventHandler(this.daysUpDown_ValueChanged);
      //
      // label9
      //
      resources.ApplyResources(this.label9, "label9");
      this.label9.Name = "label9";
      //
      // ArchiveSvrPropControl2
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.label8);
      this.Controls.Add(this.daysUpDown);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.label7);
      this.Controls.Add(textBox4);
      this.Controls.Add(label6);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.cacheUpDown);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.ipFilterTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.openFolderButton);
      this.Controls.Add(this.saveFolderTextBox);
      this.Controls.Add(this.label1);
      this.Controls.Add(textBox1);
      this.Controls.Add(label3);
      this.Name = "ArchiveSvrPropControl2";
      ((System.ComponentModel.ISupportInitialize)(this.cacheUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.daysUpDown)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox saveFolderTextBox;
    private System.Windows.Forms.Button openFolderButton;
    private System.Windows.Forms.TextBox ipFilterTextBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.NumericUpDown cacheUpDown;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.FolderBrowserDialog folderDialog;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.NumericUpDown daysUpDown;
    private System.Windows.Forms.Label label9;
  }
}
