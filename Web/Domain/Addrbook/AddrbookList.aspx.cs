using System;
using System.Collections;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

/// <summary>
/// A domain's shared address books (?value=domain): each opens AddrbookConfig.aspx, a row's delete removes one,
/// New makes one. A domain administrator sees its own domain only.
/// </summary>
public class Domain_Addrbook_AddrbookList : System.Web.UI.Page
{
    protected Telerik.Web.UI.RadGrid AddrbookGrid;

    protected Guid _domainId;
    protected int _page;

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
            return !(admin.GroupType == Mcsp.AccessGroupType.Domain && admin.DmId != _domainId);
        }
    }

    protected void AddrbookGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        if (!Allowed) return;
        AddrbookGrid.DataSource = Mcsp.McRsAddressBookSelectByOwner(new SqlConnection(GlobalConfig.ConnString), _domainId);
    }

    protected void AddrbookGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
    {
        if (!Allowed) return;
        Hashtable key = e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex];
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            conn.Open();
            Mcsp.McRsAddressBookDelete(conn, (Guid)key["ab_id"]);
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9,
                string.Format("공유 주소록 삭제: {0}/{1}({2})", key["ab_name"], WebUtil.GetDomainName(_domainId), key["ab_id"]));
        }
    }

    protected string GetConfigUrl(object id)
    {
        return id == null ? string.Format("AddrbookConfig.aspx?new=true&domain={0}&page={1}", _domainId, _page)
            : string.Format("AddrbookConfig.aspx?id={0}&domain={1}&page={2}", id, _domainId, _page);
    }
}
