using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using TABS.MailCarrier.StgBase;

/// <summary>
/// A domain's security groups (?value=domain): each opens AccessGroupConfig.aspx, a row's delete
/// removes the group with its members, New makes one. A domain administrator sees its own domain only.
/// </summary>
public class Domain_Access_AccessGroupList : System.Web.UI.Page
{
    protected Telerik.Web.UI.RadGrid AccessGroupGrid;
    protected Button NewButton;

    protected Guid _domainId;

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
    }

    private bool Allowed
    {
        get
        {
            WebUser.AdminInfo admin = WebUser.CurrentUser;
            return !(admin.GroupType == Mcsp.AccessGroupType.Domain && admin.DmId != _domainId);
        }
    }

    protected void AccessGroupGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        if (!Allowed) return;
        AccessGroupGrid.DataSource = Mcsp.McAccessGroupSelectByDomain(new SqlConnection(GlobalConfig.ConnString), _domainId);
    }

    protected void AccessGroupGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
    {
        if (!Allowed) return;
        Hashtable key = e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex];
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            conn.Open();
            Mcsp.McAccessGroupDelete(conn, null, (Guid)key["ag_id"]);
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9,
                string.Format("보안 그룹 삭제: {0}/{1}({2})", key["ag_name"], WebUtil.GetDomainName(_domainId), key["ag_id"]));
        }
    }

    protected void NewButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("AccessGroupConfig.aspx?new=true&domain=" + _domainId);
    }

    protected string GetConfigUrl(object agId)
    {
        return string.Format("AccessGroupConfig.aspx?group={0}&domain={1}", agId, _domainId);
    }
}
