using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using TABS.MailCarrier.StgBase;

/// <summary>A domain's security groups (DomainResourceListPage): each opens AccessGroupConfig.aspx.</summary>
public class Domain_Access_AccessGroupList : DomainResourceListPage
{
    protected Telerik.Web.UI.RadGrid AccessGroupGrid;
    protected Button NewButton;

    protected override object Select(SqlConnection conn)
    {
        return Mcsp.McAccessGroupSelectByDomain(conn, _domainId);
    }

    /// <summary>The group goes with its members.</summary>
    protected override string Delete(SqlConnection conn, Hashtable key)
    {
        Mcsp.McAccessGroupDelete(conn, null, (Guid)key["ag_id"]);
        return string.Format("보안 그룹 삭제: {0}/{1}({2})", key["ag_name"], WebUtil.GetDomainName(_domainId), key["ag_id"]);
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
