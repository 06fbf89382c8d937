/*
 * Lets a user list, add, edit and delete the titles of one organization in a Telerik RadGrid.
 * Page_Load reads the organization id, domain id and return page number from the request. The
 * grid's NeedDataSource event loads the titles, and ItemCommand routes grid commands to the
 * private insert, update and delete helpers. A SqlException during insert or update is stored in
 * _errorText, which ItemDataBound copies into the error label on the grid's command row. A domain
 * administrator gets titles listed or inserted only when the requested domain is their own and
 * owns the organization.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;
using Telerik.Web.UI;
public class Domain_Organization_OrgzTitleEdit : System.Web.UI.Page
{
    protected RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize1;
    protected RadGrid TitleGrid;
    protected RadAjaxPanel RadAjaxPanel1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Uses the current user's UI language: CreateSpecificCulture turns a neutral name into a
    /// specific culture for formatting, while the UI culture keeps the name as given for resource
    /// lookup.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }


    /// <summary>
    /// Organization whose titles are edited, read from the "id" request parameter.
    /// </summary>
    protected Guid _orId;
    protected Guid _domainId;
    /// <summary>
    /// List page number, defaulting to "0", handed back to OrganizationList.aspx on GotoList.
    /// </summary>
    private string _page;
    /// <summary>
    /// Set only by a failed insert or update and read later in the same request by
    /// TitleGrid_ItemDataBound.
    /// </summary>
    private string _errorText;

    protected void Page_Load(object sender, EventArgs e)
    {
        _orId = WebParam.GetGuidParamValue("id");        
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");
    }

    protected void TitleGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo currUser = WebUser.CurrentUser;
        // Other group types pass straight through; a domain administrator failing either test
        // leaves DataSource unset, so the grid has no data.
        if (currUser.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && (currUser.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _orId))) return;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McOrgzTitleSelectByOrId(conn, _orId);
        TitleGrid.DataSource = ds;

    }
    protected void TitleGrid_ItemCommand(object source, GridCommandEventArgs e)
    {

        // Closes any open edit form and hides the edit column so only the insert form is open,
        // then cancels the default insert and opens one pre-filled with an empty name and view
        // order "1".
        if (e.CommandName == "InitInsert")
        {
            GridButtonColumn buttonColumn = (GridButtonColumn)TitleGrid.MasterTableView.GetColumn("EditColumn");
            buttonColumn.Visible = false;
            if (TitleGrid.EditItems.Count > 0)
            {
                TitleGrid.MasterTableView.ClearEditItems();
            }

            e.Canceled = true;

            ListDictionary newValues = new ListDictionary();
            newValues["ort_name"] = "";
            newValues["ort_vieworder"] = "1";
            e.Item.OwnerTableView.InsertItem(newValues);
            return;


        }
        else if (e.CommandName == "RebindGrid" && e.Item.OwnerTableView.IsItemInserted == true)
        {
            e.Canceled = true;
            return;
        }
        else if (e.CommandName == "PerformInsert")
        {
            if (e.Item is GridEditFormItem)
            {
                GridEditFormItem editedItem = e.Item as GridEditFormItem;
                TextBox name = editedItem.FindControl("NameTextBox") as TextBox;
                RadComboBox viewOrder = editedItem.FindControl("ViewOrderComboBox") as RadComboBox;
                // The view order is the selected combo item's text parsed as an integer, so items
                // must have numeric text.
                InsertOrgzTitle(name.Text.Trim(), Int32.Parse(viewOrder.SelectedItem.Text));
                // Restores the edit column hidden by InitInsert.
                GridButtonColumn buttonColumn = (GridButtonColumn)TitleGrid.MasterTableView.GetColumn("EditColumn");
                if (!buttonColumn.Visible)
                {
                    buttonColumn.Visible = true;
                }
                return;
            }

        }

        else if (e.CommandName == "Update")
        {
            if (e.Item is GridEditFormItem)
            {
                int itemIdx = e.Item.ItemIndex;
                // The title id is read from the grid's data keys at this row index, so "ort_id"
                // must be among the table's key names.
                Guid ortId = (Guid)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIdx])["ort_id"];
                GridEditFormItem editedItem = e.Item as GridEditFormItem;
                TextBox name = editedItem.FindControl("NameTextBox") as TextBox;
                RadComboBox viewOrder = editedItem.FindControl("ViewOrderComboBox") as RadComboBox;

                UpdateOrgzTitle(ortId, name.Text.Trim(), Int32.Parse(viewOrder.SelectedItem.Text));
                return;


            }

        }
        else if (e.CommandName == "Delete")
        {
            int itemIdx = e.Item.ItemIndex;
            Guid ortId = (Guid)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIdx])["ort_id"];
            DeleteOrgzTitle(ortId);
        }
        else if (e.CommandName == "GotoList")
        {
            // Returns to the organization list with the same domain and the page number taken from
            // the request.
            Response.Redirect("OrganizationList.aspx?value=" + _domainId.ToString() + "&page=" + _page);
        }
        else
        {
            // Any other command, such as cancelling the insert form, shows the edit column again.
            GridButtonColumn buttonColumn = (GridButtonColumn)TitleGrid.MasterTableView.GetColumn("EditColumn");
            if (!buttonColumn.Visible)
            {
                buttonColumn.Visible = true;
            }
        }
    }

    protected void TitleGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridCommandItem)
        {
            GridCommandItem cmdItem = e.Item as GridCommandItem;
            // The command row holds ErrorLabel; it is shown only when an insert or update set
            // _errorText.
            Label error = cmdItem.FindControl("ErrorLabel") as Label;
            error.Text = _errorText;
            error.Visible = !string.IsNullOrEmpty(_errorText);
        }
    }

    private void InsertOrgzTitle(string name, int viewOrder)
    {
        WebUser.AdminInfo currUser = WebUser.CurrentUser;
        // Same access check as TitleGrid_NeedDataSource; on failure nothing is inserted and no
        // error text is set.
        if (currUser.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && (currUser.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _orId))) return;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            Mcsp.McOrgzTitleInsert(conn, null, _orId, name, viewOrder);

        }
        catch (SqlException)
        {
            // The localized Error01 resource becomes the message shown in the grid's command row;
            // the finally block still closes the connection.
            _errorText = GetLocalResourceObject("Error01").ToString();
            return;
        }
        finally
        {
            conn.Close();
        }

    }
    /// <summary>
    /// SqlException is not caught here, so a database error leaves this method after the connection
    /// is closed.
    /// </summary>
    private void DeleteOrgzTitle(Guid ortId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McOrgzTitleDelete(conn, null, ortId);
        }

        finally
        {
            conn.Close();
        }
    }
    private void UpdateOrgzTitle(Guid ortId, string name, int viewOrder)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            Mcsp.McOrgzTitleUpdate(conn, null, ortId, name, viewOrder);
        }
        catch (SqlException)
        {
            // Same handling as in InsertOrgzTitle: the error is shown in the grid rather than
            // thrown.
            _errorText = GetLocalResourceObject("Error01").ToString();
            return;
        }
        finally
        {
            conn.Close();
        }
    }
}
