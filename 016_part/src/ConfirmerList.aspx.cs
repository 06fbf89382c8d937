/*
 * Shows a Telerik grid of messages that wait for one confirmer, named by the crid query parameter,
 * and lets that confirmer approve or reject the selected rows. The list mode kept in ViewState and
 * the search field and text go to PsConfirmListSelectByConfirmer whenever the grid asks for data.
 * Client Ajax requests arrive as pipe-separated strings and go to actions that change the mode or
 * the data and then call Rebind, which runs the data load again. The Get helpers format bound
 * values for the grid's markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using TABS.MailCarrier.WebSDK.Attendance;

public partial class Domain_PermitSend_ConfirmerList : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request; later postbacks keep the mode in ViewState and the label
        // text through its own view state.
        if (!IsPostBack)
        {
            ViewState["ListMode"] = "ListWait";  // 초기값은 "승인대기함"
            TABS.MailCarrier.WebSDK.User.DomainUser confirmer =
                new TABS.MailCarrier.WebSDK.User.DomainUser(
                    WebParam.GetGuidParamValue("crid"));
            ConfirmerLabel.Text = string.Format("{0}({1})",
                confirmer.Name, confirmer.MailAddress);
        }
    }
    /// <summary>
    /// The grid calls this for every bind, including after each Rebind, so changes to the mode or
    /// search inputs show on the next rebind.
    /// </summary>
    protected void MsgGridView_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        Guid crid = WebParam.GetGuidParamValue("crid");
        PermitSend ps = new PermitSend(false);
        string searchText = SearchTextBox.Text.Trim();
        string searchField = SearchFieldList.SelectedValue;
        MsgGridView.DataSource = ps.PsConfirmListSelectByConfirmer(conn, crid,
            (string)ViewState["ListMode"], searchField, searchText);
    }
    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        // The first segment names the action, and only SetListMode reads a second one: for
        // example, "SetListMode|ListWait" sets the mode to ListWait. Unknown actions do nothing.
        string[] parameters = e.Argument.Split('|');
        string action = parameters[0];
        
        switch (action)
        {
            case "Confirm":
                Confirm();
                break;
            case "Reject":
                Reject();
                break;
            case "SetListMode":
                SetListMode(parameters[1]);
                break;
            case "SearchMessage":
                SearchMessage();
                break;
            case "Refresh":
                Refresh();
                break;
        }
    }
    private void Confirm()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        PermitSend ps = new PermitSend(false);
        // Each selected row gets its own transaction, so a SqlException rolls back only that row
        // and the loop goes on; other exception types are not caught here.
        foreach (Telerik.Web.UI.GridItem item in MsgGridView.SelectedItems)
        {
            // The row key comes from the grid's cl_id data key and must parse as a Guid.
            Guid clId = new Guid(
                ((System.Collections.Hashtable)item.OwnerTableView.DataKeyValues[item.ItemIndex])["cl_id"].ToString());
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                ps.PsConfirmListConfirm(conn, trans, clId);
                trans.Commit();
            }
            catch (SqlException)
            {
                if (trans != null) trans.Rollback();
            }
            finally
            {
                conn.Close();
            }
        }
        // Reloads the grid so the new statuses show.
        MsgGridView.Rebind();
    }
    private void Reject()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        PermitSend ps = new PermitSend(false);
        foreach (Telerik.Web.UI.GridItem item in MsgGridView.SelectedItems)
        {
            Guid clId = new Guid(
                ((System.Collections.Hashtable)item.OwnerTableView.DataKeyValues[item.ItemIndex])["cl_id"].ToString());
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                ps.PsConfirmListReject(conn, trans, clId);
                trans.Commit();
                // The rejection mail goes out only after the status change has been committed, on
                // the same open connection.
                ps.SendRejectMail(conn, clId);
            }
            catch (SqlException)
            {
                if (trans != null) trans.Rollback();
            }
            finally
            {
                conn.Close();
            }
        }
        MsgGridView.Rebind();
    }
    private void SetListMode(string listMode)
    {
        ViewState["ListMode"] = listMode;
        // Goes back to the first page because the new list may have fewer pages.
        MsgGridView.CurrentPageIndex = 0;
        MsgGridView.Rebind();
    }
    private void SearchMessage()
    {
        // The search inputs are read in NeedDataSource, so this only resets paging and rebinds.
        MsgGridView.CurrentPageIndex = 0;
        MsgGridView.Rebind();
    }
    private void Refresh()
    {
        MsgGridView.Rebind();
    }
    protected string GetTo(string toList, int toCount)
    {
        // For example, ("a@x", 3) gives "a@x ...(3)", and a count of 1 returns the list unchanged.
        if (toCount == 1)
        {
            return toList;
        }
        return string.Format("{0} ...({1})", toList, toCount);
    }
    protected string GetSubject(Guid clId, string subject)
    {
        // The subject is HTML-encoded before it goes into the link, and returning false keeps the
        // '#' link from navigating.
        return string.Format("<a href='#' onclick=\"MailViewPopup('{0}', this);return false;\">{1}</a>", clId, Server.HtmlEncode(subject));
    }
    protected string GetDate(DateTime date)
    {
        // "g" is the short date and time pattern of the current culture, applied after conversion
        // to server local time.
        return date.ToLocalTime().ToString("g");
    }
    protected string GetStatus(int flag, object confirmDate)
    {
        string status = "대기";
        // Flag 1 means approved and 2 means rejected, both shown with the confirm date; any other
        // flag stays pending. confirmDate is cast only for 1 and 2, so it must hold a DateTime
        // then.
        switch (flag)
        {
            case 1:
                status = string.Format("승인({0:d})", (DateTime)confirmDate);
                break;
            case 2:
                status = string.Format("거부({0:d})", (DateTime)confirmDate);
                break;
        }
        return status;
    }
}
