namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
   partial class ArchiveSearchControl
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

      #region Component Designer generated code
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveSearchControl));
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this.label1 = new System.Windows.Forms.Label();
         this.panel1 = new System.Windows.Forms.Panel();
         this.searchButton = new System.Windows.Forms.Button();
         this.resultUpDown = new System.Windows.Forms.NumericUpDown();
         this.label13 = new System.Windows.Forms.Label();
         this.label12 = new System.Windows.Forms.Label();
         this.attachUpDown = new System.Windows.Forms.NumericUpDown();
         this.label11 = new System.Windows.Forms.Label();
         this.bodyTextBox = new System.Windows.Forms.TextBox();
         this.label9 = new System.Windows.Forms.Label();
         this.subjectTextBox = new System.Windows.Forms.TextBox();
         this.label10 = new System.Windows.Forms.Label();
         this.toTextBox = new System.Windows.Forms.TextBox();
         this.label8 = new System.Windows.Forms.Label();
         this.fromTextBox = new System.Windows.Forms.TextBox();
         this.label7 = new System.Windows.Forms.Label();
         this.label6 = new System.Windows.Forms.Label();
         this.endDatePicker = new System.Windows.Forms.DateTimePicker();
         this.beginDatePicker = new System.Windows.Forms.DateTimePicker();
         this.label5 = new System.Windows.Forms.Label();
         this.mboxComboBox = new System.Windows.Forms.ComboBox();
         this.label4 = new System.Windows.Forms.Label();
         this.mailAddrTextBox = new System.Windows.Forms.TextBox();
         this.label2 = new System.Windows.Forms.Label();
         this.msgGrid = new System.Windows.Forms.DataGridView();
         this.CheckColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
         this.From = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.SentTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.Subject = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.RsTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.MsgSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.AttachCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.AttachFiles = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.recoverButton = new System.Windows.Forms.Button();
         this.folderDialog = new System.Windows.Forms.FolderBrowserDialog();
         this.panel2 = new System.Windows.Forms.Panel();
         this.saveButton = new System.Windows.Forms.Button();
         this.tableLayoutPanel1.SuspendLayout();
         this.panel1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.resultUpDown)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.attachUpDown)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.msgGrid)).BeginInit();
         this.panel2.SuspendLayout();
         this.SuspendLayout();
         // 
         // tableLayoutPanel1
         // 
         resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
         this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
         this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
         this.tableLayoutPanel1.Controls.Add(this.msgGrid, 0, 2);
         this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 3);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // panel1
         // 
         this.panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
         this.panel1.Controls.Add(this.searchButton);
         this.panel1.Controls.Add(this.resultUpDown);
         this.panel1.Controls.Add(this.label13);
         this.panel1.Controls.Add(this.label12);
         this.panel1.Controls.Add(this.attachUpDown);
         this.panel1.Controls.Add(this.label11);
         this.panel1.Controls.Add(this.bodyTextBox);
         this.panel1.Controls.Add(this.label9);
         this.panel1.Controls.Add(this.subjectTextBox);
         this.panel1.Controls.Add(this.label10);
         this.panel1.Controls.Add(this.toTextBox);
         this.panel1.Controls.Add(this.label8);
         this.panel1.Controls.Add(this.fromTextBox);
         this.panel1.Controls.Add(this.label7);
         this.panel1.Controls.Add(this.label6);
         this.panel1.Controls.Add(this.endDatePicker);
         this.panel1.Controls.Add(this.beginDatePicker);
         this.panel1.Controls.Add(this.label5);
         this.panel1.Controls.Add(this.mboxComboBox);
         this.panel1.Controls.Add(this.label4);
         this.panel1.Controls.Add(this.mailAddrTextBox);
         this.panel1.Controls.Add(this.label2);
         resources.ApplyResources(this.panel1, "panel1");
         this.panel1.Name = "panel1";
         // 
         // searchButton
         // 
         this.searchButton.BackColor = System.Drawing.SystemColors.Control;
         resources.ApplyResources(this.searchButton, "searchButton");
         this.searchButton.Name = "searchButton";
         this.searchButton.UseVisualStyleBackColor = false;
         this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
         // 
         // resultUpDown
         // 
         this.resultUpDown.Increment = new decimal(new int[] { 10, 0, 0, 0 });
         resources.ApplyResources(this.resultUpDown, "resultUpDown");
         this.resultUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
         this.resultUpDown.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
         this.resultUpDown.Name = "resultUpDown";
         this.resultUpDown.Value = new decimal(new int[] { 1000, 0, 0, 0 });
         // 
         // label13
         // 
         resources.ApplyResources(this.label13, "label13");
         this.label13.Name = "label13";
         // 
         // label12
         // 
         resources.ApplyResources(this.label12, "label12");
         this.label12.Name = "label12";
         // 
         // attachUpDown
         // 
         resources.ApplyResources(this.attachUpDown, "attachUpDown");
         this.attachUpDown.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
         this.attachUpDown.Name = "attachUpDown";
         // 
         // label11
         // 
         resources.ApplyResources(this.label11, "label11");
         this.label11.Name = "label11";
         // 
         // bodyTextBox
         // 
         resources.ApplyResources(this.bodyTextBox, "bodyTextBox");
         this.bodyTextBox.Name = "bodyTextBox";
         // 
         // label9
         // 
         resources.ApplyResources(this.label9, "label9");
         this.label9.Name = "label9";
         // 
         // subjectTextBox
         // 
         resources.ApplyResources(this.subjectTextBox, "subjectTextBox");
         this.subjectTextBox.Name = "subjectTextBox";
         // 
         // label10
         // 
         resources.ApplyResources(this.label10, "label10");
         this.label10.Name = "label10";
         // 
         // toTextBox
         // 
         resources.ApplyResources(this.toTextBox, "toTextBox");
         this.toTextBox.Name = "toTextBox";
         // 
         // label8
         // 
         resources.ApplyResources(this.label8, "label8");
         this.label8.Name = "label8";
         // 
         // fromTextBox
         // 
         resources.ApplyResources(this.fromTextBox, "fromTextBox");
         this.fromTextBox.Name = "fromTextBox";
         // 
         // label7
         // 
         resources.ApplyResources(this.label7, "label7");
         this.label7.Name = "label7";
         // 
         // label6
         // 
         resources.ApplyResources(this.label6, "label6");
         this.label6.Name = "label6";
         // 
         // endDatePicker
         // 
         this.endDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
         resources.ApplyResources(this.endDatePicker, "endDatePicker");
         this.endDatePicker.Name = "endDatePicker";
         // 
         // beginDatePicker
         // 
         this.beginDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
         resources.ApplyResources(this.beginDatePicker, "beginDatePicker");
         this.beginDatePicker.Name = "beginDatePicker";
         // 
         // label5
         // 
         resources.ApplyResources(this.label5, "label5");
         this.label5.Name = "label5";
         // 
         // mboxComboBox
         // 
         this.mboxComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.mboxComboBox.FormattingEnabled = true;
         this.mboxComboBox.Items.AddRange(new object[] {
            resources.GetString("mboxComboBox.Items"),
            resources.GetString("mboxComboBox.Items1")});
         resources.ApplyResources(this.mboxComboBox, "mboxComboBox");
         this.mboxComboBox.Name = "mboxComboBox";
         // 
         // label4
         // 
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // mailAddrTextBox
         // 
         resources.ApplyResources(this.mailAddrTextBox, "mailAddrTextBox");
         this.mailAddrTextBox.Name = "mailAddrTextBox";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // msgGrid
         // 
         this.msgGrid.AllowUserToAddRows = false;
         this.msgGrid.AllowUserToDeleteRows = false;
         this.msgGrid.AllowUserToResizeRows = false;
         this.msgGrid.BackgroundColor = System.Drawing.SystemColors.Control;
         this.msgGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.msgGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
         this.msgGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CheckColumn,
            this.From,
            this.SentTo,
            this.Subject,
            this.RsTime,
            this.MsgSize,
            this.AttachCount,
            this.AttachFiles});
         resources.ApplyResources(this.msgGrid, "msgGrid");
         this.msgGrid.Name = "msgGrid";
         this.msgGrid.RowHeadersVisible = false;
         this.msgGrid.RowTemplate.Height = 23;
         this.msgGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
         this.msgGrid.SelectionChanged += new System.EventHandler(this.msgGrid_SelectionChanged);
         // 
         // CheckColumn
         // 
         resources.ApplyResources(this.CheckColumn, "CheckColumn");
         this.CheckColumn.Name = "CheckColumn";
         // 
         // From
         // 
         resources.ApplyResources(this.From, "From");
         this.From.Name = "From";
         this.From.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.From.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // SentTo
         // 
         resources.ApplyResources(this.SentTo, "SentTo");
         this.SentTo.Name = "SentTo";
         this.SentTo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.SentTo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // Subject
         // 
         resources.ApplyResources(this.Subject, "Subject");
         this.Subject.Name = "Subject";
         this.Subject.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.Subject.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // RsTime
         // 
         resources.ApplyResources(this.RsTime, "RsTime");
         this.RsTime.Name = "RsTime";
         this.RsTime.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.RsTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // MsgSize
         // 
         dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
         this.MsgSize.DefaultCellStyle = dataGridViewCellStyle1;
         resources.ApplyResources(this.MsgSize, "MsgSize");
         this.MsgSize.Name = "MsgSize";
         this.MsgSize.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.MsgSize.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // AttachCount
         // 
         dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
         this.AttachCount.DefaultCellStyle = dataGridViewCellStyle2;
         resources.ApplyResources(this.AttachCount, "AttachCount");
         this.AttachCount.Name = "AttachCount";
         this.AttachCount.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.AttachCount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // AttachFiles
         // 
         resources.ApplyResources(this.AttachFiles, "AttachFiles");
         this.AttachFiles.Name = "AttachFiles";
         this.AttachFiles.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.AttachFiles.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // recoverButton
         // 
         resources.ApplyResources(this.recoverButton, "recoverButton");
         this.recoverButton.Name = "recoverButton";
         this.recoverButton.UseVisualStyleBackColor = true;
         this.recoverButton.Click += new System.EventHandler(this.recoverButton_Click);
         // 
         // folderDialog
         // 
         resources.ApplyResources(this.folderDialog, "folderDialog");
         // 
         // panel2
         // 
         this.panel2.Controls.Add(this.saveButton);
         this.panel2.Controls.Add(this.recoverButton);
         resources.ApplyResources(this.panel2, "panel2");
         this.panel2.Name = "panel2";
         // 
         // saveButton
         // 
         resources.ApplyResources(this.saveButton, "saveButton");
         this.saveButton.Name = "saveButton";
         this.saveButton.UseVisualStyleBackColor = true;
         this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
         // 
         // ArchiveSearchControl
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.tableLayoutPanel1);
         this.Name = "ArchiveSearchControl";
         this.tableLayoutPanel1.ResumeLayout(false);
         this.tableLayoutPanel1.PerformLayout();
         this.panel1.ResumeLayout(false);
         this.panel1.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.resultUpDown)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.attachUpDown)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.msgGrid)).EndInit();
         this.panel2.ResumeLayout(false);
         this.ResumeLayout(false);
      }
      #endregion

      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.DataGridView msgGrid;
      private System.Windows.Forms.TextBox mailAddrTextBox;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.DateTimePicker beginDatePicker;
      private System.Windows.Forms.Label label5;
      private System.Windows.Forms.ComboBox mboxComboBox;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.NumericUpDown resultUpDown;
      private System.Windows.Forms.Label label13;
      private System.Windows.Forms.Label label12;
      private System.Windows.Forms.NumericUpDown attachUpDown;
      private System.Windows.Forms.Label label11;
      private System.Windows.Forms.TextBox bodyTextBox;
      private System.Windows.Forms.Label label9;
      private System.Windows.Forms.TextBox subjectTextBox;
      private System.Windows.Forms.Label label10;
      private System.Windows.Forms.TextBox toTextBox;
      private System.Windows.Forms.Label label8;
      private System.Windows.Forms.TextBox fromTextBox;
      private System.Windows.Forms.Label label7;
      private System.Windows.Forms.Label label6;
      private System.Windows.Forms.DateTimePicker endDatePicker;
      private System.Windows.Forms.Button searchButton;
      private System.Windows.Forms.Button recoverButton;
      private System.Windows.Forms.DataGridViewCheckBoxColumn CheckColumn;
      private System.Windows.Forms.DataGridViewTextBoxColumn From;
      private System.Windows.Forms.DataGridViewTextBoxColumn SentTo;
      private System.Windows.Forms.DataGridViewTextBoxColumn Subject;
      private System.Windows.Forms.DataGridViewTextBoxColumn RsTime;
      private System.Windows.Forms.DataGridViewTextBoxColumn MsgSize;
      private System.Windows.Forms.DataGridViewTextBoxColumn AttachCount;
      private System.Windows.Forms.DataGridViewTextBoxColumn AttachFiles;
      private System.Windows.Forms.FolderBrowserDialog folderDialog;
      private System.Windows.Forms.Panel panel2;
      private System.Windows.Forms.Button saveButton;
   }
}
