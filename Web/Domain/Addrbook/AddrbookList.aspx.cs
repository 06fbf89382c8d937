using System;
using System.Collections;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

/// <summary>A domain's shared address books (DomainResourceListPage): each opens AddrbookConfig.aspx.</summary>
public class Domain_Addrbook_AddrbookList : DomainResourceListPage
{
    protected Telerik.Web.UI.RadGrid AddrbookGrid;

    protected override object Select(SqlConnection conn)
    {
        return Mcsp.McRsAddressBookSelectByOwner(conn, _domainId);
    }

    protected override string Delete(SqlConnection conn, Hashtable key)
    {
        Mcsp.McRsAddressBookDelete(conn, (Guid)key["ab_id"]);
        return string.Format("공유 주소록 삭제: {0}/{1}({2})", key["ab_name"], WebUtil.GetDomainName(_domainId), key["ab_id"]);
    }

    protected string GetConfigUrl(object id)
    {
        return id == null ? string.Format("AddrbookConfig.aspx?new=true&domain={0}&page={1}", _domainId, _page)
            : string.Format("AddrbookConfig.aspx?id={0}&domain={1}&page={2}", id, _domainId, _page);
    }
}
