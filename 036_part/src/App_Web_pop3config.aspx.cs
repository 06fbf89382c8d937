/*
 * ASP.NET page that edits one POP3 service record, chosen by the "value" request parameter. On the
 * first request it reads the record with Mcsp.McPop3SelectById and spreads its columns over six
 * user controls hosted in tab page views. The Apply button collects the values back from those
 * controls, writes them with three update calls and then sends a change notification. The
 * IntranetZone app setting, read on every request, decides whether intranet columns are loaded and
 * saved and whether the fifth tab is usable. An AJAX handler adds list items sent from popup
 * windows to list boxes inside the IP access and intranet controls.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Threading;
using System.Globalization;
using Telerik.Web.UI;
using TABS.MailCarrier.StgBase;

public class MailServer_Pop3Config : System.Web.UI.Page
{
    protected RadScriptManager RadScriptManager1;
    protected Label TitleLabel;
    protected Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected RadTab Tab1;
    protected RadTab Tab2;
    protected RadTab Tab3;
    protected RadTab Tab4;
    protected RadTab Tab5;
    protected RadTab Tab6;
    protected RadTabStrip RadTabStrip1;
    protected MailServer_NetBind NetBindPage;
    protected RadPageView PageView1;
    protected MailServer_Auth AuthPage;
    protected RadPageView PageView2;
    protected MailServer_IpAccess IpAccessPage;
    protected RadPageView PageView3;
    protected MailServer_UserLock LockPage;
    protected RadPageView PageView4;
    protected MailServer_Intranet IntranetPage;
    protected RadPageView PageView5;
    protected MailServer_LogOption LogOptionPage;
    protected RadPageView PageView6;
    protected RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected RadAjaxManager RadAjaxManager1;
    protected RadWindow IpExceptWindow;
    protected RadWindow IntranetIpWindow;
    protected RadWindowManager RadWindowManager;
    protected HtmlForm form1;

    /// <summary>
    /// Recomputed on every request; it is true only when the configured value is exactly "true", so
    /// any other text counts as false.
    /// </summary>
    protected bool _intranetZone;
    /// <summary>
    /// Raw request text; each new Guid call on it throws a FormatException if it is not in GUID
    /// format.
    /// </summary>
    protected string _pop3Id;

    /// <summary>
    /// Sets both cultures from the current user's UiLanguage before the controls load, so localized
    /// text and formatting follow that user.
    /// </summary>
    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _intranetZone = GlobalConfig.GetAppValue("IntranetZone", "false") == "true";

        _pop3Id = WebParam.GetStrParamValue("value");

        // Loads only on the first request; on postbacks the controls keep the user's posted
        // values, which Apply then reads.
        if (!IsPostBack)
        {
            // Only disables the button in the browser; ApplyButton_Click repeats the same check on
            // the server.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            // Any DBNull in the columns read below makes its cast throw an InvalidCastException.
            DataSet ds = Mcsp.McPop3SelectById(conn, new Guid(_pop3Id));
            // With no matching row, the controls keep their defaults and the title stays unset.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                TitleLabel.Text = (string)dr["p3_name"];
                NetBindPage.IP = (string)dr["p3_ip"];
                NetBindPage.Port = (int)dr["p3_port"];
                NetBindPage.SslPort = (int)dr["p3_ssl_port"];
                AuthPage.AuthType = (int)dr["p3_authType"];
                IpAccessPage.ListenType = (int)dr["p3_listenType"];
                IpAccessPage.AllowIps = (string)dr["p3_listenAllowIps"];
                IpAccessPage.DenyIps = (string)dr["p3_listenDenyIps"];
                // Stored as an int, and only the value 1 turns locking on.
                LockPage.UseLock = ((int)dr["p3_uselock"] == 1);
                LockPage.LockTime = (int)dr["p3_locktime"];
                LockPage.LockFail = (int)dr["p3_lockfail"];
                if (_intranetZone)
                {
                    IntranetPage.Type = (int)dr["p3_intranet"];
                    IntranetPage.IPs = (string)dr["p3_intranet_ips"];
                }
                LogOptionPage.EtcFlag = (int)dr["p3_etcflag"];
            }

            if (!_intranetZone)
                RadTabStrip1.Tabs[4].Enabled = false;
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Server-side guard: a non-admin postback returns without writing anything.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            // Opened once for all three updates, and closed in finally even when an update throws.
            conn.Open();

            // update
            Guid pop3Id = new Guid(_pop3Id);
            // The same Use flag is passed to both McPop3Update and McPop3Update2.
            Mcsp.ServiceRequestFlag smtpService = Mcsp.ServiceRequestFlag.Use;
            int etcFlag = LogOptionPage.EtcFlag;
            Mcsp.McPop3Update(conn, pop3Id, NetBindPage.IP, NetBindPage.Port, (int)smtpService,
                IpAccessPage.ListenType, IpAccessPage.AllowIps, IpAccessPage.DenyIps, AuthPage.AuthType, etcFlag);
            Mcsp.McPop3Update2(conn, pop3Id, (int)smtpService, LockPage.UseLock ? 1 : 0, LockPage.LockTime, LockPage.LockFail);
            // Intranet columns are written only when the zone is on, matching the load in
            // Page_Load.
            if (_intranetZone)
                Mcsp.McPop3Update3(conn, pop3Id, IntranetPage.Type, IntranetPage.IPs);

            // Runs only after every update succeeds, and the OptionChangeApplied client script is
            // registered after it.
            OptionNotifier.NotifyPop3OptionChange();
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string argument = e.Argument;
        string[] argParts = argument.Split(new char[] { '|' });
        if (argParts.Length == 4)
        {
            switch (argParts[0])
            {
                case "IpAccess":
                    {
                        // A selector of "0" picks the allow list, and any other value picks the
                        // deny list.
                        ListBox lb = (argParts[1] == "0" ? (ListBox)IpAccessPage.FindControl("AllowExListBox") : (ListBox)IpAccessPage.FindControl("DenyExListBox"));
                        lb.Items.Add(new ListItem(argParts[2], argParts[3]));
                        break;
                    }
                case "Intranet":
                    {
                        // The selector part is not used for intranet items.
                        ListBox lb = (ListBox)IntranetPage.FindControl("IntranetListBox");
                        lb.Items.Add(new ListItem(argParts[2], argParts[3]));
                        break;
                    }
            }
        }
    }
}
