namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  partial class ArchiveSvrPropControl1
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveSvrPropControl1));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.ipTextBox = new System.Windows.Forms.TextBox();
      this.portTextBox = new System.Windows.Forms.TextBox();
      System.Windows.Forms.TextBox textBox1 = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      //
      // textBox1
      //
      textBox1.BackColor = System.Drawing.SystemColors.Control;
      textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      resources.ApplyResources(textBox1, "textBox1");
      textBox1.Name = "textBox1";
      textBox1.ReadOnly = true;
      textBox1.TabStop = false;
      //
      // label3
      //
      resources.ApplyResources(label3, "label3");
      label3.Name = "label3";
      //
      // label1
      //
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      //
      // label2
      //
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      //
      // ipTextBox
      //
      resources.ApplyResources(this.ipTextBox, "ipTextBox");
      this.ipTextBox.Name = "ipTextBox";
      this.ipTextBox.TextChanged += new System.EventHandler(this.ipTextBox_TextChanged);
      //
      // portTextBox
      //
      resources.ApplyResources(this.portTextBox, "portTextBox");
      this.portTextBox.Name = "portTextBox";
      this.portTextBox.TextChanged += new System.EventHandler(this.portTextBox_TextChanged);
      //
      // ArchiveSvrPropControl1
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.portTextBox);
      this.Controls.Add(this.ipTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(textBox1);
      this.Controls.Add(label3);
      this.Name = "ArchiveSvrPropControl1";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox ipTextBox;
    private System.Windows.Forms.TextBox portTextBox;
  }
}
