/*
 * Builds a checkbox tree of the organization structure for the domain given by the "domain"
 * parameter, on the first request only. LoadOrganizationList adds a fixed root and one group node
 * per organization returned for that domain, then fills each group through LoadOrganization.
 * LoadOrganization recurses through rows whose orz_parent matches a node's id. Only MEMBER nodes
 * can be checked, and PART nodes hold children.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;
using Telerik.Web.UI;
using OrgzNodeType = TABS.MailCarrier.StgBase.Mcsp.OrgzNodeType;
using AccessGroupType = TABS.MailCarrier.StgBase.Mcsp.AccessGroupType;

public partial class Domain_Approval_SelectOrgz : System.Web.UI.Page
{
	protected Guid _domainId;

	protected override void InitializeCulture()
	{
		string lang = WebUser.CurrentUser.UiLanguage;
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);

		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// Read on every request, and LoadOrganizationList uses it for both the access check and
		// the query.
		_domainId = WebParam.GetGuidParamValue("domain");

		if(!this.IsPostBack)
		{
			LoadOrganizationList();
		}
	}

	/// 加载组织
	private void LoadOrganization(DataTable dt, Guid parentId, RadTreeNode parentNode)
	{
		//构建父树
		DataRow[] rows = dt.Select(string.Format("orz_parent='{0}'", parentId)
					, GlobalConfig.SchemaVersion >= 725
							? "orz_type,orz_vieworder,ort_vieworder desc,orz_name"
							: "orz_type,ort_vieworder desc,orz_name");

		// Rows are sorted by orz_type, then view order, then name. orz_vieworder is only part of
		// the sort when the schema version is 725 or later.
		foreach(DataRow row in rows)
		{
			Guid orzId = (Guid)row["orz_id"];
			OrgzNodeType orzType = (OrgzNodeType)row["orz_type"];
			string text;
			if(orzType == OrgzNodeType.PART)
			{
				text = (string)row["orz_name"];
			}
			else
			{
				// For non-PART rows, ort_name is placed before the name with a space when present,
				// for example "A" and "B" give "A B".
				if(McspUtil.IsNull(row["ort_name"]))
				{
					text = (string)row["orz_name"];
				}
				else
				{
					text = (string)row["ort_name"] + " " + (string)row["orz_name"];
				}
			}

			RadTreeNode node = new RadTreeNode(text);
			node.Value = orzId.ToString();
			node.ImageUrl = GetImage(orzType);
			node.ContextMenuID = "";

			// Only MEMBER nodes get a checkbox.
			node.Checkable = (orzType == OrgzNodeType.MEMBER);
			parentNode.Nodes.Add(node);

			if(orzType == OrgzNodeType.PART)
			{
				// Only PART rows recurse, and their id becomes the parent filter for the next
				// level.
				LoadOrganization(dt, orzId, node);
			}
		}
	}

	/// 获取图标
	private string GetImage(OrgzNodeType orzType)
	{
		if(orzType == OrgzNodeType.PART)
		{
			return "~/Images/Organization/Part.gif";
		}
		else
		{
			return "~/Images/Organization/Member.gif";
		}
	}

	/// 加载组织结构列表
	private void LoadOrganizationList()
	{
		OrgzTree.Nodes.Clear();

		RadTreeNode root = new RadTreeNode(Resources.McRes.OrgzRoot);
		// Root and group nodes carry Guid.Empty as their value, so that value does not identify an
		// organization.
		root.Value = Guid.Empty.ToString();
		root.ImageUrl = GetImage(OrgzNodeType.PART);
		root.ContextMenuID = "";
		root.Expanded = true;
		root.Checkable = false;

		OrgzTree.Nodes.Add(root);

		
		//普通管理组只能查看自己机构下的组织
		WebUser.AdminInfo admin = WebUser.CurrentUser;
		if(admin.GroupType == AccessGroupType.DomainAdmin && admin.DmId != _domainId)
		{
			// A domain admin asking for another domain gets a tree holding only the root.
			return;
		}

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet dsCompany = Mcsp.McRsOrganizationSelectByOwner(conn, _domainId);
		foreach(DataRow rowCompany in dsCompany.Tables[0].Rows)
		{
			string company = (string)rowCompany["or_name"];

			RadTreeNode group = new RadTreeNode(company, Guid.Empty.ToString());

			group.ImageUrl = GetImage(OrgzNodeType.PART);
			group.ContextMenuID = "";
			group.Expanded = true;
			group.Checkable = false;

			root.Nodes.Add(group);


			// The foreach keeps the enumerator it took from the first result set, so reassigning
			// dsCompany does not change which rows it visits.
			dsCompany = Mcsp.McOrganizationSelectByOrId2(conn, (Guid)rowCompany["or_id"]);
			DataTable dt = dsCompany.Tables[0];
			dt.PrimaryKey = new DataColumn[] { dt.Columns["orz_parent"], dt.Columns["orz_id"] };
			// Top-level rows of each organization are the ones whose orz_parent is Guid.Empty.
			LoadOrganization(dt, Guid.Empty, group);

		}
	}
}
