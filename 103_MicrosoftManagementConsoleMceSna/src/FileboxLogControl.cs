using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>What users did with the files of their file boxes (McFileboxLog).</summary>
    public class FileboxLogControl : LogControl
    {
        /// <summary>fbl_operation 1, 2, 3.</summary>
        private static readonly string[] Operations = { "Upload", "Download", "Delete" };

        protected readonly TextBox _clientIp = new TextBox { Width = 110 };
        protected readonly TextBox _user = new TextBox { Width = 160 };
        protected readonly ComboBox _operation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };

        public FileboxLogControl()
            : base(7, "Time", "Client IP", "User", "Operation", "File")
        {
            _operation.Items.Add("All");
            _operation.Items.AddRange(Operations);
            _operation.SelectedIndex = 0;
            AddField("Client IP", _clientIp);
            AddField("User", _user);
            AddField("Operation", _operation);
            AddApplyButton();
        }

        protected override string Select
        {
            get { return "SELECT fbl_time, fbl_ip, fbl_loginaddr, fbl_operation, fbl_filename FROM dbo.McFileboxLog"; }
        }

        protected override string OrderBy
        {
            get { return "fbl_time DESC"; }
        }

        protected override void AddFilters(List<string> where, SqlCommand command)
        {
            where.Add("fbl_time >= @begin AND fbl_time < @end");
            if (_clientIp.Text != "")
            {
                where.Add("fbl_ip = @ip");
                command.Parameters.AddWithValue("@ip", _clientIp.Text);
            }
            if (_user.Text != "")
            {
                where.Add("fbl_loginaddr = @loginaddr");
                command.Parameters.AddWithValue("@loginaddr", _user.Text);
            }
            if (_operation.SelectedIndex > 0)
            {
                where.Add("fbl_operation = @operation");
                command.Parameters.AddWithValue("@operation", _operation.SelectedIndex);
            }
        }

        protected override string[] Texts(DataRow row)
        {
            int operation = (int)row["fbl_operation"];
            return new[]
            {
                string.Format("{0:s}", row["fbl_time"]),
                row["fbl_ip"].ToString(),
                row["fbl_loginaddr"].ToString(),
                operation >= 1 && operation <= Operations.Length ? Operations[operation - 1] : operation.ToString(),
                row["fbl_filename"].ToString(),
            };
        }
    }

    internal class FileboxLogFormView : LogFormView
    {
    }
}
