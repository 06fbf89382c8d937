/*
 * Edits an approval line held by an ApvLineManager. The first request builds the manager from XML
 * in session state and stores it in ViewState. Each postback reads it back, so grid commands,
 * button clicks and AJAX requests all change the same object. After a change, the handler calls
 * the grid's Rebind, which raises NeedDataSource to reload rows from the manager. The OK button
 * writes the manager's XML back to session and passes it to the client-side ApvLineDataCreated
 * function.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using TABS.MailCarrier.WebSDK.Approval;
using Telerik.Web.UI;

public partial class Domain_Approval_AppLineEdit : System.Web.UI.Page
{
    private string _apvLineXml;
    private string _domainId;
    private ApvLineManager _apvLineManager;

    /// <summary>
    /// Sets the formatting and UI culture from the current user's language before controls load, so
    /// dates, numbers and resources follow that language.
    /// </summary>
    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    /// <summary>
    /// Page_Load runs before the grid and button event handlers, so _apvLineManager is ready before
    /// any of them uses it. The object kept in ViewState must be serializable by the page's state
    /// formatter.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetStrParamValue("domain");
        
        if (!IsPostBack)
        {
            _apvLineXml = (string)Session["ApvLineXml"];
            _apvLineManager = new ApvLineManager(_apvLineXml);
            ViewState["ApvLineManager"] = _apvLineManager;
        }
        else
        {
            _apvLineManager = (ApvLineManager)ViewState["ApvLineManager"];
        }
    }

    /// <summary>
    /// Called whenever the grid needs rows, including after each Rebind, so the grid always shows
    /// the manager's current data.
    /// </summary>
    protected void ApvLineGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
    {
        ApvLineGrid.DataSource = _apvLineManager.ApvLineData;
    }

    protected void ApvLineGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridDataItem)
        {
            GridDataItem item = e.Item as GridDataItem;
            ApvLinePerson person = (ApvLinePerson)item.DataItem;
            Button addPersonButton = (item["AddPerson"].Controls[0] as Button);
            Button addCaptionButton = (item["AddCaption"].Controls[0] as Button);
            
            // Rows of the first step cannot take extra persons or be deleted, so their add-person
            // and delete buttons are hidden.
            if (item["StepNo"].Text == "1")
            {
                addPersonButton.Visible = false;

                Button deleteButton = (item["Delete"].Controls[0] as Button);
                deleteButton.Visible = false;
            }

            // Each button's click opens a client dialog with the row key, so the dialog's later
            // AJAX request can name the row to change.
            addPersonButton.Attributes.Add("onclick", "return OpenPersonSelectDialog('" + person.Key + "','" + HttpUtility.JavaScriptStringEncode(_domainId) +  "');");
            addCaptionButton.Attributes.Add("onclick", "return OpenCaptionDialog('" + person.Key + "');");

            // Approval rights are shown in bold, while inform and deliver rights are indented by
            // 30 pixels.
            if (person.AppRight == ApprovalPerson.AppRights.Approval)
            {
                item["AppRightName"].Font.Bold = true;
            }
            else if (person.AppRight == ApprovalPerson.AppRights.Inform ||
                person.AppRight == ApprovalPerson.AppRights.Deliver)
            {
                item["AppRightName"].Style["padding-left"] = "30px";
            }

            // Rows are shaded by step number rather than by grid position, so all rows of one step
            // share a style: step 3 gets rgRow and step 4 gets rgAltRow.
            item.CssClass = (person.StepNo % 2 == 1) ? "rgRow" : "rgAltRow";
        }
    }

    protected void ApvLineGrid_DeleteCommand(object sender, GridCommandEventArgs e)
    {
        int index = e.Item.ItemIndex;
        // Reads the row's Guid from the grid's data keys, which are looked up by item index and
        // stored under "Key".
        Guid key = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["Key"];
        _apvLineManager.Remove(key);
    }

    protected void AddApvLineButton_Click(object sender, EventArgs e)
    {
        _apvLineManager.AddApvLine();
        ApvLineGrid.Rebind();
    }

    protected void DelApvLineButton_Click(object sender, EventArgs e)
    {
        _apvLineManager.DeleteApvLine();
        ApvLineGrid.Rebind();
    }

    protected void AddApvPersonButton_Click(object sender, EventArgs e)
    {
        // The combo box value is the number of an AppRights member, and the step number comes from
        // the numeric text box's nullable value cast to int.
        ApprovalPerson.AppRights selectedRights = (ApprovalPerson.AppRights)int.Parse(RightsComboBox.SelectedValue);
        _apvLineManager.AddPerson(((int)StepNoTextBox.Value.Value), selectedRights);
        ApvLineGrid.Rebind();
    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        string xml = _apvLineManager.GetXml();
        // The XML is JavaScript-string encoded so that quotes and line breaks fit inside the
        // single-quoted script argument.
        ScriptManager.RegisterClientScriptBlock(Page, GetType(), "ApvLineDataCreated",
            string.Format("ApvLineDataCreated('{0}');", HttpUtility.JavaScriptStringEncode(xml)), true);

        Session["ApvLineXml"] = xml;
    }

    protected void RadAjaxPanel1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Arguments arrive as pipe-separated text, such as SetCaption|key|caption or
        // SetPerson|key|name|department|duid. Any other command name is ignored.
        string[] commandParams = e.Argument.Split(new char[] { '|' });

        switch (commandParams[0])
        {
            case "SetCaption":
                SetCaption(commandParams[1], commandParams[2]);
                break;
            case "SetPerson":
                SetPerson(commandParams[1], commandParams[2], commandParams[3], commandParams[4]);
                break;
        }
    }

    private void SetCaption(string key, string caption)
    {
        _apvLineManager.SetName(key, caption);
        ApvLineGrid.Rebind();
    }

    private void SetPerson(string key, string name, string department, string duid)
    {
        _apvLineManager.SetPerson(key, name, department, duid);
        ApvLineGrid.Rebind();
    }
}
