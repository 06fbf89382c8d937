/*
 * Shows a dialog in which the user picks an organization owned by a domain and sees its PART units
 * as a tree. Page_Load reads the domain id and, on first load only, fills the combo box and builds
 * the tree for the first entry. Each later selection change rebuilds the tree. LoadOrganization
 * starts from rows whose parent is the empty Guid, then the overload recurses through the same
 * DataTable by parent id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Threading;
using System.Globalization;

using Telerik.Web.UI;
using ASP;

using TABS;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;

public class Domain_Access_OrgzDlg : System.Web.UI.Page
{
    protected RadScriptManager RadScriptManager1;
    protected Localize Localize1;
    protected Localize Localize2;
    protected RadComboBox OrgzComboBox;
    protected RadTreeView OrgzTree;
    protected Button OKButton;
    protected Button CancelButton;
    protected RadAjaxManager RadAjaxManager1;
    protected HtmlForm form1;

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }
    protected override void InitializeCulture()
    {
        // Formatting culture comes from CreateSpecificCulture, which turns a neutral name into a
        // specific one. The UI culture uses the language name as given.
        string uiLanguage = WebUser.CurrentUser.UiLanguage;

        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLanguage);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLanguage);
        base.InitializeCulture();
    }


    private Guid _domainId;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Set on every request, postbacks included, so the field is always filled before the
        // handlers run.
        _domainId = WebParam.GetGuidParamValue("domain");

        if (!IsPostBack)
        {

            WebUser.AdminInfo info = WebUser.CurrentUser;

            // A domain admin of another domain gets an early return, so the combo box and tree
            // stay empty.
            if (info.GroupType == Mcsp.AccessGroupType.DomainAdmin && info.DmId != _domainId)
            {
                return;
            }

            LoadOrgzList();
            LoadOrganization();
        }
    }

    /// <summary>
    /// The tree is rebuilt from scratch, because LoadOrganization clears all nodes first.
    /// </summary>
    protected void OrgzComboBox_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        LoadOrganization();
    }

    protected void LoadOrgzList()
    {
        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McRsOrganizationSelectByOwner(con, _domainId);
        string text, value;
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            text = (string)dr["or_name"];
            value = dr["or_id"].ToString();

            OrgzComboBox.Items.Add(new RadComboBoxItem(text, value));
        }

        // Selecting the first item gives LoadOrganization a SelectedItem on first load.
        if (OrgzComboBox.Items.Count > 0)
        {
            OrgzComboBox.Items[0].Selected = true;
        }
    }

    private void LoadOrganization()
    {
        // Nothing happens when the domain owns no organizations.
        if (OrgzComboBox.SelectedItem == null)
        {
            return;
        }

        // The value is the or_id text stored by LoadOrgzList, parsed back into a Guid.
        Guid orgzId = new Guid(OrgzComboBox.SelectedValue);

        OrgzTree.Nodes.Clear();

        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McOrganizationSelectByOrId(con, orgzId);
        DataTable dt = ds.Tables[0];

        dt.PrimaryKey = new DataColumn[2] { dt.Columns["orz_parent"], dt.Columns["orz_id"] };

        // Top-level rows carry the empty Guid as parent and are ordered by view order, then name.
        DataRow[] drs = dt.Select(string.Format("orz_parent='{0}'", Guid.Empty.ToString()), "orz_vieworder,orz_name");

        string orzId;
        Mcsp.OrgzNodeType orzType;

        RadTreeNode node;
        foreach (DataRow dr in drs)
        {
            orzId = dr["orz_id"].ToString();
            orzType = (Mcsp.OrgzNodeType)dr["orz_type"];

            // Only PART rows become nodes. Other rows are skipped along with everything below
            // them, since the recursion starts only from a PART node.
            if (orzType == Mcsp.OrgzNodeType.PART)
            {
                node = new RadTreeNode((string)dr["orz_name"]);
                node.Value = orzId;
                node.ImageUrl = "~/Images/Organization/Part.gif";
                OrgzTree.Nodes.Add(node);

                LoadOrganization(dt, orzId, node);
                // Only top-level nodes are expanded. Deeper levels stay collapsed.
                node.Expanded = true;
            }
        }
        // With no top-level PART rows, a single placeholder node shows the "NoOrgzItem" resource
        // text.
        if (OrgzTree.Nodes.Count == 0)
        {
            RadTreeNode rootNode = new RadTreeNode(GetLocalResourceObject("NoOrgzItem").ToString());

            OrgzTree.Nodes.Add(rootNode);
        }
    }

    private void LoadOrganization(DataTable dt, string parent, RadTreeNode parentNode)
    {
        // Children are sorted by type, then name. This differs from the view order used at the top
        // level.
        DataRow[] drs = dt.Select(string.Format("orz_parent='{0}'", parent), "orz_type,orz_name");

        string orzId;
        Mcsp.OrgzNodeType orzType;

        RadTreeNode node;
        foreach (DataRow dr in drs)
        {
            orzId = dr["orz_id"].ToString();
            orzType = (Mcsp.OrgzNodeType)dr["orz_type"];

            if (orzType == Mcsp.OrgzNodeType.PART)
            {
                node = new RadTreeNode((string)dr["orz_name"]);
                node.Value = orzId;
                node.ImageUrl = "~/Images/Organization/Part.gif";
                parentNode.Nodes.Add(node);

                LoadOrganization(dt, orzId, node);
            }
        }
    }
}
