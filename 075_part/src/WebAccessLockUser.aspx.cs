/*
 * Shows the current web-access locks in a grid and lets the user remove them. The page culture
 * comes from the current user's UI language. The grid loads its rows in NeedDataSource, and the
 * refresh button rebinds it to raise that event again. Delete reads the row's lock id and removes
 * that lock. GetConfirmText builds the client-side prompt shown before an unlock.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;
using Resources;
using Telerik.Web.UI;
using System.Threading;
using System.Globalization;

public partial class MailServer_WebAccessLockUser : System.Web.UI.Page , System.Web.SessionState.IRequiresSessionState
{
    #region Props
    /// <summary>
    /// Reference typesafe profile
    /// </summary>
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Reference typesafe global.asax
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    #endregion

    #region Methode
    /// <summary>
    /// Init Culture
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        // A specific culture is created for formatting, so a neutral name such as "de" still
        // yields concrete number and date rules. The UI culture takes the name as given for
        // resource lookup.
        Thread.CurrentThread.CurrentCulture =
            CultureInfo.CreateSpecificCulture(culture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        base.InitializeCulture();
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {

    }
    #region Events

    /// <summary>
    /// Event occurs when the RefreshButton button control is clicked
    /// </summary>
    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        LockGrid.Rebind();
    }
    /// <summary>
    /// Event occurs when the Grid need a new Datasource
    /// </summary>
    protected void LockGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // Below schema version 741 no data source is assigned, so the grid has no rows.
        if (GlobalConfig.SchemaVersion >= 741)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McWebAccessLockSelectLocked(conn);
            LockGrid.DataSource = ds;
        }
    }
    /// <summary>
    /// Event occurs when the Grid delete a row
    /// </summary>
    protected void LockGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int idx = e.Item.ItemIndex;
        // The lock id comes from the grid's data keys for this row index, under "wlk_id". The cast
        // needs that key to hold an int.
        int lockId = (int)(((Hashtable)e.Item.OwnerTableView.DataKeyValues[idx])["wlk_id"]);
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McWebAccessLockDelete(conn, null, lockId);
        }
        catch (SqlException)
        {
        }
        finally
        {
            // The connection is closed whether the delete succeeds or throws a SqlException.
            conn.Close();
        }
    }
    protected string GetConfirmText(string email, string ipAddr)
    {
        string confirmText = String.Format(QueryMsg.Unlock, email, ipAddr);
        // The text is JavaScript-encoded so quotes in the email or address cannot end the string
        // early. Cancelling the prompt returns false and stops the postback.
        return String.Format("return confirm('{0}');", HttpUtility.JavaScriptStringEncode(confirmText));
    }
    #endregion
}
