using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>The IMAP sessions (McImapLog), as the web's IMAP log list shows them.</summary>
    public class ImapLogControl : LogControl
    {
        private static readonly string[] Results = { "OK", "Authentication failed", "Service stopped", "Blocked (RTDS)", "Blocked (overseas)" };

        protected readonly TextBox _clientIp = new TextBox { Width = 110 };
        protected readonly TextBox _user = new TextBox { Width = 160 };
        protected readonly ComboBox _result = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
        protected readonly CheckBox _exceptRtds = new CheckBox { Text = "Except RTDS", AutoSize = true };

        public ImapLogControl()
            : base(7, "Session", "Client IP", "User", "Result")
        {
            _result.Items.Add("All");
            _result.Items.AddRange(Results);
            _result.SelectedIndex = 0;
            AddField("Client IP", _clientIp);
            AddField("User", _user);
            AddField("Result", _result);
            AddField("", _exceptRtds);
            AddApplyButton();
        }

        protected override string Select
        {
            get { return "SELECT sl_btime, sl_etime, sl_clientip, sl_user, sl_errcode FROM dbo.McImapLog"; }
        }

        protected override string OrderBy
        {
            get { return "sl_btime DESC"; }
        }

        protected override void AddFilters(List<string> where, SqlCommand command)
        {
            where.Add("sl_btime >= @begin AND sl_etime < @end");
            if (_clientIp.Text != "")
            {
                where.Add("sl_clientip = @clientip");
                command.Parameters.AddWithValue("@clientip", _clientIp.Text);
            }
            if (_user.Text != "")
            {
                where.Add("sl_user = @user");
                command.Parameters.AddWithValue("@user", _user.Text);
            }
            if (_result.SelectedIndex > 0)
            {
                where.Add("sl_errcode = @errcode");
                command.Parameters.AddWithValue("@errcode", _result.SelectedIndex - 1);
            }
            if (_exceptRtds.Checked)
            {
                where.Add("sl_errcode <> 3");
            }
        }

        protected override string[] Texts(DataRow row)
        {
            DateTime begin = (DateTime)row["sl_btime"];
            int errCode = (int)row["sl_errcode"];
            return new[]
            {
                string.Format("{0:s} ({1}sec)", begin, (long)((DateTime)row["sl_etime"]).Subtract(begin).TotalSeconds),
                row["sl_clientip"].ToString(),
                row["sl_user"].ToString(),
                errCode >= 0 && errCode < Results.Length ? Results[errCode] : errCode.ToString(),
            };
        }
    }

    internal class ImapLogFormView : LogFormView
    {
    }
}
