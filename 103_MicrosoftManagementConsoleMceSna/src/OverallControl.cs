using System.Data.SqlClient;
using System.Windows.Forms;
using TABS.MailCarrier.StgBase;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>The overview: the versions, and how many domains and accounts there are.</summary>
    public class OverallControl : UserControl, IFormViewControl
    {
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None };

        public OverallControl()
        {
            _list.Columns.Add("", 200);
            _list.Columns.Add("", 200);
            Controls.Add(_list);
        }

        void IFormViewControl.Initialize(FormView view)
        {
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
            }
        }

        private void Add(string name, string value)
        {
            _list.Items.Add(new ListViewItem(new[] { name, value }));
        }
    }
}
