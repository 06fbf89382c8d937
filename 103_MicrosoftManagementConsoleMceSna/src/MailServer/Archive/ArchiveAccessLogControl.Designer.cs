namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
    partial class ArchiveAccessLogControl
    {
        /// <summary> 
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.DataGridView logGrid;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown pageUpDown;
        private System.Windows.Forms.DataGridViewTextBoxColumn AccessTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn AgentIP;
        private System.Windows.Forms.DataGridViewTextBoxColumn AdminID;
        private System.Windows.Forms.DataGridViewTextBoxColumn Operation;
        private System.Windows.Forms.DataGridViewTextBoxColumn DomainUser;
        private System.Windows.Forms.DataGridViewTextBoxColumn MsgID;

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 구성 요소 디자이너에서 생성한 코드

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveAccessLogControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.logGrid = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pageUpDown = new System.Windows.Forms.NumericUpDown();
            this.AccessTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AgentIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AdminID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Operation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DomainUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MsgID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logGrid)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.logGrid, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // logGrid
            // 
            this.logGrid.AllowUserToAddRows = false;
            this.logGrid.AllowUserToDeleteRows = false;
            this.logGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.logGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.logGrid, "logGrid");
            this.logGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.logGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AccessTime,
            this.AgentIP,
            this.AdminID,
            this.Operation,
            this.DomainUser,
            this.MsgID});
            this.logGrid.Name = "logGrid";
            this.logGrid.ReadOnly = true;
            this.logGrid.RowHeadersVisible = false;
            this.logGrid.RowTemplate.Height = 23;
            this.logGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label2, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.pageUpDown, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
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
            // pageUpDown
            // 
            resources.ApplyResources(this.pageUpDown, "pageUpDown");
            this.pageUpDown.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pageUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pageUpDown.Name = "pageUpDown";
            this.pageUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pageUpDown.ValueChanged += new System.EventHandler(this.pageUpDown_ValueChanged);
            // 
            // AccessTime
            // 
            resources.ApplyResources(this.AccessTime, "AccessTime");
            this.AccessTime.Name = "AccessTime";
            this.AccessTime.ReadOnly = true;
            // 
            // AgentIP
            // 
            resources.ApplyResources(this.AgentIP, "AgentIP");
            this.AgentIP.Name = "AgentIP";
            this.AgentIP.ReadOnly = true;
            // 
            // AdminID
            // 
            resources.ApplyResources(this.AdminID, "AdminID");
            this.AdminID.Name = "AdminID";
            this.AdminID.ReadOnly = true;
            // 
            // Operation
            // 
            resources.ApplyResources(this.Operation, "Operation");
            this.Operation.Name = "Operation";
            this.Operation.ReadOnly = true;
            // 
            // DomainUser
            // 
            resources.ApplyResources(this.DomainUser, "DomainUser");
            this.DomainUser.Name = "DomainUser";
            this.DomainUser.ReadOnly = true;
            // 
            // MsgID
            // 
            resources.ApplyResources(this.MsgID, "MsgID");
            this.MsgID.Name = "MsgID";
            this.MsgID.ReadOnly = true;
            // 
            // ArchiveAccessLogControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ArchiveAccessLogControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logGrid)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
