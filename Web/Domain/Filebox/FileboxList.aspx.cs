using System;
using System.Collections;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

/// <summary>A domain's shared file boxes (DomainResourceListPage): each opens FileboxConfig.aspx.</summary>
public class Domain_Filebox_FileboxList : DomainResourceListPage
{
    protected Telerik.Web.UI.RadGrid FileboxGrid;

    protected override object Select(SqlConnection conn)
    {
        return Mcsp.McRsFileboxSelectByOwner(conn, _domainId);
    }

    protected override string Delete(SqlConnection conn, Hashtable key)
    {
        Mcsp.McRsFileboxDelete(conn, (Guid)key["fb_id"]);
        return string.Format("공유 파일함 삭제: {0}/{1}({2})", key["fb_name"], WebUtil.GetDomainName(_domainId), key["fb_id"]);
    }

    protected string GetConfigUrl(object id)
    {
        return id == null ? string.Format("FileboxConfig.aspx?new=true&domain={0}&page={1}", _domainId, _page)
            : string.Format("FileboxConfig.aspx?id={0}&domain={1}&page={2}", id, _domainId, _page);
    }
}
