using System;
using System.Data.SqlClient;
using System.Management;
using System.Windows.Forms;
using TABS.MailCarrier.StgBase;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// The overview: the versions, how many domains, accounts and mobile devices there are, and the
    /// state of the mail system's services.
    /// </summary>
    public class OverallControl : UserControl, IFormViewControl
    {
        /// <summary>The services (name, what it does) whose state is shown.</summary>
        private static readonly string[,] Services =
        {
            { "mce7smtpr", "SMTP receive" }, { "mce7smtps", "SMTP send" }, { "mce7pop3", "POP3" }, { "mce7imap", "IMAP" },
            { "mce7avhost", "Antivirus" }, { "mce7mangr", "Manager" }, { "mce7archive", "Archive" },
        };

        private MceSnapinRoot _root;
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None };

        public OverallControl()
        {
            _list.Columns.Add("", 200);
            _list.Columns.Add("", 200);
            Controls.Add(_list);
        }

        void IFormViewControl.Initialize(FormView view)
        {
            _root = (MceSnapinRoot)view.ScopeNode;
            RefreshData();
        }

        public void RefreshData()
        {
            _list.Items.Clear();
            Add("Version", GlobalConfig.MainVersion);
            Add("Schema version", GlobalConfig.SchemaVersion.ToString());
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                Add(Resource1.TreeDomain, Mcsp.McDomainSelectAll(conn).Tables[0].Rows.Count.ToString());
                conn.Open();
                Add("Accounts", Mcsp.McDomainUserCount(conn).ToString());
                Add(Resource1.TreeMobile, _root.AsSyncKeyCacheGetDeviceCount(conn).ToString());
            }
            for (int i = 0; i < Services.GetLength(0); i++)
            {
                Add(string.Format("Service {0} ({1})", Services[i, 0], Services[i, 1]), ServiceState(Services[i, 0]));
            }
        }

        /// <summary>The service's state as Windows tells it over WMI; Unknown where WMI cannot answer (Mono).</summary>
        private static string ServiceState(string name)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT State FROM Win32_Service WHERE Name = '" + name + "'"))
                {
                    foreach (ManagementBaseObject service in searcher.Get())
                    {
                        return (string)service["State"];
                    }
                }
                return "Not installed";
            }
            catch (Exception)
            {
                return "Unknown";
            }
        }

        private void Add(string name, string value)
        {
            _list.Items.Add(new ListViewItem(new[] { name, value }));
        }
    }
}
