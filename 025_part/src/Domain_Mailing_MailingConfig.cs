/*
 * Creates or edits one mailing entry for a domain, depending on the "new" query parameter.
 * Page_Load copies the query parameters into fields on every request and, on first load only,
 * checks permission, shows the domain name and fills the list boxes from the database. The add and
 * delete buttons change only MailingListBox, whose contents persist across postbacks in view
 * state. ApplyButton joins those entries into a semicolon-separated string, saves it through Mcsp,
 * writes an admin access log entry, updates the LDAP account and redirects to the list page.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier;

using System.Threading;
using System.Globalization;

public partial class Domain_Mailing_MailingConfig : System.Web.UI.Page
{
    #region Custom exception class
    /// <summary>
    /// Thrown in CreateNewMailing when the account already exists, so that case is caught apart
    /// from SqlException and its own message is shown.
    /// </summary>
    private class DuplicateException : Exception
    {
        public DuplicateException(string errMsg)
            : base(errMsg)
        {
        }
    }
    #endregion

    /// <summary>
    /// These fields are set from the query string in Page_Load on every request, postbacks
    /// included, because page instance fields do not survive between requests.
    /// </summary>
    bool _new;
    Guid _mailingId;
    Guid _domainId;
    /// <summary>
    /// Used only to return to the same page of the list, defaulting to "0".
    /// </summary>
    string _page;

    protected override void InitializeCulture()
    {
        string userLang = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture is used for CurrentCulture because formatting needs a culture with
        // a region, so "ko" becomes "ko-KR".
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(userLang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userLang);
        base.InitializeCulture();
    }
 
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact string "true" selects create mode; any other value edits an existing
        // mailing.
        _new = (WebParam.GetStrParamValue("new") == "true");
        _mailingId = WebParam.GetGuidParamValue("mailing");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");

        if (!IsPostBack)
        {
            // On denial the lists stay empty and Apply is disabled.
            if (!CanManageDomain())
            {
                ApplyButton.Enabled = false;
                return;
            }
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet dsRet = Mcsp.McDomainSelectById(conn, _domainId);
            // 도메인 정보
            if (dsRet.Tables[0].Rows.Count > 0)
            {
                DataRow row = dsRet.Tables[0].Rows[0];
                // The "@domain" text is reused as the address suffix in SetDomainUserListbox and
                // in log messages, so it must be set before those run.
                DomainLabel.Text = "@" + (string)row["dm_name"];
            }

            // In create mode the text boxes start empty and only the user list is filled.
            if (_new)
            {
                // 새로 생성 설정
                // User 목록 읽기
                SetNewMailingConfig();
                return;
            }

            // 정보 읽어오기
            LoadMailingConfig();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // The permission check is repeated on postback because a click can be posted even while
        // the button is disabled.
        if (!CanManageDomain())
        {
            ApplyButton.Enabled = false;
            return;
        }

        if (_new)
        {
            CreateNewMailing();
        }
        else
        {
            UpdateMailing();
        }
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    private void SetNewMailingConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // User 목록 읽기
        SetDomainUserListbox(conn);
    }

    private void LoadMailingConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dsRet = Mcsp.McMailingListSelectById(conn, _mailingId);
        // 정보
        if (dsRet.Tables[0].Rows.Count > 0)
        {
            DataRow row = dsRet.Tables[0].Rows[0];

            // The account id is fixed once created; UpdateMailing reads it back from this disabled
            // box.
            UserTextBox.Enabled = false;
            UserTextBox.Text = (string)row["ml_mailId"];
            NameTextBox.Text = (string)row["ml_name"];
            SetMailingList((string)row["ml_list"]);
            // flag비트 정보;
            OnlyAuthCheckBox.Checked = ((int)row["ml_flag"]&0x0001) > 0;
        }

        // User 목록 읽기
        SetDomainUserListbox(conn);
    }

    private void CreateNewMailing()
    {
        string userId = UserTextBox.Text.Trim();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // 계정 존재 확인
            if (GlobalConfig.SchemaVersion >= 730 &&
                Mcsp.McDomainUserExistAccount(conn, _domainId, userId))
            {
                throw new DuplicateException(Resources.ErrorMsg.MailingCreateFail);
            }

            // 메일링 생성
            Mcsp.McMailingListInsert(conn, _domainId, userId, NameTextBox.Text, GetMailingList());

            Mcsp.McAdminAccessLogInsert(conn, null,
                WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)Mcsp.AdminAccessType.MailingModify,
                string.Format("메일링 생성: {0}{1}", userId, DomainLabel.Text));
            // LDAP 메일링 생성
            LdapConnector ldapConn = new LdapConnector(GlobalConfig.ConnString, _domainId);
            ldapConn.CreateUser(userId, "MAILING_LDAP_PASSWORD_PLACEHOLDER", NameTextBox.Text);
            // Response.Redirect ends the response by throwing ThreadAbortException, which neither
            // catch block handles, so it passes out while finally still closes the connection.
            GotoListPage();

        }
        catch (SqlException ex)
        {
            // A database failure shows a generic message and keeps the user on the page with the
            // entered data.
            SetErrorLabel(Resources.ErrorMsg.MailingCreateFail);
        }
        catch (DuplicateException ex)
        {
            SetErrorLabel(ex.Message);
        }
        finally
        {
            conn.Close();
        }
    }

    private void UpdateMailing()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            // flag 비트 정보
            int flag = OnlyAuthCheckBox.Checked ? 1 : 0;
            conn.Open();
            Mcsp.McMailingListUpdate(conn, _mailingId, NameTextBox.Text, GetMailingList(), flag);

            Mcsp.McAdminAccessLogInsert(conn, null,
                WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)Mcsp.AdminAccessType.MailingModify,
                string.Format("메일링 수정: {0}{1}({2})", UserTextBox.Text, DomainLabel.Text, _mailingId));

             // LDAP 메일링 수정
            LdapConnector ldapConn = new LdapConnector(GlobalConfig.ConnString, _domainId);
            ldapConn.ModifyUser(UserTextBox.Text, "MAILING_LDAP_PASSWORD_PLACEHOLDER", NameTextBox.Text);
            GotoListPage();
        }
        finally
        {
            conn.Close();
        }
    }

    protected void EmailAddButton_Click(object sender, EventArgs e)
    {
        // Empty input is ignored.
        if (EmailTextBox.Text != "")
        {
            // 이메일 주소 컨트롤은 대소문자 구분없이 소문자로 저장해 준다.
            string email = EmailTextBox.Text.ToLower();

            if (MailingListBox.Items.FindByText(email) == null)
            {
                MailingListBox.Items.Add(new ListItem(email));
                EmailTextBox.Text="";
            }
        }
    }

    protected void UserAddButton_Click(object sender, EventArgs e)
    {
        if (UserListBox.SelectedIndex != -1)
        {
            foreach (ListItem item in UserListBox.Items)
            {
                if (item.Selected)
                {
                    // Value holds the bare address built in SetDomainUserListbox, not the display
                    // text with the user's name.
                    string email = item.Value;
                    if (MailingListBox.Items.FindByText(email) == null)
                    {
                        MailingListBox.Items.Add(new ListItem(email));
                    }
                }
            }
        }
 
    }

    protected void MailingDelButton_Click(object sender, EventArgs e)
    {
        if (MailingListBox.SelectedIndex != -1)
        {
            List<int> indexList = new List<int>();
            // 배열의 위치를 거꾸로 초기화 할 리스트를 생성
            for (int i = 0; i < MailingListBox.Items.Count; i++)
            {
                ListItem item = MailingListBox.Items[i];
                if (item.Selected)
                {
                    indexList.Add(i);
                }
            }
            // Removing from the highest index down keeps the remaining indices valid; with items 1
            // and 3 selected, removing 1 first would shift item 3 to index 2.
            indexList.Reverse();  // 거꾸로 초기화 하기 위한 배열 게산
            foreach (int index in indexList)
            {
                MailingListBox.Items.RemoveAt(index);
            }
        }
    }

    private string GetMailingList()
    {
        string mailingList = "";
        foreach (ListItem item in MailingListBox.Items)
        {
            // Each entry is followed by ";", so entries a and b give "a;b;", and an empty list
            // gives "".
            mailingList += item.Text + ";";
        }
        return mailingList;
    }

    private void SetMailingList(string mailList)
    {
        // The trailing ";" leaves an empty last piece, which the check below skips.
        string[] addrs = mailList.Split(';');
        foreach (string addr in addrs)
        {
            if (addr != "")
            {
                MailingListBox.Items.Add(new ListItem(addr));
            }
        }
    }

    private void SetDomainUserListbox(SqlConnection conn)
    {
        DataSet dsRet = Mcsp.McDomainUserSelectAll(conn, _domainId);
        foreach (DataRow row in dsRet.Tables[0].Rows)
        {
            string userId = (string)row["du_userId"] + DomainLabel.Text;
            string userText = string.Format("{0} ({1})", userId, (string)row["du_name"]);
            UserListBox.Items.Add(new ListItem(userText, userId));
        }
   }

    private void GotoListPage()
    {
        Response.Redirect("MailingList.aspx?value=" + _domainId.ToString() + "&page=" + _page);
    }

    private bool CanManageDomain()
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        // Only DomainAdmin users are restricted: they need to belong to this domain, and
        // McDomainOwnsObject must return true for the mailing. Every other group type passes.
        return !(user.GroupType == TABS.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin
            && (user.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _mailingId)));
    }

    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        // The tab strip and multipage are both reset to index 0 so the selected tab and the
        // visible page stay in step.
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
}
