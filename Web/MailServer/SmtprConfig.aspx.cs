using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using TABS.MailCarrier.StgBase;

/// <summary>
/// One SMTP receive server's relay rule, sending block and DNS servers (tree key "smtpr|id"), on
/// the model of the POP3 server's page: loads the row, Apply saves it and tells the daemon.
/// </summary>
public class MailServer_SmtprConfig : Page
{
    protected Label TitleLabel;
    protected MailServer_Relay RelayPage;
    protected MailServer_BlockSending BlockSendingPage;
    protected MailServer_Dns DnsPage;
    protected Button ApplyButton;
    protected RadAjaxManager RadAjaxManager1;

    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    private Guid ServerId
    {
        get { return new Guid(WebParam.GetStrParamValue("value")); }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            DataSet ds = Mcsp.McSmtpRSelectById(new SqlConnection(GlobalConfig.ConnString), ServerId);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                TitleLabel.Text = (string)dr["sr_name"];
                RelayPage.RelayType = (int)dr["sr_relayType"];
                RelayPage.AllowIps = (string)dr["sr_relayAllowIps"];
                RelayPage.DenyIps = (string)dr["sr_relayDenyIps"];
                // The etc flag also holds the logging bits, which this page keeps as they are.
                ViewState["etcflag"] = (int)dr["sr_etcflag"];
                BlockSendingPage.EtcFlag = (int)dr["sr_etcflag"];
                BlockSendingPage.DomainList = (string)dr["sr_blockDomains"];
                BlockSendingPage.ReturnFromName = (string)dr["sr_blockRetFrom"];
                BlockSendingPage.ReturnSubject = (string)dr["sr_blockRetSubject"];
                BlockSendingPage.ReturnMsg = (string)dr["sr_blockRetMsg"];
                DnsPage.DnsIP1 = (string)dr["sr_dnsIp1"];
                DnsPage.DnsIP2 = (string)dr["sr_dnsIp2"];
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            int etcFlag = ((int)(ViewState["etcflag"] ?? 0) & ~12) | BlockSendingPage.EtcFlag;
            Mcsp.McSmtpRUpdateWeb(conn, ServerId, DnsPage.DnsIP1, DnsPage.DnsIP2, RelayPage.RelayType, RelayPage.AllowIps, RelayPage.DenyIps,
                etcFlag, BlockSendingPage.DomainList, BlockSendingPage.ReturnFromName, BlockSendingPage.ReturnSubject, BlockSendingPage.ReturnMsg);
            ViewState["etcflag"] = etcFlag;
            OptionNotifier.NotifySmtprOptionChange();
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>"Relay|0|text|value" adds an entry to the allow-by-default list, "Relay|1|..." to the other.</summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] argParts = e.Argument.Split('|');
        if (argParts.Length == 4 && argParts[0] == "Relay")
        {
            ListBox lb = (ListBox)RelayPage.FindControl(argParts[1] == "0" ? "AllowExListBox" : "DenyExListBox");
            lb.Items.Add(new ListItem(argParts[2], argParts[3]));
        }
    }
}
