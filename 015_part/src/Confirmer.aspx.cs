/*
 * Lets a user create or edit a confirm rule for a domain: one confirmer user plus the list of
 * sender accounts that confirmer approves. Query parameters pick the domain, the rule id and
 * whether this is a new rule. On the first request the page fills the confirmer combo and the two
 * list boxes from the database. Add and Del then move users between the lists across postbacks.
 * Apply writes the rule and its senders in one transaction and redirects to the list page, or
 * shows the SQL failure in the error label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using Telerik.Web.UI;
using TABS.MailCarrier.McUtil;
using TABS.MailCarrier.StgBase;

public class Domain_PermitSend_Confirmer : System.Web.UI.Page, IRequiresSessionState
{
    protected RadScriptManager RadScriptManager1;
    protected Label TitleLabel;
    protected RadTab Tab1;
    protected RadTabStrip RadTabStrip1;
    protected RadComboBox ConfirmerComboBox;
    protected Label ErrorLabel;
    protected TextBox DescTextBox;
    protected RadListBox ConfirmListBox;
    protected Button AddButton;
    protected Button DelButton;
    protected RadListBox UserListBox;
    protected RadAjaxPanel RadAjaxPanel1;
    protected RadPageView PageView1;
    protected RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected Button GoListButton;
    protected HtmlForm form1;

    #region Derived
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    #endregion

    /// <summary>
    /// Read from the query string on every request, postbacks included, so Apply chooses create or
    /// update from the URL; only the exact string "true" selects create mode.
    /// </summary>
    protected bool _newAg;
    protected Guid _domainId;
    /// <summary>
    /// Identifies the rule being edited; the create path does not read it.
    /// </summary>
    protected Guid _crId;

    protected void Page_Load(object sender, EventArgs e)
    {
        _newAg = WebParam.GetStrParamValue("new") == "true";
        _domainId = WebParam.GetGuidParamValue("domain");
        _crId = WebParam.GetGuidParamValue("crid");

        // Lists are filled only on the first request; on postbacks the controls restore their
        // items from view state, so reloading here would append the rows again and discard Add/Del
        // changes.
        if (!IsPostBack)
        {
            if (_newAg)
            {
                // Create mode offers every domain user as confirmer, while edit mode loads only
                // the rule's current confirmer, because the update path never changes the
                // confirmer.
                LoadAllUsersToComboBox();
            }
            else
            {
                LoadUserToComboBox();
                LoadUsersToConfirmListBox();
            }
            
            LoadAllUsersToUserListBox();
        }
    }

    protected void AddButton_Click(object sender, EventArgs e)
    {
        foreach (RadListBoxItem i in UserListBox.SelectedItems)
        {
            // Matching is by value (the du_id), so adding a user who is already in the confirm
            // list does nothing.
            RadListBoxItem item = ConfirmListBox.FindItemByValue(i.Value);
            if (item == null)
            {
                ConfirmListBox.Items.Add(new RadListBoxItem(i.Text, i.Value));
            }
        }
        // Clears the selection after copying, so the next Add starts from an empty selection.
        foreach (RadListBoxItem item in UserListBox.SelectedItems)
        {
            item.Selected = false;
        }
    }

    protected void DelButton_Click(object sender, EventArgs e)
    {
        foreach (RadListBoxItem i in ConfirmListBox.SelectedItems)
        {
            ConfirmListBox.Items.Remove(i);
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (_newAg)
        {
            CreateConfirmRule();
        }
        else
        {
            UpdateConfirmRule();
        }
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("List.aspx?value=" + _domainId.ToString());
    }

    #region Local Funcs
    private void LoadAllUsersToComboBox()
    {
        SqlConnection db = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainUserSelectAll2(db, _domainId);

        // An empty filter returns every row, sorted by du_name; for example du_name "X" and
        // du_userId "x1" display as "X (x1)" with du_id as the value.
        DataRow[] arRow = ds.Tables[0].Select("", "du_name ASC");
        foreach (DataRow dr in arRow)
        {
            string text = string.Format("{0} ({1})", (string)dr["du_name"], (string)dr["du_userId"]);
            string value = dr["du_id"].ToString();
            ConfirmerComboBox.Items.Add(new RadComboBoxItem(text, value));
        }
    }

    private void LoadAllUsersToUserListBox()
    {
        SqlConnection db = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainUserSelectAll2(db, _domainId);
        DataRow[] arRow = ds.Tables[0].Select("", "du_name ASC");
        foreach (DataRow dr in arRow)
        {
            string text = string.Format("{0} ({1})", (string)dr["du_name"], (string)dr["du_userId"]);
            string value = dr["du_id"].ToString();
            UserListBox.Items.Add(new RadListBoxItem(text, value));
        }
    }

    private void LoadUserToComboBox()
    {
        SqlConnection db = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspPs.PsConfirmRuleSelectById(db, _crId);
        // Fills the controls only when exactly one row comes back; zero rows leave the combo and
        // description empty.
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            string text = string.Format("{0} ({1})", (string)dr["du_name"], (string)dr["du_userId"]);
            string value = dr["du_id"].ToString();
            ConfirmerComboBox.Items.Add(new RadComboBoxItem(text, value));

            // The description loaded here is what Apply writes back through PsConfirmRuleUpdate.
            DescTextBox.Text = (string)dr["cr_name"];
        }
    }

    private void LoadUsersToConfirmListBox()
    {
        SqlConnection db = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspPs.PsConfirmRuleSenderSelectByCrId(db, _crId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string text = (string)dr["cr_sendername"];
            string value = dr["cr_senderid"].ToString();
            ConfirmListBox.Items.Add(new RadListBoxItem(text, value));
        }
    }

    private void CreateConfirmRule()
    {
        // A confirmer is required before anything is written.
        if (ConfirmerComboBox.SelectedItem == null)
        {
            SetErrorLabel("승인자를 선택 하십시오.");
            return;
        }

        SqlConnection db = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        // Holds the text of the sender being inserted, so a unique-key failure can name it; it
        // stays empty if the rule insert itself fails.
        string errParam1 = "";
        try
        {
            db.Open();
            tran = db.BeginTransaction();

            // A non-GUID value throws FormatException, which the SqlException handler below does
            // not catch.
            Guid confirmerId = new Guid(ConfirmerComboBox.SelectedItem.Value);

            McspPs.PsConfirmRuleInsert(db, tran,
                _domainId, confirmerId,
                DescTextBox.Text.Trim());
            // Every sender is inserted in the same transaction as the rule, so any SqlException
            // rolls back the rule insert as well.
            foreach (RadListBoxItem item in ConfirmListBox.Items)
            {
                errParam1 = item.Text;
                McspPs.PsConfirmRuleSenderInsert(db, tran,
                    confirmerId, new Guid(item.Value), item.Text);
            }
            // Commit happens before the redirect; Response.Redirect ends the response with a
            // ThreadAbortException, which the SqlException handler does not catch, while finally
            // still closes the connection.
            tran.Commit();
            GotoListPage();
        }
        catch (SqlException se)
        {
            // tran is still null when Open or BeginTransaction threw, so there is nothing to roll
            // back.
            if (tran != null)
            {
                tran.Rollback();
            }
            SetErrorLabel("승인자를 생성할 수 없습니다:" + GetErrorMsg(se, errParam1));
        }
        finally
        {
            db.Close();
        }
    }

    private void UpdateConfirmRule()
    {
        SqlConnection db = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        string errParam1 = "";
        try
        {
            db.Open();
            tran = db.BeginTransaction();
            McspPs.PsConfirmRuleUpdate(db, tran, _crId,
                DescTextBox.Text.Trim());
            // Replaces the whole sender set: it deletes every sender of _crId, then reinserts the
            // current list items, all in one transaction, so a failure keeps the old set.
            McspPs.PsConfirmRuleSenderDelete(db, tran, _crId);
            foreach (RadListBoxItem item in ConfirmListBox.Items)
            {
                errParam1 = item.Text;
                McspPs.PsConfirmRuleSenderInsert(db, tran,
                    _crId, new Guid(item.Value), item.Text);
            }
            tran.Commit();
            GotoListPage();
        }
        catch (SqlException se)
        {
            if (tran != null)
            {
                tran.Rollback();
            }
            SetErrorLabel("승인자를 수정할 수 없습니다: " + GetErrorMsg(se, errParam1));
        }
        finally
        {
            db.Close();
        }
    }

    private string GetErrorMsg(SqlException e, string errParam1)
    {
        // Identifies unique-index violations by finding the index name in the message text:
        // IX_PsConfirmRule means the chosen confirmer already has a rule, and
        // IX_PsConfirmRuleSender means a sender already belongs to another confirmer, named with
        // errParam1. Any other error shows the raw SQL message.
        if (e.Message.IndexOf("'IX_PsConfirmRule'") != -1)
        {
            return "선택한 승인자가 이미 존재합니다.";
        }
        else if (e.Message.IndexOf("'IX_PsConfirmRuleSender'") != -1)
        {
            return string.Format("승인할 계정 '{0}'는 다른 승인자에 포함되어 있습니다.", errParam1);
        }
        return e.Message;
    }

    private void SetErrorLabel(string text)
    {
        // The label is made visible as well as filled with the text.
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
    }

    private void GotoListPage()
    {
        Response.Redirect("List.aspx?value=" + _domainId.ToString());
    }
    #endregion
}
