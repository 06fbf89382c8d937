namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  partial class ArchiveSvrPropControl3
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveSvrPropControl3));
      this.flagCheckBox1 = new System.Windows.Forms.CheckBox();
      this.flagCheckBox2 = new System.Windows.Forms.CheckBox();
      this.flagCheckBox4 = new System.Windows.Forms.CheckBox();
      this.flagCheckBox5 = new System.Windows.Forms.CheckBox();
      System.Windows.Forms.TextBox textBox1 = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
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
      // flagCheckBox1
      //
      resources.ApplyResources(this.flagCheckBox1, "flagCheckBox1");
      this.flagCheckBox1.Name = "flagCheckBox1";
      this.flagCheckBox1.UseVisualStyleBackColor = true;
      this.flagCheckBox1.CheckedChanged += new System.EventHandler(this.flagCheckBox1_CheckedChanged);
      //
      // flagCheckBox2
      //
      resources.ApplyResources(this.flagCheckBox2, "flagCheckBox2");
      this.flagCheckBox2.Name = "flagCheckBox2";
      this.flagCheckBox2.UseVisualStyleBackColor = true;
      this.flagCheckBox2.CheckedChanged += new System.EventHandler(this.flagCheckBox2_CheckedChanged);
      //
      // flagCheckBox4
      //
      resources.ApplyResources(this.flagCheckBox4, "flagCheckBox4");
      this.flagCheckBox4.Name = "flagCheckBox4";
      this.flagCheckBox4.UseVisualStyleBackColor = true;
      this.flagCheckBox4.CheckedChanged += new System.EventHandler(this.flagCheckBox4_CheckedChanged);
      //
      // flagCheckBox5
      //
      resources.ApplyResources(this.flagCheckBox5, "flagCheckBox5");
      this.flagCheckBox5.Name = "flagCheckBox5";
      this.flagCheckBox5.UseVisualStyleBackColor = true;
      this.flagCheckBox5.CheckedChanged += new System.EventHandler(this.flagCheckBox5_CheckedChanged);
      //
      // ArchiveSvrPropControl3
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.flagCheckBox5);
      this.Controls.Add(this.flagCheckBox4);
      this.Controls.Add(this.flagCheckBox2);
      this.Controls.Add(this.flagCheckBox1);
      this.Controls.Add(textBox1);
      this.Controls.Add(label3);
      this.Name = "ArchiveSvrPropControl3";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.CheckBox flagCheckBox1;
    private System.Windows.Forms.CheckBox flagCheckBox2;
    private System.Windows.Forms.CheckBox flagCheckBox4;
    private System.Windows.Forms.CheckBox flagCheckBox5;
  }
}
