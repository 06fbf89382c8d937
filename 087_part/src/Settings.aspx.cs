/*
 * Edits a set of "PermitSend" options held in a global configuration store. On the first,
 * non-postback request, LoadConfig reads each option into the controls. The Apply button writes
 * the control values back under the same keys, then calls McSmtpsSetReqFlag and OptionNotifier and
 * redirects to List.aspx. The "domain" query value is read on every request and only builds that
 * return URL.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.DataLayers;
using System.Data.SqlClient;
using TABS.Mce7;


public partial class Domain_PermitSend_Settings : System.Web.UI.Page
{
    /// <summary>
    /// Guid from the "domain" request parameter, passed back to List.aspx as its value argument.
    /// </summary>
    protected Guid _domainId;

    protected void Page_Load(object sender, EventArgs e)
    {
        this._domainId = WebParam.GetGuidParamValue("domain");

        // Loading only on the first request keeps postbacks from overwriting the user's edits with
        // stored values before ApplyButton_Click reads them.
        if (!IsPostBack) {
            LoadConfig();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try {
           
            conn.Open();

            Mcsp.McGlobalConfigUpdate(conn, "PermitSendEnable", ApplyCheckBox.Checked?"true":"false");
            Mcsp.McGlobalConfigUpdate(conn, "PermitSendRetainDays", ((int)RetainDaysTextBox.Value).ToString());
            // Bit 1 mirrors FilterCheckBox1 and bit 2 mirrors FilterCheckBox2, so both checked
            // stores "3" and neither stores "0". LoadConfig decodes the value with the same masks.
            int filterFlag=0;
            if (FilterCheckBox1.Checked) filterFlag|=1;
            if (FilterCheckBox2.Checked) filterFlag|=2;
            Mcsp.McGlobalConfigUpdate(conn, "PermitSendFilterFlag", filterFlag.ToString());
            // The filter URL and the mail body go through the McGlobalConfig2 calls, and
            // LoadConfig reads them back the same way.
            Mcsp.McGlobalConfig2Update(conn, "PermitSendFilterUrl", FilterUrlTextBox.Text);
            Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailApply", RejectMailApplyCheckBox.Checked ? "true" : "false");

            Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailFromAddr", FromAddrTextBox.Text.Trim());
            Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailFromName", FromNameTextBox.Text.Trim());
            Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailSubject", SubjectTextBox.Text.Trim());
            Mcsp.McGlobalConfig2Update(conn, "PermitSendRejectMailBody", BodyTextBox.Text);
            // Runs only after all values are written, so the flag and the notification follow the
            // complete set.
            Mcsp.McSmtpsSetReqFlag(conn);

            OptionNotifier.NotifySmtpsOptionChange();

        } finally {
            conn.Close();
        }
        // Reached only if every write succeeded. An exception skips the redirect, though the
        // connection is still closed.
        GotoList();
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoList();
    }

    private void LoadConfig()
    {
        string val;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try {

            conn.Open();

            Mcsp.McGlobalConfigGetValue(conn, "PermitSendEnable", out val);
            // Any stored value other than exactly "true" leaves the box unchecked.
            ApplyCheckBox.Checked = (val == "true");
            Mcsp.McGlobalConfigGetValue(conn, "PermitSendRetainDays", out val);
            RetainDaysTextBox.Value = int.Parse(val);
            Mcsp.McGlobalConfigGetValue(conn, "PermitSendFilterFlag", out val);
            // int.Parse throws if the stored value is not an integer, and the finally block still
            // closes the connection.
            int filterFlag= int.Parse(val);
            FilterCheckBox1.Checked=((filterFlag &1)>0);
            FilterCheckBox2.Checked=((filterFlag &2)>0);
            
            Mcsp.McGlobalConfig2GetValue(conn, "PermitSendFilterUrl", out val);
            FilterUrlTextBox.Text=val;
            Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailApply", out val);
            RejectMailApplyCheckBox.Checked = (val == "true");
            Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailFromAddr", out val);
            FromAddrTextBox.Text = val.Trim();
            Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailFromName", out val);
            FromNameTextBox.Text = val.Trim();
            Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailSubject", out val);
            SubjectTextBox.Text = val.Trim();
            Mcsp.McGlobalConfig2GetValue(conn, "PermitSendRejectMailBody", out val);
            BodyTextBox.Text = val;
        } finally {
            conn.Close();
        }

    }

    private void GotoList()
    {
        Response.Redirect("List.aspx?value=" + this._domainId.ToString());
    }
}
