using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// A log table's rows from the first day to the last, narrowed by the filters a log adds, newest
    /// first, a page at a time. Apply reads the first page again.
    /// </summary>
    public abstract class LogControl : UserControl, IFormViewControl
    {
        private FormView _view;
        private readonly FlowLayoutPanel _filters = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 64, Padding = new Padding(4) };
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
        private readonly Label _pageLabel = new Label { AutoSize = true, Margin = new Padding(8, 8, 8, 0) };
        protected readonly DateTimePicker _beginDate = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        protected readonly DateTimePicker _endDate = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        protected readonly NumericUpDown _pageSize = new NumericUpDown { Minimum = 1, Maximum = 1000, Value = 50, Width = 60 };
        private int _pageIndex;
        private int _total;

        protected LogControl(int days, params string[] columns)
        {
            _beginDate.Value = DateTime.Today.AddDays(-days);
            _endDate.Value = DateTime.Today;
            foreach (string column in columns)
            {
                _list.Columns.Add(column, _list.Columns.Count == 0 ? 200 : 150);
            }
            AddField("From", _beginDate);
            AddField("To", _endDate);

            FlowLayoutPanel pager = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            pager.Controls.Add(Button("< Previous", (s, e) => ShowPage(_pageIndex - 1)));
            pager.Controls.Add(_pageLabel);
            pager.Controls.Add(Button("Next >", (s, e) => ShowPage(_pageIndex + 1)));
            pager.Controls.Add(new Label { Text = "Rows per page", AutoSize = true, Margin = new Padding(16, 8, 0, 0) });
            pager.Controls.Add(_pageSize);
            Controls.Add(_list);
            Controls.Add(pager);
            Controls.Add(_filters);
        }

        void IFormViewControl.Initialize(FormView view)
        {
            _view = view;
        }

        /// <summary>The rows read so far: one line of column texts each.</summary>
        public ListView List
        {
            get { return _list; }
        }

        /// <summary>SELECT ... FROM the log table, without WHERE.</summary>
        protected abstract string Select { get; }

        /// <summary>The rows' order, newest first.</summary>
        protected abstract string OrderBy { get; }

        /// <summary>
        /// Adds the conditions of the filters to where, with their values to the command; @begin
        /// (the first day) and @end (the day after the last) are there already.
        /// </summary>
        protected abstract void AddFilters(List<string> where, SqlCommand command);

        protected abstract string[] Texts(DataRow row);

        protected void AddField(string label, Control field)
        {
            FlowLayoutPanel pair = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            pair.Controls.Add(new Label { Text = label, AutoSize = true, Margin = new Padding(8, 6, 0, 0) });
            pair.Controls.Add(field);
            _filters.Controls.Add(pair);
        }

        protected void AddApplyButton()
        {
            _filters.Controls.Add(Button("Apply", (s, e) => RefreshData()));
        }

        private static Button Button(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        /// <summary>Reads the first page with the filters as they are.</summary>
        public void RefreshData()
        {
            ShowPage(0);
        }

        private void ShowPage(int pageIndex)
        {
            int pageSize = (int)_pageSize.Value;
            if (pageIndex < 0 || (pageIndex > 0 && pageIndex * pageSize >= _total))
            {
                return;
            }
            List<string> where = new List<string>();
            DataSet rows = new DataSet();
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                SqlCommand command = new SqlCommand("", conn);
                command.Parameters.Add("@begin", SqlDbType.DateTime).Value = _beginDate.Value.Date;
                command.Parameters.Add("@end", SqlDbType.DateTime).Value = _endDate.Value.Date.AddDays(1);
                AddFilters(where, command);
                string condition = " WHERE " + string.Join(" AND ", where.ToArray());
                try
                {
                    conn.Open();
                    command.CommandText = "SELECT COUNT(*) FROM (" + Select + condition + ") t";
                    _total = (int)command.ExecuteScalar();
                    command.CommandText = Select + condition + " ORDER BY " + OrderBy;
                    new SqlDataAdapter(command).Fill(rows, pageIndex * pageSize, pageSize, "log");
                }
                catch (SqlException ex)
                {
                    MessageBoxParameters parms = new MessageBoxParameters();
                    parms.Caption = Resource1.DbErrorTitle;
                    parms.Text = ex.Message;
                    parms.Icon = MessageBoxIcon.Hand;
                    _view.SnapIn.Console.ShowDialog(parms);
                    return;
                }
            }
            _pageIndex = pageIndex;
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (DataRow row in rows.Tables["log"].Rows)
            {
                _list.Items.Add(new ListViewItem(Texts(row)));
            }
            _list.EndUpdate();
            _pageLabel.Text = string.Format("Page {0} of {1} ({2} rows)", _pageIndex + 1, Math.Max(1, (_total + pageSize - 1) / pageSize), _total);
        }
    }

    /// <summary>A log's form view: the node's Refresh verb reads the log again.</summary>
    internal class LogFormView : FormView
    {
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            ((ScopeNodeEx)ScopeNode).Refresh += OnNodeRefresh;
            ((LogControl)Control).RefreshData();
        }

        protected override void OnShutdown(SyncStatus status)
        {
            ((ScopeNodeEx)ScopeNode).Refresh -= OnNodeRefresh;
            base.OnShutdown(status);
        }

        private void OnNodeRefresh(object sender, EventArgs e)
        {
            ((LogControl)Control).RefreshData();
        }
    }
}
