/*
 * Edits one organization's name and view order, chosen by the "id" request parameter. Loading
 * applies the user's UI language, stops domain admins at organizations their domain does not own,
 * and fills the form on first load. OK saves the organization and its access group in one
 * transaction, then asks the client to run CloseOnReload.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using TABS.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class Domain_Organization_OrgzPartItem : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        // The formatting culture is made specific from the language code, while the UI culture
        // uses the code as given.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        // Only domain admins get the ownership check. When it fails on a postback, Response.End
        // stops the request before the OK handler can run.
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), admin.DmId, WebParam.GetGuidParamValue("id")))
        {
            OKButton.Enabled = false;
            if (IsPostBack)
                Response.End();
            return;
        }

        if (!IsPostBack)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            
            Guid id = WebParam.GetGuidParamValue("id");
            DataSet ds = Mcsp.McOrganizationSelectById2(conn, id);

            // The form is filled only when exactly one row matches. Otherwise the fields stay
            // empty.
            if (ds.Tables[0].Rows.Count == 1)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                NameTextBox.Text = (string)dr["orz_name"];
                if (GlobalConfig.SchemaVersion >= 725)
                {
                    // Schema 725 or later only; a null column shows as 1.
                    int viewOrder = McspUtil.IsNull(dr["orz_vieworder"], 1);
                    ViewOrderTextBox.Value = viewOrder;
                }
            }
        }
    }
    protected void OKButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        try
        {
            Guid id = WebParam.GetGuidParamValue("id");
            string name = NameTextBox.Text.Trim();
            // An empty box saves as 1.
            int viewOrder = (int) (ViewOrderTextBox.Value ?? 1);
            conn.Open();
            tran = conn.BeginTransaction();

            // Before schema 725 the entered view order is dropped.
            if (GlobalConfig.SchemaVersion < 725)
            {
                Mcsp.McOrganizationUpdate(conn, tran, id, name, SqlGuid.Null);
            }
            else
            {
                Mcsp.McOrganizationUpdate3(conn, tran, id, name, viewOrder);
            }

            // The access group sharing this id gets the same name.
            Mcsp.McAccessGroupUpdate(conn, tran, id, name, SqlString.Null);
            
            tran.Commit();
        }
        catch (SqlException)
        {
            // Only a SqlException rolls back; the close script below is still registered.
            if (tran != null) tran.Rollback();
        }
        finally
        {
            conn.Close();
        }
        if (!ClientScript.IsClientScriptBlockRegistered(GetType(), "clientScript"))
        {
            ClientScript.RegisterClientScriptBlock(GetType(), "clientScript", "CloseOnReload();", true);
        }
    }
}
