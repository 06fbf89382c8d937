using System;
using System.Collections;
using System.Data.SqlClient;
using Telerik.Web.UI;
using TABS.MailCarrier.StgBase;

/// <summary>
/// The plain list of a domain's shared resources (?value=domain): a row opens the resource's page,
/// its delete removes one (written to the admin access log), New makes one. A domain administrator
/// sees its own domain only.
/// </summary>
public abstract class DomainResourceListPage : System.Web.UI.Page
{
    protected Guid _domainId;
    protected int _page;

    /// <summary>The domain's resources, for the grid.</summary>
    protected abstract object Select(SqlConnection conn);

    /// <summary>Deletes the resource of a row's keys; returns what the admin access log says of it.</summary>
    protected abstract string Delete(SqlConnection conn, Hashtable key);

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
        _page = WebParam.GetIntParamValue("page", 0);
    }

    private bool Allowed
    {
        get
        {
            WebUser.AdminInfo admin = WebUser.CurrentUser;
            return !(admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != _domainId);
        }
    }

    protected void Grid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        if (!Allowed) return;
        ((RadGrid)source).DataSource = Select(new SqlConnection(GlobalConfig.ConnString));
    }

    protected void Grid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        if (!Allowed) return;
        Hashtable key = e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex];
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            conn.Open();
            string text = Delete(conn, key);
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9, text);
        }
    }
}
