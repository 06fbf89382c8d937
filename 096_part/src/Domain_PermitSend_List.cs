/*
 * Lists a domain's confirmation rules in a grid and deletes them. The domain comes from the GUID
 * in the "value" request parameter, which Page_Load stores in _domainId for both grid handlers.
 * Each handler stops at once when a domain-admin user's own domain differs from _domainId. Delete
 * reloads the domain's rules and removes a rule and its sender entries only if the clicked key is
 * among them.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using TABS.Schemas.SP;
using TABS.CommonDB;
using TABS.MailCarrier.StgBase;
using Microsoft.ApplicationBlocks.Data;
using TABS.MailCarrier.Config;
using Telerik.Web.UI;

public partial class Domain_PermitSend_List : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Members

    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Button Button2;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Filled from the request in Page_Load; both grid handlers read it.
    /// </summary>
    protected Guid _domainId;

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
    }
    protected void PsGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo admIfo = WebUser.CurrentUser;
        // Only domain admins are limited to their own domain; other group types reach any domain
        // here.
        if (admIfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && admIfo.DmId != _domainId)
        {
            return;
        }
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = McspPs.PsConfirmRuleSelectByDmId(conn,_domainId);
        PsGrid.DataSource = ds;

    }
    protected void PsGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int idx = e.Item.ItemIndex;
        // The key is taken from the grid's DataKeyValues at the clicked row's ItemIndex, under the
        // "cr_id" name.
        Guid id = (Guid)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[idx])["cr_id"];

        WebUser.AdminInfo admIfo = WebUser.CurrentUser;
        if (admIfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && admIfo.DmId != _domainId)
        {
            return;
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            DataSet ds = McspPs.PsConfirmRuleSelectByDmId(conn, _domainId);
            // A key that does not belong to this domain's rules causes a silent return, so nothing
            // outside the domain is deleted.
            if (!ContainsRule(ds, id))
            {
                return;
            }
            McspPs.PsConfirmRuleDelete(conn, null, id);
            McspPs.PsConfirmRuleSenderDelete(conn, null, id);
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Scans every table with a "cr_id" column; non-Guid cells such as DBNull never match. For
    /// example, rows holding A and B with id B give true, and a null DataSet gives false.
    /// </summary>
    private static bool ContainsRule(DataSet ds, Guid id)
    {
        if (ds == null)
        {
            return false;
        }
        foreach (DataTable table in ds.Tables)
        {
            if (!table.Columns.Contains("cr_id"))
            {
                continue;
            }
            foreach (DataRow row in table.Rows)
            {
                if (row["cr_id"] is Guid && (Guid)row["cr_id"] == id)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
}
