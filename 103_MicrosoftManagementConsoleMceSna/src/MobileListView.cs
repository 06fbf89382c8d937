using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// The mobile devices that synchronise with the server: one row per device and account, from
    /// the sync keys the devices hold (AsSyncKeyCache, a row per synchronised folder).
    /// </summary>
    internal class MobileListView : MceListViewWithResultNode
    {
        public MobileListView()
        {
            _helpTopic = "MceHelp.chm::/Mobile.htm";
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            Columns[0].Title = "Device ID";
            Columns[0].SetWidth(160);
            Columns.Add(new MmcListViewColumn("Device Type", 120));
            Columns.Add(new MmcListViewColumn("Account", 180));
            Columns.Add(new MmcListViewColumn("Last Sync", 150));
            Mode = MmcListViewMode.Report;
            ((ScopeNodeEx)ScopeNode).Refresh += OnNodeRefresh;
            LoadDevices();
        }

        protected override void OnShutdown(SyncStatus status)
        {
            ((ScopeNodeEx)ScopeNode).Refresh -= OnNodeRefresh;
            base.OnShutdown(status);
        }

        private void OnNodeRefresh(object sender, EventArgs e)
        {
            LoadDevices();
        }

        private void LoadDevices()
        {
            ResultNodes.Clear();
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                {
                    new SqlDataAdapter("SELECT c.sc_deviceid, c.sc_devicetype, u.du_userId, d.dm_name, MAX(c.sc_time) AS sc_time "
                        + "FROM dbo.AsSyncKeyCache c LEFT JOIN dbo.McDomainUser u ON c.du_id = u.du_id LEFT JOIN dbo.McDomain d ON u.dm_id = d.dm_id "
                        + "GROUP BY c.sc_deviceid, c.sc_devicetype, u.du_userId, d.dm_name ORDER BY c.sc_deviceid", conn).Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                MessageBoxParameters parms = new MessageBoxParameters();
                parms.Caption = Resource1.DbErrorTitle;
                parms.Text = ex.Message;
                parms.Icon = System.Windows.Forms.MessageBoxIcon.Hand;
                SnapIn.Console.ShowDialog(parms);
                return;
            }
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                DeviceRow node = new DeviceRow(row["sc_deviceid"] + "|" + row["du_userId"]);
                node.DisplayName = row["sc_deviceid"].ToString();
                node.SubItemDisplayNames.Add(row["sc_devicetype"].ToString());
                node.SubItemDisplayNames.Add(row["du_userId"] is DBNull ? "" : row["du_userId"] + "@" + row["dm_name"]);
                node.SubItemDisplayNames.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["sc_time"]));
                ResultNodes.Add(node);
            }
        }

        /// <summary>A device's row; its key is the device and account.</summary>
        private class DeviceRow : ResultNodeEx
        {
            private readonly string _key;

            public DeviceRow(string key)
            {
                _key = key;
            }

            public override string GetKey()
            {
                return _key;
            }
        }
    }
}
