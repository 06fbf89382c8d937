/*
 * Builds a tree of organization units of type PART for the user to pick from. On the first request
 * it loads every unit for the "orid" value and adds them under one root node. It then walks down
 * from the root one level at a time. The unit given by the "id" query value is left out, and so is
 * everything beneath it. The page culture comes from the current user's UI language.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;

using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;

using Telerik.Web.UI;

public partial class Domain_Organization_OrgzPartSelect : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both query values are read on every request, including postbacks, because the private
        // fields are not kept between requests.
        _orId = WebParam.GetGuidParamValue("orid");
        _movOrzId = WebParam.GetStrParamValue("id");

        if (!Page.IsPostBack)
        {
            LoadOrganization();
        }
    }

    private void LoadOrganization()
    {
        OrgzTree.Nodes.Clear();

        RadTreeNode root = new RadTreeNode(Resources.McRes.OrgzRoot);
        // The root's value is the first parent key passed to the recursive overload, so only rows
        // whose orz_parent matches it become top-level nodes.
        root.Value = Guid.Empty.ToString();
        OrgzTree.Nodes.Add(root);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {


            DataSet ds = Mcsp.McOrganizationSelectByOrId(conn, _orId);
            DataTable dt = ds.Tables[0];
            // Each row is keyed by its (parent, id) pair, and a duplicate pair makes this
            // assignment throw.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["orz_parent"], dt.Columns["orz_id"] };


            LoadOrganization(dt, root.Value, root);

            root.Expanded = true;
        }
        catch
        { }
    }

    private void LoadOrganization(DataTable dt, string parent, RadTreeNode parentNode)
    {
        // Children are ordered by type, then view order, then name.
        DataRow[] rows = dt.Select(string.Format("orz_parent='{0}'", parent), "orz_type,orz_vieworder, orz_name");

        foreach (DataRow dr in rows)
        {
            string orgzId = dr["orz_id"].ToString();
            Mcsp.OrgzNodeType orgzType = (Mcsp.OrgzNodeType)dr["orz_type"];
            // The id check ignores case. Recursion happens only inside this branch, so neither the
            // excluded unit's descendants nor any non-PART row's children are shown.
            if (orgzType == Mcsp.OrgzNodeType.PART && string.Compare(_movOrzId, orgzId, true) != 0)
            {
                RadTreeNode node = new RadTreeNode((string)dr["orz_name"]);
                node.Value = orgzId;
                node.ImageUrl = "~/Images/Organization/Part.gif";
                node.Expanded = true;
                parentNode.Nodes.Add(node);
                LoadOrganization(dt, orgzId, node);
            }

        }
    }

    /// <summary>
    /// 当前user的Profile来源。
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Application实例。
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// 根据用户选择的语言初始化语言设置。
    /// </summary>
    protected override void InitializeCulture()
    {

        String selectedLanguage = WebUser.CurrentUser.UiLanguage;

        // CreateSpecificCulture lets a neutral name such as "en" still yield a specific culture
        // for formatting, while the UI culture keeps the name as given for resource lookup.
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);

        base.InitializeCulture();
        
    }

    private Guid _orId;
    protected string _movOrzId;
}
