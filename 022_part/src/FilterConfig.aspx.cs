/*
 * Lets an administrator view and change one domain's message filter settings, with the domain id
 * taken from the "value" request parameter. On first load it reads the domain's spam record and
 * fills five filter word controls, their apply switches and three checkboxes from the dms_flag bit
 * mask. ApplyButton_Click rebuilds that mask from the controls and writes it back. A domain
 * administrator looking at another domain gets a disabled Apply button and an early return on
 * click. The save keeps the stored dms_maxRcpt and dms_Rbls values, writes an admin access log
 * entry, and then calls the client function OptionChangeApplied.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

public partial class Domain_FilterConfig : System.Web.UI.Page
{
    /// <summary>
    /// Sets both thread cultures from the current user's UI language before controls load, so
    /// labels and number formatting follow that language for the whole request.
    /// </summary>
    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    /// <summary>
    /// Parsed again on every request, postbacks included, so ApplyButton_Click works on the same
    /// domain the page was opened for.
    /// </summary>
    private Guid _domainId;
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // A parameter that is not a GUID string makes the Guid constructor throw, and the request
        // fails.
        _domainId = new Guid(WebParam.GetStrParamValue("value"));

        if (!IsPostBack) {
            WebUser.AdminInfo wau = WebUser.CurrentUser;
            if (wau.GroupType == Mcsp.AccessGroupType.DomainAdmin) { // 부서 그룹
                // A domain administrator whose own domain differs from the requested one gets a
                // disabled Apply button and empty fields, because the load stops here.
                if (wau.DmId != _domainId) {
                    ApplyButton.Enabled = false;
                    return;
                }
            }

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Mcsp.McDomainSpamSelectById(conn, _domainId);
            // With no spam record, every control keeps its default value.
            if (ds.Tables[0].Rows.Count > 0) {
                DataRow row = ds.Tables[0].Rows[0];
                TitleLabel.Text = GetDomainName(conn);
                FromFilterPage.Words = (string)row["dms_fromFilter"];
                SubjectFilterPage.Words = (string)row["dms_subjectFilter"];
                BodyFilterPage.Words = (string)row["dms_bodyFilter"];
                AttachFilterPage.Words = (string)row["dms_attachFilter"];
                MailFromFilterPage.Words = (string)row["dms_blockDomains"];

                // Each filter is on when its bit is set in the mask. For example, a mask holding
                // only FilterFrom and NoLocal turns on the From filter and the NoLocal checkbox
                // and leaves the rest off.
                Mcsp.MsgFilterFlag flag = (Mcsp.MsgFilterFlag)row["dms_flag"];
                FromFilterPage.Apply = (flag & Mcsp.MsgFilterFlag.FilterFrom) > 0;
                SubjectFilterPage.Apply = (flag & Mcsp.MsgFilterFlag.FilterSubject) > 0;
                BodyFilterPage.Apply = (flag & Mcsp.MsgFilterFlag.FilterBody) > 0;
                AttachFilterPage.Apply = (flag & Mcsp.MsgFilterFlag.FilterAttach) > 0;
                MailFromFilterPage.Apply = (flag & Mcsp.MsgFilterFlag.FilterMailFrom) > 0;

                SizeCheckBox.Checked = ((flag & Mcsp.MsgFilterFlag.FilterMaxSize) > 0);
                NoTitleCheckBox.Checked = ((flag & Mcsp.MsgFilterFlag.NoTitle) > 0);
                NoLocalCheckBox.Checked = ((flag & Mcsp.MsgFilterFlag.NoLocal) > 0);
                SizeTextBox.Text = ((int)row["dms_maxMailSize"]).ToString();
            }
        }
    }

	protected string GetDomainName(SqlConnection conn)
	{
        // Stays empty when no domain row matches, so the title is blank.
        string name = "";
        DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);
        if (ds.Tables[0].Rows.Count > 0) {
            DataRow row = ds.Tables[0].Rows[0];
            name = (string)row["dm_name"];
        }
        return name;
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
        WebUser.AdminInfo wau = WebUser.CurrentUser;
        // Repeats the load-time check, because a postback can still reach this handler even when
        // the button was disabled on display.
        if (wau.GroupType == Mcsp.AccessGroupType.DomainAdmin && wau.DmId != _domainId) { // 부서 그룹
            return;
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McDomainSpamSelectById(conn, _domainId); // 원래 레코드를 구함.
        if (ds.Tables[0].Rows.Count > 0) {
            DataRow row = ds.Tables[0].Rows[0];

            // Starting from the stored mask keeps any bits this page has no control for. Each
            // block below sets or clears exactly one bit.
            Mcsp.MsgFilterFlag flag = (Mcsp.MsgFilterFlag)row["dms_flag"]; // 기존 필터 값

            if (FromFilterPage.Apply) {
                flag |= Mcsp.MsgFilterFlag.FilterFrom;
            } else {
                flag &= ~Mcsp.MsgFilterFlag.FilterFrom;
            }

            if (SubjectFilterPage.Apply) {
                flag |= Mcsp.MsgFilterFlag.FilterSubject;
            } else {
                flag &= ~Mcsp.MsgFilterFlag.FilterSubject;
            }

            if (BodyFilterPage.Apply) {
                flag |= Mcsp.MsgFilterFlag.FilterBody;
            } else {
                flag &= ~Mcsp.MsgFilterFlag.FilterBody;
            }

            if (AttachFilterPage.Apply) {
                flag |= Mcsp.MsgFilterFlag.FilterAttach;
            } else {
                flag &= ~Mcsp.MsgFilterFlag.FilterAttach;
            }

            if (MailFromFilterPage.Apply) {
                flag |= Mcsp.MsgFilterFlag.FilterMailFrom;
            } else {
                flag &= ~Mcsp.MsgFilterFlag.FilterMailFrom;
            }

            if (SizeCheckBox.Checked) {
                flag |= Mcsp.MsgFilterFlag.FilterMaxSize;
            } else {
                flag &= ~Mcsp.MsgFilterFlag.FilterMaxSize;
            }

			if (NoTitleCheckBox.Checked) {
				flag |= Mcsp.MsgFilterFlag.NoTitle;
			} else {
				flag &= ~Mcsp.MsgFilterFlag.NoTitle;
			}

			if (NoLocalCheckBox.Checked) {
				flag |= Mcsp.MsgFilterFlag.NoLocal;
			} else {
				flag &= ~Mcsp.MsgFilterFlag.NoLocal;
			}


            int maxMailSize;
            // Size text that is not an integer ends the handler with nothing saved and nothing
            // logged.
            if (!int.TryParse(SizeTextBox.Text, out maxMailSize)) {
                return;
            }

            string words_from = FromFilterPage.Words;
            string words_subject = SubjectFilterPage.Words;
            string words_body = BodyFilterPage.Words;
            string words_attach = AttachFilterPage.Words;
            string words_mailfrom = MailFromFilterPage.Words;

            // Copied unchanged from the stored row, because this page has no controls for them.
            int maxRcpt = (int)row["dms_maxRcpt"];
            string rbls = (string)row["dms_Rbls"];

            // The connection is opened only for the writes, and the finally block closes it even
            // if the update or the log insert throws.
            try {
                conn.Open();

                Mcsp.McDomainSpamUpdate(conn, _domainId, (int)flag, maxRcpt, rbls, maxMailSize, words_from, words_subject, words_body, words_attach, words_mailfrom);

                // The log text uses the label's domain name as it was set on the first load.
                Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)Mcsp.AdminWorkType.MSGFILTER,
                    string.Format("도메인 메시지 필터 설정 수정: {0}", TitleLabel.Text));

                // Runs only after both the update and the log insert have succeeded.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
            }
            finally {
                conn.Close();
            }


        }


	}
}
