/*
 * Lists system administrator accounts in a Telerik grid and lets only the "sa" account delete
 * them. The page culture comes from the current user's UI language. Page_Load sets _isSa and
 * redirects everyone else before any grid event runs. The grid is filled through NeedDataSource,
 * delete buttons are hidden while rows bind, and DeleteCommand removes an account and writes an
 * access-log entry.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TABS.MailCarrier.StgBase;

using System.Data.SqlClient;
using System.Collections;
using Telerik.Web.UI;
using System.Globalization;
using System.Threading;

public partial class SysAdmin_AdminList : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture gives a specific culture for formatting, while the UI culture may
        // stay neutral.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
        base.InitializeCulture();
    }
    private bool _isSa;

    protected void Page_Load(object sender, EventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        // Both conditions must hold: the SystemAdmin group and the exact user id "sa".
        _isSa = (admin.GroupType == Mcsp.AccessGroupType.SystemAdmin && admin.UserId == "sa");
        if (!_isSa)
        {
            // Redirect ends the response by default, so no grid event handlers run for other
            // users.
            Response.Redirect("admininfo.aspx");
        }
    }

    protected void AdminGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        if (_isSa)
        {
            SqlConnection myConn = new SqlConnection(GlobalConfig.ConnString);
            DataSet dset;
            dset = Mcsp.McSystemAdminSelectAll(myConn);
            AdminGrid.DataSource = dset;
        }
    }

    protected void AdminGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int i = e.Item.ItemIndex;
        // The row index selects this row's entry in DataKeyValues, so "sa_id" must be a key name
        // of the table view.
        string saId = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[i])["sa_id"];
        SqlConnection myConn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            myConn.Open();

            // The log entry is written only if the delete call returns without throwing.
            Mcsp.McSystemAdminDelete(myConn, saId);
            Mcsp.McAdminAccessLogInsert(myConn, null, WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId, 9, string.Format("시스템 관리 계정 삭제: {0}", saId));
        }
        finally
        {
            // Closing in finally releases the connection even when the delete or the log insert
            // throws.
            myConn.Close();
        }

    }

    protected void AdminGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridDataItem)
        {
            GridDataItem dataItem = e.Item as GridDataItem;
            int i = e.Item.ItemIndex;
            string saId = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[i])["sa_id"];

            ImageButton ImgDel = ((GridEditableItem)dataItem)["DeleteColumn"].Controls[0] as System.Web.UI.WebControls.ImageButton;

            // The "sa" row gets no delete button, so the grid cannot delete that account.
            ImgDel.Visible = ((saId != "sa"));
        }
    }
}
