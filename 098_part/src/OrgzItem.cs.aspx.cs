/*
 * Lets a user edit an organization's name and title. On the first load it fills the title list
 * from titles for the "orid" value, adds an "Unspecified" entry, and preselects the organization's
 * current name and title. On the OK click it saves both values and registers a CloseOnReload()
 * client call. A domain administrator who does not own the "id" object gets a disabled OK button.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.Web.UI;

using TABS.MailCarrier.StgBase;
public partial class Domain_Organization_OrgzItem : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;

        // CreateSpecificCulture gives a specific culture for formatting even when the stored
        // language is a neutral name.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), admin.DmId, WebParam.GetGuidParamValue("id")))
        {
            OKButton.Enabled = false;
            // Ending the response on a postback stops OKButton_Click from running for a non-owner.
            if (IsPostBack)
                Response.End();
            return;
        }

        if (!IsPostBack)
        {
            SqlConnection oConn = new SqlConnection(GlobalConfig.ConnString);
            Guid orid = WebParam.GetGuidParamValue("orid");
            DataSet dsTitle = Mcsp.McOrgzTitleSelectByOrId(oConn, orid);
            foreach (DataRow rowTitle in dsTitle.Tables[0].Rows)
            {
                TitleComboBox.Items.Add(new RadComboBoxItem((string)rowTitle["ort_name"],
                    rowTitle["ort_id"].ToString()));
            }

            // Added after the loaded titles, so it is the last item; its empty Guid value matches
            // the null fallback below.
            TitleComboBox.Items.Add(new RadComboBoxItem(
                GetLocalResourceObject("Unspecified").ToString(),
                Guid.Empty.ToString()));

            Guid orgzId = WebParam.GetGuidParamValue("id");
            DataSet ds = Mcsp.McOrganizationSelectById2(oConn, orgzId);
            // The fields are filled only when exactly one row comes back; otherwise they stay
            // empty.
            if (ds.Tables[0].Rows.Count == 1)
            {
                DataRow row = ds.Tables[0].Rows[0];
                NameTextBox.Text = (string)row["orz_name"];
                // A null ort_id becomes Guid.Empty, which selects the "Unspecified" entry.
                TitleComboBox.SelectedValue = McspUtil.IsNull(row["ort_id"], Guid.Empty).ToString();
            }
        }
    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            Guid id = WebParam.GetGuidParamValue("id");
            conn.Open();
            // Choosing "Unspecified" sends Guid.Empty as the title id.
            Mcsp.McOrganizationUpdate2(conn, null, id, NameTextBox.Text.Trim(),
                new Guid(TitleComboBox.SelectedValue));
        }
        finally
        {
            // Runs even if the update throws, so the connection is always closed.
            conn.Close();
        }

        if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
        {
            ClientScript.RegisterClientScriptBlock(
                this.GetType(), "clientScript", "CloseOnReload();", true);
        }
    }
}
