/*
 * Creates or edits one shared calendar of a domain, including its name, description, display order
 * and access entries. Page_Load reads the query string into fields on every request, so the click
 * handlers can use them. On the first request it checks rights, then fills the form with defaults
 * or with the stored row. ApplyButton_Click checks rights again and calls the create or update
 * method. Each of these writes the calendar row and the access entries from the ResAccess control
 * in one transaction, logs after commit and redirects to the list page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;

using TABS;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;


/// <summary>
/// 공유 일정표 속성 페이지
/// </summary>
public class Domain_Calendar_CalendarConfig : Page
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected Image Image1;
    protected Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Telerik.Web.UI.RadTab Tab1;
    protected Telerik.Web.UI.RadTab Tab2;
    protected Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected Localize Localize2;
    protected Image Image2;
    protected Localize Localize3;
    protected Label IDLabel;
    protected Localize Localize4;
    protected TextBox NameTextBox;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected Localize Localize5;
    protected TextBox DescTextBox;
    protected Localize Localize6;
    protected TextBox ShowOrder;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RangeValidator RangeValidator1;
    protected Label ErrorLabel;
    protected Telerik.Web.UI.RadPageView PageView1;
    protected Localize Localize7;
    protected Image Image3;
    protected Localize Localize8;
    protected Domain_Access_ResourceAccess ResAccess;
    protected Telerik.Web.UI.RadPageView PageView2;
    protected Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected Button GoListButton;
    protected HtmlForm form1;

    /// <summary>
    /// Set from the query string by Page_Load on each request, postbacks included, so
    /// ApplyButton_Click sees the same mode, calendar, domain and list page.
    /// </summary>
    private bool _new;
    private Guid _calendarId;
    private Guid _domainId;
    private string _page;


    #region Protected Properties

    /// <summary>
    /// Session state
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Application state
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    #endregion


    #region Base Page Handler

    /// <summary>
    /// [Override] Set language
    /// </summary>
    protected override void InitializeCulture()
    {
        // CreateSpecificCulture turns a neutral name into a specific culture for number and date
        // formatting, while the UI culture keeps the name as given for resource lookup.
        string cultureName = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(cultureName);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
        base.InitializeCulture();
    }


    /// <summary>
    /// On Page Load
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact value "true" selects create mode; a missing or other value means edit
        // mode.
        _new = (WebParam.GetStrParamValue("new") == "true") ? true : false;
        _calendarId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        // Kept only to send the user back to the same list page; it defaults to "0".
        _page = WebParam.GetStrParamValue("page", "0"); // 기본 0페이지
        
        // On postbacks the controls keep their posted values, so the form is filled only on the
        // first request.
        if (!IsPostBack)
        {
            // Without rights the form stays empty and Apply is disabled.
            if (!CanManageDomain())
            {
                ApplyButton.Enabled = false;
                return;
            }

            if (_new)
            {
                SetNewCalendarConfig();
                return;
            }
            LoadCalendarConfig();
        }
    }

    /// <summary>
    /// 적용 버튼 이벤트 핸들러
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Checked again here because Page_Load runs the check only on the first request.
        if (!CanManageDomain())
        {
            ApplyButton.Enabled = false;
            return;
        }

        if (_new)
            CreateCalendarConfig();
        else
            UpdateCalendarConfig();
    }

    /// <summary>
    /// 목록 버튼 이벤트 핸들러
    /// </summary>
    protected void GoListButton_Click(object sender, EventArgs e)
    {
        // Returns to the list without saving, keeping the domain and list page.
        GotoListPage();
    }

    #endregion


    #region Private Methods

    /// <summary>
    /// 현재 관리자가 대상 도메인을 관리할 수 있는지 확인
    /// </summary>
    private bool CanManageDomain()
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        // Returns false only for a DomainAdmin whose own domain differs from the requested one, or
        // for whom McDomainOwnsObject reports that the domain does not own the calendar; other
        // group types always pass. Because of short-circuiting, the ownership query runs only for
        // a DomainAdmin of the same domain.
        return !(admin.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && (admin.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _calendarId)));
    }

    /// <summary>
    /// 공유 자원 새로 생성 폼 설정
    /// </summary>
    private void SetNewCalendarConfig()
    {        
        // New calendars get no ResourceId, so the access control starts from the two groups added
        // below.
        ResAccess.DomainId = _domainId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.CalendarAccessFlag;

        // 권한: 도메인 관리자, 일반 관리자
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainAdmin, 25);
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainUser, 9);

        // Below schema 715 the order is never read or written, so the field is disabled.
        if (GlobalConfig.SchemaVersion < 715)
            ShowOrder.Enabled = false;
    }

    /// <summary>
    /// 공유 일정표 정보 읽기
    /// </summary>
    private void LoadCalendarConfig()
    {
        // Unlike the create path, ResourceId is set to the calendar being edited.
        ResAccess.DomainId = _domainId;
        ResAccess.ResourceId = _calendarId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.CalendarAccessFlag;

        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet rs = Mcsp.McRsCalendarSelectById(connection, _calendarId);

        // If no row is found, the form stays blank and no message is shown.
        if (rs.Tables[0].Rows.Count > 0)
        {
            DataRow row = rs.Tables[0].Rows[0];

            IDLabel.Text = _calendarId.ToString();
            NameTextBox.Text = (string)row["c_name"];
            DescTextBox.Text = (string)row["c_desc"];

            // The order column is used only from schema 715 on, which matches the insert and
            // update calls.
            if (GlobalConfig.SchemaVersion >= 715)
                ShowOrder.Text = row["c_order"].ToString();
            else
                ShowOrder.Enabled = false;
        }
    }

    /// <summary>
    /// 공유 일정표 정보 쓰기
    /// </summary>
    private void CreateCalendarConfig()
    {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction transaction = null;

        try
        {
            connection.Open();
            transaction = connection.BeginTransaction();

            Guid calendarId;

            // int.Parse throws on text that is not a number; that lands in the catch, which rolls
            // back and shows the error. The returned id links the access entries below to the new
            // calendar.
            if (GlobalConfig.SchemaVersion >= 715)
                calendarId = Mcsp.McRsCalendarInsert(connection, transaction, _domainId, NameTextBox.Text, DescTextBox.Text, 2, int.Parse(ShowOrder.Text));
            else
                calendarId = Mcsp.McRsCalendarInsert(connection, transaction, _domainId, NameTextBox.Text, DescTextBox.Text, 2);
            
            // Group entries go through the group insert and all other owners through the
            // domain-user insert, each with its own access flag.
            foreach (ResourceAccess access in ResAccess.ResourceAccessList)
            {
                if (access.OwnerType == ResourceAccess.EnumOwnerType.administratorsgroup)
                    Mcsp.McResourceAccessGroupInsert(connection, transaction, access.OwnerId, calendarId, access.AccessFlag);
                else
                    Mcsp.McResourceDomainUserInsert(connection, transaction, access.OwnerId, calendarId, access.AccessFlag);
            }

            // The log call below passes no transaction, so it is written outside the commit on the
            // same open connection.
            transaction.Commit();

            Mcsp.McAdminAccessLogInsert(connection, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9, "공유 일정표 생성: " + NameTextBox.Text + "/" + WebUtil.GetDomainName(_domainId) + "(" + calendarId + ")");

            GotoListPage();
        }
        catch (Exception)
        {
            // After Commit the transaction's Connection is null, so a failure while logging or
            // redirecting does not try to roll back committed work. The null check on transaction
            // covers a failure before BeginTransaction.
            if (transaction != null && transaction.Connection != null) transaction.Rollback();
            SetErrorLabel(Resources.ErrorMsg.BoardCreateFail);
        }
        finally
        {
            // Runs on success and on failure, so the connection opened above is always closed.
            connection.Close();
        }
    }

    /// <summary>
    /// 공유 일정표 정보 수정
    /// </summary>
    private void UpdateCalendarConfig()
    {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction transaction = null;

        try
        {
            connection.Open();
            transaction = connection.BeginTransaction();

            if (GlobalConfig.SchemaVersion >= 715)
                Mcsp.McRsCalendarUpdate(connection, transaction, _calendarId, NameTextBox.Text, DescTextBox.Text, int.Parse(ShowOrder.Text));
            else
                Mcsp.McRsCalendarUpdate(connection, transaction, _calendarId, NameTextBox.Text, DescTextBox.Text);

            // Removed entries are deleted before the current list is written. Both loops share the
            // row update's transaction, so a failure in any step undoes all of them.
            foreach (ResourceAccess access in ResAccess.DeletedResourceAccessList)
            {
                if (access.OwnerType == ResourceAccess.EnumOwnerType.administratorsgroup)
                    Mcsp.McResourceAccessGroupDelete(connection, transaction, access.OwnerId, _calendarId);
                else
                    Mcsp.McResourceDomainUserDelete(connection, transaction, access.OwnerId, _calendarId);
            }

            // Each entry in the current list is written with its flag and routed by owner type, as
            // in creation.
            foreach (ResourceAccess access in ResAccess.ResourceAccessList)
            {
                if (access.OwnerType == ResourceAccess.EnumOwnerType.administratorsgroup)
                    Mcsp.McResourceAccessGroupInsert(connection, transaction, access.OwnerId, _calendarId, access.AccessFlag);
                else
                    Mcsp.McResourceDomainUserInsert(connection, transaction, access.OwnerId, _calendarId, access.AccessFlag);
            }

            transaction.Commit();

            // The log is written after commit and outside the transaction, as in creation.
            Mcsp.McAdminAccessLogInsert(connection, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9, "공유 일정표 수정: " + NameTextBox.Text + "/" + WebUtil.GetDomainName(_domainId) + "(" + _calendarId + ")");

            GotoListPage();
        }
        catch (Exception)
        {
            if (transaction != null && transaction.Connection != null) transaction.Rollback();
        }
        finally
        {
            connection.Close();
        }
    }

    /// <summary>
    /// 이전 화면으로 이동
    /// </summary>
    private void GotoListPage()
    {
        // Not ending the request here: the callers redirect inside a try whose catch would take the
        // abort for a failure (and roll back a committed transaction).
        Response.Redirect("CalendarList.aspx?value=" + _domainId + "&page=" + _page, false);
    }

    /// <summary>
    /// 오류 내용 표시
    /// </summary>
    /// <param name="text">오류 내용</param>
    private void SetErrorLabel(string text)
    {
        // Both the tab strip and the multipage are set to index 0 together, so the first tab and
        // its view are shown along with the message.
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }

    #endregion
}
