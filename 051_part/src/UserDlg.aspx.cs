/*
 * Fills a Telerik tree view with the users of the domain given by the "domain" query parameter.
 * Each node shows the user id and the name, and carries the row id as its value. The first request
 * lists every user. The filter button clears the tree, reloads the users and keeps those whose
 * name or user id contains the typed text, sorted by name. A domain admin asking for a domain
 * other than their own gets an empty tree.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Data;
using TABS;
using TABS.MailCarrier.StgBase;
using System.Data.SqlClient;

public partial class Domain_Access_UserDlg : System.Web.UI.Page
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// CreateSpecificCulture is used for formatting because a neutral name such as "de" cannot
    /// format numbers or dates; it maps to a specific culture instead.
    /// </summary>
    protected override void InitializeCulture()
    {
        String lang = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        Guid domainId = WebParam.GetGuidParamValue("domain");
        
        // Only the first request fills the tree here; postbacks leave it to the filter handler.
        if (!this.IsPostBack)
        {
            WebUser.AdminInfo admin = WebUser.CurrentUser;
            if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin
                && admin.DmId != domainId)
                return;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McDomainUserSelectAll(conn, domainId);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string name = string.Format("{0} ({1})", (string)row["du_userId"], (string)row["du_name"]);
                string id = row["du_id"].ToString();
                this.UserView.Nodes.Add(new Telerik.Web.UI.RadTreeNode(name, id));
            }
        }
    }

    protected void FilterButton_Click(object sender, EventArgs e)
    {
        Guid domainId = WebParam.GetGuidParamValue("domain");

        // The tree is cleared before the access check, so a rejected domain admin is left with no
        // nodes.
        this.UserView.Nodes.Clear();
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && admin.DmId != domainId)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Typing a*b gives "du_name LIKE '*a[*]b*' OR du_userid LIKE '*a[*]b*'"; empty text gives
        // an empty filter, which keeps every row.
        string filter = (this.NameFilterTextBox.Text != "") ? string.Format("du_name LIKE '*{0}*' OR du_userid LIKE '*{0}*'", EscapeFilterValue(this.NameFilterTextBox.Text)) : "";
        DataSet ds = Mcsp.McDomainUserSelectAll(conn, domainId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataView view = new DataView(ds.Tables[0], filter, "du_name", DataViewRowState.CurrentRows);
            foreach (DataRowView row in view)
            {
                string name = string.Format("{0} ({1})", (string)row["du_userId"], (string)row["du_name"]);
                string id = row["du_id"].ToString();
                this.UserView.Nodes.Add(new Telerik.Web.UI.RadTreeNode(name, id));
            }
        }
    }

    /// <summary>
    /// Brackets *, %, [ and ] so DataView LIKE matches them literally, and doubles quotes so
    /// "O'Brien" becomes "O''Brien" inside the quoted literal; null yields "".
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        if (value == null)
            return "";

        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char ch in value)
        {
            if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                sb.Append('[').Append(ch).Append(']');
            else if (ch == '\'')
                sb.Append("''");
            else
                sb.Append(ch);
        }
        return sb.ToString();
    }
}
