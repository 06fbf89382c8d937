/*
 * Shows and saves one shared organization chart of a domain: its name, its description and the
 * list of access entries that say which groups or domain users may use it. On every request
 * Page_Load reads the query values into the fields and checks a domain admin's scope. On the first
 * request it either seeds the access control with defaults or fills the form from the stored row.
 * The Apply click then creates or updates the record and its access entries in one SQL
 * transaction, logs the action and returns to the list page. If the save fails, the transaction is
 * rolled back and an error is shown on the first tab.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SqlServer;
using Microsoft.SqlServer.Server;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;
using System.Data.SqlTypes;
using System.Threading;
using System.Globalization;

public partial class Domain_Organization_OrganizationConfig : System.Web.UI.Page
{
    /// <summary>
    /// 새로 생성하는지 여부
    /// </summary>
    private bool _new;
    /// <summary>
    /// 도메인 조직도의 고유 아이디
    /// </summary>
    private Guid _orgzId;
    /// <summary>
    /// 도메인의 고유 아이디
    /// </summary>
    private Guid _domainId;
    /// <summary>
    /// 조직도 목록에서의 페이지 정보
    /// </summary>
    private string _page;

    /// <summary>
    /// 현재 세션에 등록된 프로파일을 반환한다.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    /// <summary>
    /// 현재 애플리케이션 인스턴스를 반환한다.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    /// <summary>
    /// 사용자의 웹 인터페이스 언어 설정을 반영한다.
    /// </summary>
    protected override void InitializeCulture()
    {
        // The thread culture comes from the admin's stored UI language. CreateSpecificCulture
        // turns a neutral name such as "ko" into a specific culture, so dates and numbers can be
        // formatted. The UI culture keeps the name as given and is used for resource lookup. Both
        // must be set here, before the page's controls are built, for localized resources to
        // apply.
        string lang = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture =
            CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture =
            new CultureInfo(lang);
        base.InitializeCulture();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // All four fields are read again on every request, postbacks included, because page fields
        // do not survive between requests and the click handlers depend on them. Only the exact
        // string "true" selects create mode. The page value defaults to "0".
        _new = (WebParam.GetStrParamValue("new") == "true");
        _orgzId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");
        WebUser.AdminInfo me = WebUser.CurrentUser;
        // Only domain admins are limited here, and only to charts of their own domain that the
        // domain owns. On a mismatch the Apply button is disabled and loading stops, so the form
        // stays empty. Admins of other group types skip this check.
        if (me.GroupType == Mcsp.AccessGroupType.DomainAdmin)
        {
            if (me.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _orgzId))
            {
                ApplyButton.Enabled = false;
                return;
            }
        }
        // Controls are filled only on the first request. On a postback they already hold the
        // posted values, and refilling them would overwrite the user's edits.
        if (IsPostBack == false)
        {
            if (_new)
            {
                SetNewOrganizationConfig();
            }
            else
            {
                LoadOrganizationConfig();
            }
        }
    }
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Page_Load disables the button when the scope check fails, so this check stops the save
        // even if the postback names the button.
        if (ApplyButton.Enabled == false)
            return;
        if (_new)
            CreateOrganizationConfig();
        else
            UpdateOrganizationConfig();
    }
    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }
    /// <summary>
    /// 새 조직도를 생성하기 전에 각종 자료를 초기화 한다.
    /// </summary>
    private void SetNewOrganizationConfig()
    {
        // No ResourceId is set because the record does not exist yet. Domain admins start with
        // OrgUse and OrgModify combined as bit flags. Domain users start with flag 1.
        ResAccess.DomainId = _domainId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.OrganizationAccessFlag;
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainAdmin, (int)Mcsp.DomainRight.OrgUse | (int)Mcsp.DomainRight.OrgModify);
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainUser, 1);
    }
    /// <summary>
    /// 기존 조직도 정보를 화면에 보여준다.
    /// </summary>
    private void LoadOrganizationConfig()
    {
        ResAccess.DomainId = _domainId;
        // ResourceId ties the access control to the existing chart, unlike the create path.
        ResAccess.ResourceId = _orgzId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.OrganizationAccessFlag;
        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McRsOrganizationSelectById(
                                    con,
                                    _orgzId);
        // If no row is found, the text boxes and ID label are left as they are. A DBNull in
        // or_name or or_desc would make the string cast throw.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            this.IDLabel.Text = _orgzId.ToString();
            this.NameTextBox.Text = (string)dr["or_name"];
            this.DescTextBox.Text = (string)dr["or_desc"];
        }
    }
    /// <summary>
    /// 새 조직도 정보를 입력한다.
    /// </summary>
    private void CreateOrganizationConfig()
    {
        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        bool committed = false;
        try
        {
            con.Open();
            trans = con.BeginTransaction();
            // The new chart's id that the insert returns becomes the resource id of every access
            // entry inserted below, inside the same transaction.
            Guid organizationId = Mcsp.McRsOrganizationInsert(
                                                con,
                                                trans,
                                                _domainId,
                                                this.NameTextBox.Text,
                                                this.DescTextBox.Text);
            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
            {
                // Entries owned by an access group go to the group table. Every other owner type
                // is written as a domain user entry.
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.AccessGroup)
                {
                    Mcsp.McResourceAccessGroupInsert(
                                            con,
                                            trans,
                                            ra.OwnerId,
                                            organizationId,
                                            ra.AccessFlag);
                }
                else
                {
                    Mcsp.McResourceDomainUserInsert(
                                        con,
                                        trans,
                                        ra.OwnerId,
                                        organizationId,
                                        ra.AccessFlag);
                }
            }
            trans.Commit();
            // The flag is set right after Commit. The admin log written next uses a null
            // transaction. If logging throws, the catch sees committed as true, so it does not
            // roll back and shows no error, and the page still redirects.
            committed = true;
            // 관리자 로그 작성
            Mcsp.McAdminAccessLogInsert(
                                   con,
                                   null,
                                   WebUtil.GetClientIP(),
                                   WebUser.CurrentUser.UserId,
                                   (int)Mcsp.ActScopeLogType.Organization,
                                   string.Format("공유 조직도 생성: {0}/{1}({2})",
                                                NameTextBox.Text,
                                                WebUtil.GetDomainName(_domainId),
                                                organizationId));
        }
        catch (Exception)
        {
            // Only a failure before commit rolls back and shows the message. trans is still null
            // when Open or BeginTransaction threw, so there is nothing to roll back.
            if (committed == false)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                SetErrorLabel(Resources.ErrorMsg.AddrbookCreateFail);
            }
        }
        finally
        {
            con.Close();
        }
        // The redirect runs after finally, so the connection is already closed.
        if (committed)
            GotoListPage();
    }
    /// <summary>
    /// 기존 조직도 정보를 변경한다.
    /// </summary>
    private void UpdateOrganizationConfig()
    {
        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        bool committed = false;
        try
        {
            con.Open();
            trans = con.BeginTransaction();
            // Same transaction pattern as the create path, applied to the existing chart id.
            Mcsp.McRsOrganizationUpdate(
                            con,
                            trans,
                            _orgzId,
                            this.NameTextBox.Text,
                            this.DescTextBox.Text);
            // 삭제된 권한 내역 삭제하기
            foreach (ResourceAccess ra in ResAccess.DeletedResourceAccessList)
            {
                // Entries the user removed are deleted first, in the same transaction as the
                // update.
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.AccessGroup)
                {
                    Mcsp.McResourceAccessGroupDelete(
                                            con,
                                            trans,
                                            ra.OwnerId,
                                            _orgzId);
                }
                else
                {
                    Mcsp.McResourceDomainUserDelete(
                                            con,
                                            trans,
                                            ra.OwnerId,
                                            _orgzId);
                }
            }
            // 새로운 권한 내역 삽입 하기
            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
            {
                // Each entry in the current list is then inserted for this chart.
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.AccessGroup)
                {
                    Mcsp.McResourceAccessGroupInsert(
                                            con,
                                            trans,
                                            ra.OwnerId,
                                            _orgzId,
                                            ra.AccessFlag);
                }
                else
                {
                    Mcsp.McResourceDomainUserInsert(
                                        con,
                                        trans,
                                        ra.OwnerId,
                                        _orgzId,
                                        ra.AccessFlag);
                }
            }
            trans.Commit();
            // As on the create path, the log is written outside the committed transaction, and a
            // logging failure leaves the saved changes in place.
            committed = true;
            // 관리자 로그 작성
            Mcsp.McAdminAccessLogInsert(
                                   con,
                                   null,
                                   WebUtil.GetClientIP(),
                                   WebUser.CurrentUser.UserId,
                                   (int)Mcsp.ActScopeLogType.Organization,
                                   string.Format("공유 조직도 수정: {0}/{1}({2})",
                                                NameTextBox.Text,
                                                WebUtil.GetDomainName(_domainId),
                                                _orgzId));
        }
        catch (Exception)
        {
            if (committed == false)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                SetErrorLabel(Resources.ErrorMsg.AddrbookCreateFail);
            }
        }
        finally 
        {
            con.Close();
        }
        if (committed)
            GotoListPage();
    }
    /// <summary>
    /// 도메일 백오피스 공유 조직도 목록 보기로 되돌아 간다.
    /// </summary>
    private void GotoListPage()
    {
        // The "value" parameter carries the domain id and "page" restores the list position.
        // Passing false lets the response end without aborting the thread, so the rest of the page
        // lifecycle still runs.
        Response.Redirect("OrganizationList.aspx?value=" + _domainId.ToString()
                + "&page=" + _page, false);
    }
    /// <summary>
    /// 에러 메시지를 표시한다.
    /// </summary>
    private void SetErrorLabel(string text)
    {
        this.ErrorLabel.Visible = true;
        this.ErrorLabel.Text = text;
        // The tab strip and the multipage are both set to index 0, so the selected tab header and
        // the visible view stay in step when the error is shown.
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
}
