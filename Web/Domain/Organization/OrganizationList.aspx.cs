using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using TABS.MailCarrier.StgBase;
using Telerik.Web.UI;

/// <summary>
/// A domain's shared organisation charts (value = domain id): open one's settings, chart or job
/// titles, delete one, or make a new one. The settings and title pages return here.
/// </summary>
public class Domain_Organization_OrganizationList : System.Web.UI.Page
{
    protected RadGrid OrganizationGrid;
    protected Button NewButton;
    private Guid _domainId;

    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
        NewButton.Enabled = OwnDomain();
    }

    /// <summary>A domain administrator sees only the charts of its own domain.</summary>
    private bool OwnDomain()
    {
        WebUser.AdminInfo me = WebUser.CurrentUser;
        return !(me.GroupType == Mcsp.AccessGroupType.DomainAdmin && me.DmId != _domainId);
    }

    protected string GetLink(string page, object orId)
    {
        return HttpUtility.HtmlAttributeEncode(page + orId + "&domain=" + _domainId);
    }

    protected void OrganizationGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
    {
        if (!OwnDomain()) return;
        OrganizationGrid.DataSource = Mcsp.McRsOrganizationSelectByOwner(new SqlConnection(GlobalConfig.ConnString), _domainId);
    }

    protected void OrganizationGrid_DeleteCommand(object sender, GridCommandEventArgs e)
    {
        if (!OwnDomain()) return;
        Guid orId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex])["or_id"];
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        try
        {
            conn.Open();
            tran = conn.BeginTransaction();
            Mcsp.McRsOrganizationDelete(conn, tran, orId);
            tran.Commit();
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9,
                string.Format("Organisation chart deleted: {0}({1})", WebUtil.GetDomainName(_domainId), orId));
        }
        catch (SqlException)
        {
            if (tran != null) tran.Rollback();
        }
        finally
        {
            conn.Close();
        }
    }

    protected void NewButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("OrganizationConfig.aspx?new=true&domain=" + _domainId);
    }
}
