using System;
using System.Collections;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

/// <summary>
/// A domain's shared organisation charts (DomainResourceListPage): each opens its settings
/// (OrganizationConfig.aspx), its chart and its job titles; delete takes the chart with its
/// departments, their access groups and its titles.
/// </summary>
public class Domain_Organization_OrganizationList : DomainResourceListPage
{
    protected Telerik.Web.UI.RadGrid OrganizationGrid;

    protected override object Select(SqlConnection conn)
    {
        return Mcsp.McRsOrganizationSelectByOwner(conn, _domainId);
    }

    protected override string Delete(SqlConnection conn, Hashtable key)
    {
        Mcsp.McRsOrganizationDelete(conn, null, (Guid)key["or_id"]);
        return string.Format("공유 조직도 삭제: {0}/{1}({2})", key["or_name"], WebUtil.GetDomainName(_domainId), key["or_id"]);
    }

    /// <summary>A chart's page (settings, chart, titles), or a new chart's settings when id is null.</summary>
    protected string GetLink(string page, object id)
    {
        return id == null ? string.Format("OrganizationConfig.aspx?new=true&domain={0}&page={1}", _domainId, _page)
            : string.Format("{0}?new=false&id={1}&domain={2}&page={3}", page, id, _domainId, _page);
    }
}
