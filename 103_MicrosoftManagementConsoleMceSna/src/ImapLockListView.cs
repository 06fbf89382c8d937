using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// The accounts the IMAP server locked after failed logins (McImapLock); Unlock deletes the
    /// selected locks, so the accounts may log in again.
    /// </summary>
    internal class ImapLockListView : MceListViewWithResultNode
    {
        public ImapLockListView()
        {
            _helpTopic = "084ec960-5405-4c42-99c3-dfdfdffae86f";
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            Columns[0].Title = "Account";
            Columns[0].SetWidth(220);
            Columns.Add(new MmcListViewColumn("Client IP", 120));
            Columns.Add(new MmcListViewColumn("Failed Logins", 100, MmcListViewColumnFormat.Centered));
            Columns.Add(new MmcListViewColumn("Locked Since", 150));
            Mode = MmcListViewMode.Report;
            ActionsPaneItems.Add(new Action("Unlock", "Removes the selected locks.", -1, "Unlock"));
            ((ScopeNodeEx)ScopeNode).Refresh += OnNodeRefresh;
            LoadLocks();
        }

        protected override void OnShutdown(SyncStatus status)
        {
            ((ScopeNodeEx)ScopeNode).Refresh -= OnNodeRefresh;
            base.OnShutdown(status);
        }

        private void OnNodeRefresh(object sender, EventArgs e)
        {
            LoadLocks();
        }

        private void LoadLocks()
        {
            ResultNodes.Clear();
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                {
                    new SqlDataAdapter("SELECT ilk_id, ilk_user, ilk_ip, ilk_failcount, ilk_time FROM dbo.McImapLock ORDER BY ilk_time DESC", conn).Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                ShowDbError(ex.Message);
                return;
            }
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                LockRow node = new LockRow((int)row["ilk_id"]);
                node.DisplayName = row["ilk_user"].ToString();
                node.SubItemDisplayNames.Add(row["ilk_ip"].ToString());
                node.SubItemDisplayNames.Add(row["ilk_failcount"].ToString());
                node.SubItemDisplayNames.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["ilk_time"]));
                ResultNodes.Add(node);
            }
        }

        protected override void OnAction(Action action, AsyncStatus status)
        {
            if ((string)action.Tag != "Unlock" || SelectedNodes.Count == 0)
            {
                return;
            }
            try
            {
                using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                {
                    conn.Open();
                    foreach (LockRow node in SelectedNodes)
                    {
                        SqlCommand command = new SqlCommand("DELETE FROM dbo.McImapLock WHERE ilk_id = @id", conn);
                        command.Parameters.AddWithValue("@id", node.LockId);
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlException ex)
            {
                ShowDbError(ex.Message);
            }
            LoadLocks();
        }

        private void ShowDbError(string msg)
        {
            MessageBoxParameters parms = new MessageBoxParameters();
            parms.Caption = Resource1.DbErrorTitle;
            parms.Text = msg;
            parms.Icon = System.Windows.Forms.MessageBoxIcon.Hand;
            SnapIn.Console.ShowDialog(parms);
        }

        /// <summary>A lock's row; its key is the lock's id.</summary>
        private class LockRow : ResultNodeEx
        {
            public LockRow(int lockId)
            {
                LockId = lockId;
            }

            public int LockId { get; private set; }

            public override string GetKey()
            {
                return LockId.ToString();
            }
        }
    }
}
