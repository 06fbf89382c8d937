using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using TABS.MailCarrier.StgBase;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// The SMTP receive sessions (McSmtprLog), newest first, 50 a page: those begun on or after the
    /// first day and ended by the end of the last, from a client IP and a sender address (or
    /// domain, without '@') when given.
    /// </summary>
    public class SmtprLogControl : UserControl, IFormViewControl
    {
        private const int PageSize = 50;
        private static readonly string[] SpamTypes = { "", "DNS A", "DNS MX", "SPF", "RBL", "SPAMAS", "CONTENT", "VIRUS", "CHARSET", "FINCONSIST", "USRBLACK", "FRONT", "ATTACH" };

        private readonly DateTimePicker _beginPicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(70, 8), Width = 110 };
        private readonly DateTimePicker _endPicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(200, 8), Width = 110 };
        private readonly TextBox _clientIpTextBox = new TextBox { Location = new Point(390, 8), Width = 120 };
        private readonly TextBox _fromTextBox = new TextBox { Location = new Point(70, 38), Width = 180 };
        private readonly Button _searchButton = new Button { Text = "Search", Location = new Point(260, 36) };
        private readonly NumericUpDown _pageUpDown = new NumericUpDown { Location = new Point(390, 38), Width = 70, Minimum = 1, Maximum = 1 };
        private readonly Label _pagesLabel = new Label { Location = new Point(466, 41), AutoSize = true };
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };

        public SmtprLogControl()
        {
            Panel filter = new Panel { Dock = DockStyle.Top, Height = 68 };
            filter.Controls.Add(new Label { Text = "Date:", Location = new Point(8, 11), AutoSize = true });
            filter.Controls.Add(new Label { Text = "~", Location = new Point(184, 11), AutoSize = true });
            filter.Controls.Add(new Label { Text = "Client IP:", Location = new Point(320, 11), AutoSize = true });
            filter.Controls.Add(new Label { Text = "Sender:", Location = new Point(8, 41), AutoSize = true });
            filter.Controls.Add(new Label { Text = "Page:", Location = new Point(350, 41), AutoSize = true });
            filter.Controls.AddRange(new Control[] { _beginPicker, _endPicker, _clientIpTextBox, _fromTextBox, _searchButton, _pageUpDown, _pagesLabel });
            foreach (string column in new[] { "Session start", "Session time", "Client IP", "Sender", "Sender domain", "Spam" })
            {
                _list.Columns.Add(column, 140);
            }
            Controls.Add(_list);
            Controls.Add(filter);
            _beginPicker.Value = DateTime.Today.AddDays(-7);
            _endPicker.Value = DateTime.Today;
            _searchButton.Click += (s, e) =>
            {
                // A new filter starts again at the first page.
                if (_pageUpDown.Value == 1)
                {
                    RefreshData();
                }
                _pageUpDown.Value = 1;
            };
            _pageUpDown.ValueChanged += (s, e) => RefreshData();
        }

        void IFormViewControl.Initialize(FormView view)
        {
            RefreshData();
        }

        public void RefreshData()
        {
            DataSet ds;
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                ds = Mcsp.McSmtprLogSelectPage(conn, (int)_pageUpDown.Value - 1, PageSize, _beginPicker.Value.Date, _endPicker.Value.Date.AddDays(1),
                    _clientIpTextBox.Text.Trim(), _fromTextBox.Text.Trim());
            }
            int total = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            int pages = Math.Max(1, (total + PageSize - 1) / PageSize);
            _pagesLabel.Text = string.Format("of {0} ({1} sessions)", pages, total);
            _pageUpDown.Maximum = pages;

            _list.Items.Clear();
            foreach (DataRow row in ds.Tables[1].Rows)
            {
                DateTime begin = (DateTime)row["sl_btime"];
                int spamType = (int)row["sl_spamtype"];
                _list.Items.Add(new ListViewItem(new[]
                {
                    begin.ToString("s"),
                    string.Format("{0}sec", (int)((DateTime)row["sl_etime"] - begin).TotalSeconds),
                    (string)row["sl_clientip"],
                    McspUtil.IsNull(row["sl_fromaddr"], ""),
                    McspUtil.IsNull(row["sl_fromdomain"], ""),
                    spamType < SpamTypes.Length ? SpamTypes[spamType] : spamType.ToString(),
                }));
            }
        }
    }
}
