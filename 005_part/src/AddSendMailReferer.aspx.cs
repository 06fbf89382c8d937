/*
 * Edits an organization's referer list, stored as one semicolon-separated string of addresses
 * picked from the users of a domain, and can give each listed user a mailbox and a header rule.
 * Page_Load reads the ids from the query string on every request and fills the user drop-down and
 * the referer list box only on the first load. The add and delete buttons change only the list
 * box, which survives postbacks on its own, so nothing is saved until OK is clicked.
 * OKButton_Click writes the joined list, then, if asked, sets up a mailbox and a rule for each
 * user and ranks the new rule first.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;

using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.WebSDK.Mail;
using TABS.MailCarrier.WebSDK.User;

public class Domain_Organization_AddSendMailReferer : System.Web.UI.Page
{
    #region Protected Members
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected DropDownList DomainUserList;
    protected Button AddRefererButton;
    protected ListBox RefererListBox;
    protected Button DelRefererButton;
    protected CheckBox AutoCreateCheckBox;
    protected TextBox MailboxNameTextBox;
    protected TextBox MailRuleNameTextBox;
    protected Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;
    protected Button OKButton;
    protected Button CancelButton;
    protected HtmlForm form1;

    protected Guid _orId;
    /// <summary>
    /// Organization whose orz_referer value is loaded in Page_Load and replaced in OKButton_Click.
    /// </summary>
    protected Guid _orzId;
    protected Guid _domainId;
    #endregion

    #region Page Properties

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    #endregion

    #region Page Events

    protected void Page_Load(object sender, EventArgs e)
    {
        // These ids are read again on each postback because field values are not kept between
        // requests.
        _orzId = WebParam.GetGuidParamValue("id");
        _orId = WebParam.GetGuidParamValue("orid");
        _domainId = WebParam.GetGuidParamValue("domain");

        // The lists are filled only on the first request, so the user's edits to them are not
        // overwritten on postback.
        if (!IsPostBack == true)
        {
            //Let's initialize our label and stuffs
            string domainName = "";
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet dSet = Mcsp.McDomainSelectById(conn, _domainId);
            if (dSet.Tables[0].Rows.Count > 0)
            {
                DataRow row = dSet.Tables[0].Rows[0];
                // The "@" prefix lets each user ID become a full address. If no domain row is
                // found, domainName stays empty and the values are bare user IDs, which
                // OKButton_Click later skips because they contain no '@'.
                domainName = "@" + (string)row["dm_name"];
            }


            dSet = Mcsp.McDomainUserSelectAll(conn, _domainId);
            DataRow[] rows;
            // An empty filter keeps every row, and the rows come back sorted by du_name.
            rows = dSet.Tables[0].Select("", "du_name");
            foreach (DataRow row in rows)
            {
                string u = (string)row["du_userId"] + domainName;
                string t = string.Format("{0} ({1})", (string)row["du_name"], u);//This Makes the ID look Nicer
                DomainUserList.Items.Add(new ListItem(t, u));
            }
            dSet = Mcsp.McOrganizationSelectById(conn, _orzId);
            if (dSet.Tables[0].Rows.Count == 1)
            {
                string tmp;//Temporary Value
                DataRow row = dSet.Tables[0].Rows[0];
                string refererLine = McspUtil.IsNull(row["orz_referer"], "");

                // Entries are trimmed and empty pieces are dropped, so the trailing ';' that
                // OKButton_Click writes adds no blank item.
                foreach(string u in refererLine.Split(';'))
                {
                    tmp = u.Trim();
                    if (tmp.Length > 0)
                    {
                        RefererListBox.Items.Add(tmp);
                    }
                }
            }
        }
    }

    protected void AddRefererButton_Click(object sender, EventArgs e)
    {
        if (DomainUserList.SelectedValue != "")
        {
            string newValue = DomainUserList.SelectedValue;

            // Referer items are added with the address as their text, so a search by text finds
            // duplicates.
            ListItem item = RefererListBox.Items.FindByText(newValue);			
            if (item == null)
            {
                int length = newValue.Length + 1;
                foreach (ListItem repeatItem in RefererListBox.Items)
                {
                    length += repeatItem.Text.Length + 1;
                }
				
				// At 500 or more the new address is dropped without any message.
				if(length < 500)
				{
                    RefererListBox.Items.Add(newValue);
				}
				
            }
        }
    }

    protected void DelRefererButton_Click(object sender, EventArgs e)
    {
        if (RefererListBox.SelectedItem != null)
        {
            // SelectedItem is the lowest-index selected item, so one entry is removed per click.
            RefererListBox.Items.Remove(RefererListBox.SelectedItem);
        }
    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        //Assemble User List
        string userList = "";
        foreach (ListItem item in RefererListBox.Items)
        {
            // Every entry gets a ';', the last one too; an empty list gives "".
            userList += item.Text + ";";
        }
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            // The connection is closed in finally so the same object can be opened again for each
            // user's transaction below.
            conn.Open();
            Mcsp.McOrganizationUpdateReferer(conn, this._orzId, userList);

        }
        finally
        {
            conn.Close();
        }
        //Add Outbound filter
        {
            string exchMailboxName = MailboxNameTextBox.Text.Trim();
            string mailboxName = MailRuleNameTextBox.Text.Trim();
            // Setup runs only when the box is checked and both names are non-empty after trimming.
            if (AutoCreateCheckBox.Checked == true && exchMailboxName.Length > 0 && mailboxName.Length > 0)
            {
                foreach (ListItem item in RefererListBox.Items)
                {
                    // Entries without '@' are skipped; the part before it is the user ID and the
                    // part after is the domain name.
                    string[] emailParts = item.Text.Split('@');
                    // The part before '@' is the user ID and the part after it is the domain name.
                    if (emailParts.Length < 2)
                        continue;
                    DataSet dSet = Mcsp.McDomainUserSelectByUser(conn, emailParts[0], emailParts[1]);
                    // Only an exact single match goes on; zero or several matches skip the entry.
                    if (dSet.Tables[0].Rows.Count == 1)
                    {
                        Guid mailboxId = Guid.Empty;
                        Guid userId = (Guid)dSet.Tables[0].Rows[0]["du_id"];
                        UserMailbox myMail = new UserMailbox(userId);
                        foreach (Mailbox box in myMail.Mailboxes)
                        {
                            // An existing mailbox with the given name is reused through its root
                            // folder ID.
                            if(box.Name == exchMailboxName)
                            {
                                mailboxId = box.RootFolder.ID;
                                break;
                            }
                        }
                        if (mailboxId == Guid.Empty)
                        {
                            // If no mailbox is found, one is created; if the result is still
                            // Guid.Empty, the user is skipped.
                            mailboxId = myMail.CreateMailbox(exchMailboxName);
                        }
                        if (mailboxId != Guid.Empty)
                        {
                            // The flag becomes true when a rule with this name already exists, and
                            // then no rule is added.
                            bool noInboxRule = false;
                            DomainUser du = new DomainUser(userId);
                            foreach (MailRule rule in du.MailRules)
                            {
                                if (rule.Name == mailboxName)
                                {
                                    noInboxRule = true;
                                    break;
                                }
                            }
                            if (noInboxRule == false)
                            {
                                MailRule rule = new MailRule();
                                rule.Apply = true;
                                rule.Name = mailboxName;
                                rule.CompareField =  MailRule.CompareFieldType.Header;
                                // The rule matches messages whose header contains this keyword and
                                // moves them into the mailbox found above.
                                rule.Keyword = "X-MC-bcc";//Fox Exchange Outbound BCC Users
                                rule.Operator = MailRule.OperatorType.Contain; 
                                rule.Action = MailRule.ActionType.MoveToBox;
                                rule.ActionParam = mailboxId.ToString();
                                du = new DomainUser(userId);
                                du.AddMailRule(rule);
                                // A fresh DomainUser is read and the last entry of its MailRules
                                // is taken as the added rule, so its ID can be used in the SQL
                                // below.
                                rule = du.MailRules[du.MailRules.Length - 1];

                                SqlTransaction trans = null;
                                try
                                {
                                    conn.Open();
                                    trans = conn.BeginTransaction();
                                    // Every one of the user's filters moves down one place, and
                                    // the new rule is then set to 1. This puts it first while the
                                    // rest keep their order. For example, 1, 2, 3 plus the new
                                    // rule become 2, 3, 4 and 1.
                                    string query = "UPDATE dbo.McUserFilter SET uf_sequence=uf_sequence + 1 WHERE du_id=@userid";
                                    SqlCommand command = new SqlCommand(query, conn);
                                    command.Parameters.Add("@userid", SqlDbType.UniqueIdentifier);
                                    command.Parameters["@userid"].Value = userId;
                                    // Both updates share one transaction, so the renumbering is
                                    // kept only if both succeed.
                                    command.Transaction = trans;

                                    query = "UPDATE dbo.McUserFilter SET uf_sequence=1 WHERE uf_id=@ufid";
                                    SqlCommand command2 = new SqlCommand(query, conn);
                                    command2.Parameters.Add("@ufid", SqlDbType.UniqueIdentifier);
                                    command2.Parameters["@ufid"].Value = rule.ID;


                                    command2.Transaction = trans;
                                    //Execute the commands
                                    command.ExecuteNonQuery();
                                    command2.ExecuteNonQuery();

                                    trans.Commit();
                                }
                                catch (System.Data.SqlClient.SqlException)
                                {
                                    // A SqlException rolls back both updates and is swallowed, so
                                    // the loop goes on to the next user.
                                    if (trans != null)
                                    {
                                        trans.Rollback();
                                    }
                                }
                                finally
                                {
                                    conn.Close();
                                }
                            }
                        }
                    }
                }
            }
            // Registered once per request, the script calls the client-side CancelClicked whether
            // or not any setup ran.
            if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
                ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "CancelClicked();", true);
        }
    }
    #endregion
}
