using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using TABS.MailCarrier.StgBase;

/// <summary>
/// One SMTP send server's queue, return mail, bind address, smart host and logging (tree key
/// "smtps|id"), on the model of the POP3 server's page.
/// </summary>
public class MailServer_SmtpsConfig : Page
{
    protected Label TitleLabel;
    protected MailServer_SenderQueue SenderQueuePage;
    protected MailServer_NetBind4Smtps NetBindPage;
    protected MailServer_Outbound OutboundPage;
    protected MailServer_LogOption4Smtps LogOptionPage;
    protected Button ApplyButton;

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

            SenderQueuePage.SmtpsID = ServerId;
            DataSet ds = Mcsp.McSmtpSSelectById(new SqlConnection(GlobalConfig.ConnString), ServerId);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                TitleLabel.Text = (string)dr["ss_name"];
                SenderQueuePage.ReturnFromName = (string)dr["ss_retFrom"];
                SenderQueuePage.ReturnSubject = (string)dr["ss_retSubject"];
                SenderQueuePage.ReturnMsg = (string)dr["ss_retMsg"];
                SenderQueuePage.HeloDomain = (string)dr["ss_helo"];
                SenderQueuePage.UseTLS = (int)dr["ss_tls"] == 1;
                NetBindPage.IP = (string)dr["ss_ip"];
                OutboundPage.Apply = (int)dr["ss_outbound"] == 1;
                OutboundPage.IP = (string)dr["ss_outboundIp"];
                OutboundPage.Port = (int)dr["ss_outboundPort"];
                OutboundPage.AuthId = (string)dr["ss_outboundId"];
                OutboundPage.Password = (string)dr["ss_outboundPwd"];
                LogOptionPage.EtcFlag = (int)dr["ss_etcflag"];
                LogOptionPage.TransLogging = (int)dr["ss_translog"] == 1;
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
            Mcsp.McSmtpSUpdate(conn, ServerId, NetBindPage.IP, OutboundPage.Apply ? 1 : 0, OutboundPage.IP, OutboundPage.Port, OutboundPage.AuthId, OutboundPage.Password,
                LogOptionPage.EtcFlag, LogOptionPage.TransLogging ? 1 : 0, SenderQueuePage.ReturnFromName, SenderQueuePage.ReturnSubject, SenderQueuePage.ReturnMsg,
                SenderQueuePage.HeloDomain, SenderQueuePage.UseTLS ? 1 : 0);
            OptionNotifier.NotifySmtpsOptionChange();
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }
}
