/*
 * Builds a dialog that shows a domain's organizations as a tree of parts and members for picking a
 * person. On first load it reads the domain id from the request, fills the combo box with the
 * domain's organizations and draws the first one as a tree. Choosing another combo entry redraws
 * the tree for that organization. The tree is built recursively: part nodes carry "*" as value,
 * member nodes carry the member id. The thread culture is set from the user's UI language before
 * the page loads.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TABS.MailCarrier;
using System.Data.SqlClient;
using TABS.MailCarrier.WebSDK.Contact;

public partial class Domain_Approval_PersonSelectDialog : System.Web.UI.Page
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.Web.UI.RadComboBox RsOrgzComboBox;
    protected Telerik.Web.UI.RadTreeView OrgzTree;
    protected System.Web.UI.WebControls.Button OKButton;
    protected System.Web.UI.WebControls.Button CancelButton;
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    private Guid _domainId;

    /// <summary>
    /// Runs before Page_Load, so resource lookup and formatting follow the signed-in user's
    /// language.
    /// </summary>
    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, postbacks included, because the field is not kept between
        // requests.
        _domainId = WebParam.GetGuidParamValue("domain");
        if (!IsPostBack)
            LoadRsOrganization();
    }

    protected void RsOrgzComboBox_SelectedIndexChanged(object sender, Telerik.Web.UI.RadComboBoxSelectedIndexChangedEventArgs e)
    {
        // Guards against an empty combo, where there is no selected value to parse into a Guid.
        if (RsOrgzComboBox.Items.Count > 0)
        {
            Guid orgzId = new Guid(RsOrgzComboBox.SelectedValue);
            LoadOrganization(orgzId);
        }
    }

    void LoadRsOrganization()
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        // A domain administrator viewing another domain gets an empty combo and tree.
        if (user.GroupType == TABS.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin && user.DmId != _domainId)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TABS.MailCarrier.StgBase.Mcsp.McRsOrganizationSelectByOwner(conn, _domainId);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            RsOrgzComboBox.Items.Add(new Telerik.Web.UI.RadComboBoxItem((string)row["or_name"], ((Guid)row["or_id"]).ToString()));
        }
        // The first organization is shown by default, so the tree is filled when the dialog opens.
        if (RsOrgzComboBox.Items.Count > 0)
        {
            Guid orgzId = new Guid(RsOrgzComboBox.Items[0].Value);
            LoadOrganization(orgzId);
        }
    }

    void LoadOrganization(Guid orgzId)
    {
        Organization rsOrgz = new Organization(orgzId);
        rsOrgz.Load(true);

        // Clearing first stops nodes from a previously selected organization from piling up.
        OrgzTree.Nodes.Clear();
        Telerik.Web.UI.RadTreeNode parentNode;
        foreach (OrganizationPart part in rsOrgz.Parts)
        {
            parentNode = new Telerik.Web.UI.RadTreeNode(part.Name, "*");
            parentNode.ImageUrl = "~/Images/Organization/Part.gif";
            OrgzTree.Nodes.Add(parentNode);
            TraversePart(parentNode, part);
        }
    }

    void TraversePart(Telerik.Web.UI.RadTreeNode parentNode, OrganizationPart part)
    {
        Telerik.Web.UI.RadTreeNode currentNode;
        foreach (OrganizationPart item in part.Parts)
        {
            currentNode = new Telerik.Web.UI.RadTreeNode(item.Name, "*");
            currentNode.ImageUrl = "~/Images/Organization/Part.gif";
            parentNode.Nodes.Add(currentNode);
            // Recursing before the member loop lists sub-parts above the part's own members.
            TraversePart(currentNode, item);
        }
        Telerik.Web.UI.RadTreeNode memberNode;
        foreach (OrganizationMember member in part.Members)
        {
            // A non-empty title is appended after the name, so name A with title B is shown as "A
            // B"; an empty title leaves just the name.
            memberNode = new Telerik.Web.UI.RadTreeNode(member.Title != "" ? string.Format("{0} {1}", member.Name, member.Title) : member.Name, member.MemberID.ToString());
            memberNode.ImageUrl = "~/Images/Organization/Member.gif";
            parentNode.Nodes.Add(memberNode);
        }
    }
}
