/*
 * Shows a confirm list in the main pane and applies Confirm or Reject actions that arrive through
 * the Ajax manager. The list id is read from the request through WebParam. Each action opens its
 * own connection and transaction, calls PermitSend, commits, and then tells the browser to refresh
 * the opener and close. On a SqlException it rolls back when a transaction exists and shows the
 * message in an alert.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Telerik.Web.UI;

public partial class Mail_PermitSend_ViewFrame : Page, IRequiresSessionState
{
    protected Guid _clId;

    protected void Page_Load(object sender, EventArgs e)
    {
        // This is read on every request, including Ajax callbacks, because Confirm and Reject act
        // on _clId.
        _clId = WebParam.GetGuidParamValue("clid");
        if (!IsPostBack)
        {
            // The embedded view gets the same id, for example View.aspx?clid= followed by the guid
            // text.
            MainPane.ContentUrl = "View.aspx?clid=" + _clId.ToString();
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Only the first piece of the argument picks the action: "Reject|x" runs Reject, and any
        // other first piece does nothing.
        string[] arguments = e.Argument.Split('|');
        switch (arguments[0])
        {
            case "Confirm":
                Confirm();
                break;
            case "Reject":
                Reject();
                break;
        }
    }

    private void Confirm()
    {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction transaction = null;
        PermitSend permitSend = new PermitSend(false);
        try
        {
            connection.Open();
            transaction = connection.BeginTransaction();
            permitSend.PsConfirmListConfirm(connection, transaction, _clId);
            transaction.Commit();
            RadAjaxManager1.ResponseScripts.Add("RefreshOpenerAndClose()");
        }
        catch (SqlException ex)
        {
            // The transaction is null when Open or BeginTransaction threw, so there is nothing to
            // roll back.
            if (transaction != null)
            {
                transaction.Rollback();
            }
            // The message is JavaScript-encoded so quotes in the SQL error do not break the alert
            // script.
            RadAjaxManager1.ResponseScripts.Add(string.Format("alert('{0}')", HttpUtility.JavaScriptStringEncode(ex.Message)));
        }
        finally
        {
            // Close runs on both success and failure; exceptions other than SqlException still
            // propagate after it.
            connection.Close();
        }
    }

    private void Reject()
    {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction transaction = null;
        PermitSend permitSend = new PermitSend(false);
        try
        {
            connection.Open();
            transaction = connection.BeginTransaction();
            permitSend.PsConfirmListReject(connection, transaction, _clId);
            transaction.Commit();
            transaction = null;
            // Runs after the commit and outside the transaction, so a failed mail send leaves the
            // rejection saved but still shows an alert; the transaction is cleared, so the catch
            // does not roll back the committed one.
            permitSend.SendRejectMail(connection, _clId);
            RadAjaxManager1.ResponseScripts.Add("RefreshOpenerAndClose()");
        }
        catch (SqlException ex)
        {
            if (transaction != null)
            {
                transaction.Rollback();
            }
            RadAjaxManager1.ResponseScripts.Add(string.Format("alert('{0}')", HttpUtility.JavaScriptStringEncode(ex.Message)));
        }
        finally
        {
            connection.Close();
        }
    }
}
