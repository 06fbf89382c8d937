/*
 * Edits one organization chart as a Telerik tree. Page_Load reads the organization and domain
 * parameters and checks the current administrator's access, then builds the tree and the member
 * list on the first request only. Each tree node stores an encoded NodeInfo string in its Value,
 * and the handlers decode it to learn which organization row to insert, move or delete.
 * Context-menu actions come in through RadAjaxManager1_AjaxRequest as a '|' separated argument
 * whose first field picks the action. Most inserts and deletes patch the tree in place, while
 * MovePart and Refresh rebuild it from the database.
 */
#region using
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using TABS.MailCarrier.StgBase;
using OrgzNodeType = TABS.MailCarrier.StgBase.Mcsp.OrgzNodeType;

using Resources;
#endregion

public partial class Domain_Organization_OrganizationEdit : System.Web.UI.Page
{
	/// <summary>
	/// Id of the organization chart being edited; every organization insert and every reload is
	/// scoped to it.
	/// </summary>
	protected Guid _orId;
	protected Guid _domainId;
	string _page;
	/// <summary>
	/// Set on the first request from the global setting; it decides whether the extra menu item is
	/// appended.
	/// </summary>
	bool _useSendMailReferer;

	protected void Page_Load(object sender, EventArgs e)
	{
		_orId = WebParam.GetGuidParamValue("id");
		_domainId = WebParam.GetGuidParamValue("domain");
		_page = WebParam.GetStrParamValue("page", "0");

		WebUser.AdminInfo admin = WebUser.CurrentUser;
		// Only domain administrators are restricted: the requested domain must be their own and
		// must own this organization. Other group types skip the check entirely.
		if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin
			&& (admin.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _orId)))
		{
			PartAddButton.Enabled = false;
			MemberAddButton.Enabled = false;
			// On a postback the response is ended here, so no event handler runs; on a first
			// request the page renders with the add buttons disabled and an empty tree.
			if (IsPostBack)
				Response.End();
			return;
		}

		if (!IsPostBack)
		{
			LoadOrganization();

			LoadMailAccounts();

			//구버젼(7.3.1 비만)에 대한 예외처리. 외부메일, 참조메일은 7.3.1 부터 지원함
			if (GlobalConfig.SchemaVersion < 731)
			{
				// The indexes are positional, so reordering the PartMenu items in the markup
				// changes which entries get hidden.
				PartMenu.Items[4].Visible = false;
				PartMenu.Items[5].Visible = false;
			}

			_useSendMailReferer = UseSendMailReferer();

			if (_useSendMailReferer)
			{
				// Appended after the fixed items, so it never shifts the positions hidden above.
				RadMenuItem sendMailRefMenuItem = new RadMenuItem("자동 참조 메일 주소 추가");
				sendMailRefMenuItem.Value = "AddSendMailReferer";
				PartMenu.Items.Add(sendMailRefMenuItem);
			}
		}
	}

	#region Event handler
	protected void MemberRefreshButton_Click(object sender, EventArgs e)
	{
		// Clearing first is required because LoadMailAccounts only appends items.
		MemberList.Items.Clear();
		LoadMailAccounts();
	}

	protected void ViewOrderCheckBox_CheckedChanged(object sender, EventArgs e)
	{
		// The whole tree is rebuilt so that part names gain or drop the "[order] " prefix.
		LoadOrganization();
	}

	protected void OrgzTree_NodeDrop(object o, RadTreeNodeDragDropEventArgs e)
	{
		RadTreeNode sourceNode = e.SourceDragNode; //동작시키려는 노드
		RadTreeNode destNode = e.DestDragNode;

		NodeInfo sourceInfo = new NodeInfo(sourceNode.Value);
		Guid sourceOrzId = sourceInfo._orzId;
		NodeInfo destInfo = new NodeInfo(destNode.Value);
		Guid destOrzId = destInfo._orzId;
		OrgzNodeType destType = destInfo._orzType;

		// The move happens only when CanBeDropped passes and the target is a part. Dropping on the
		// root stores Guid.Empty as the parent, which is the top-level parent id that
		// LoadOrganization looks for.
		if (CanBeDropped(sourceNode, destNode) && destType == OrgzNodeType.PART)
		{
			//부모 노드에서 삭제하고 destNode에 input하기
			RadTreeNodeCollection sourceParentCol = sourceNode.Parent != null ? sourceNode.ParentNode.Nodes : sourceNode.TreeView.Nodes;
			// The node is detached from its current collection before it is added under the
			// target, so it never appears twice in the tree.
			sourceParentCol.Remove(sourceNode);
			destNode.Nodes.Add(sourceNode);
			//디비에 저장
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try
			{
				conn.Open();
				// Only the parent is changed, to the target part's id, and no transaction is used
				// for this single update.
				Mcsp.McOrganizationUpdate(conn, null, sourceOrzId, SqlString.Null, destOrzId);
			}
			finally
			{
				conn.Close();
			}
		}

		destNode.Expanded = true;
	}

	/// <summary>
	/// Walks upward from the target to the root and refuses the drop if the source lies on that
	/// chain. For example, with A containing B, dropping A on B visits B and then A, so it returns
	/// false and no cycle is created.
	/// </summary>
	private bool CanBeDropped(RadTreeNode sourceNode, RadTreeNode destNode)
	{
		// Prohibit dropping a node on its current parent
		if (sourceNode.Parent == destNode)
			return false;

		while(destNode != null)
		{
			// Prohibit dropping on same node or on child node
			if (sourceNode == destNode)
				return false;

			destNode = destNode.ParentNode;
		}

		return true;
	}

	protected void FilterButton_Click(object sender, EventArgs e)
	{
		MemberList.Items.Clear();
		LoadMailAccounts();
	}
	#endregion

	#region Load organization
	/// <summary>
	/// Load whole organization of the domain
	/// </summary>
	private void LoadOrganization()
	{
		// The synthetic root has type PART and Guid.Empty ids, so it accepts drops and children,
		// and rows whose parent is Guid.Empty hang under it.
		OrgzTree.Nodes.Clear();

		RadTreeNode treeRoot = new RadTreeNode("조직도 루트");
		treeRoot.Value = NodeInfo.CreateNodeInfo(OrgzNodeType.PART, Guid.Empty, Guid.Empty);
		treeRoot.ImageUrl = "~/Images/Organization/Orgz.gif";
		treeRoot.ContextMenuID = "";
		OrgzTree.Nodes.Add(treeRoot);

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		// The whole organization is queried once and the recursive overload filters it in memory.
		// The (orz_parent, orz_id) pair must be unique in the result, or assigning the key fails.
		DataSet pcSet = Mcsp.McOrganizationSelectByOrId2(conn, _orId);
		DataTable pcDt = pcSet.Tables[0];
		pcDt.PrimaryKey = new DataColumn[2] { pcDt.Columns["orz_parent"], pcDt.Columns["orz_id"] };

		LoadOrganization(pcDt, Guid.Empty, treeRoot);

		treeRoot.Expanded = true;
	}

	/// <summary>
	/// 조직도 트리 로딩에 필요한 dataset 켜 놓고, 동일 부모id로 재귀호출 반복 (재귀호출시 dataset 재로딩X)
	/// </summary>
	/// <param name="dt"></param>
	/// <param name="parentId"></param>
	/// <param name="parentNode"></param>
	private void LoadOrganization(DataTable dt, Guid parentId, RadTreeNode parentNode)
	{
		// The checkbox only affects how part names are labelled, not how rows are sorted.
		bool viewOrder = ViewOrderCheckBox.Checked;
		DataRow[] drs;
		if (GlobalConfig.SchemaVersion < 725)
		{
			// Older schemas sort all children in one pass: by orz_type, then ort_vieworder
			// descending, then name.
			drs = dt.Select(String.Format(@"orz_parent='{0}'", parentId), "orz_type,ort_vieworder desc,orz_name");
		}
		else		//버전7.2.5부터 부문에는 vieworder 컬럼사용
		{
			// Newer schemas list rows with orz_type 1 first, ordered by orz_vieworder ascending
			// then name, followed by all other rows ordered by ort_vieworder descending then name.
			DataRow[] deptDrs = dt.Select(String.Format(@"orz_parent='{0}' AND orz_type=1", parentId), "orz_vieworder,orz_name");
			DataRow[] partDrs = dt.Select(String.Format(@"orz_parent='{0}' AND orz_type<>1", parentId), "ort_vieworder desc,orz_name");

			drs = deptDrs.Concat(partDrs).ToArray();
		}

		foreach (DataRow dr in drs)
		{
			Guid orzId = (Guid)dr["orz_id"];
			OrgzNodeType orzType = (OrgzNodeType)dr["orz_type"];
			Guid orzMemberId = (Guid)dr["orz_member_id"];
			string nodeName;
			if (orzType == OrgzNodeType.PART)
			{
				if (GlobalConfig.SchemaVersion < 725)
				{
					nodeName = (string)dr["orz_name"];
				}
				else
				{
					// A null orz_vieworder is shown as -1. For example, a part with order 3 named
					// Sales is labelled "[3] Sales" when the checkbox is on.
					int vieworder = McspUtil.IsNull(dr["orz_vieworder"], -1);
					nodeName = viewOrder ? String.Format("[{0}] {1}", vieworder, (string)dr["orz_name"]) : (string)dr["orz_name"];
				}
			}
			else
			{
				// Non-part rows are prefixed with ort_name and a space when it is present, giving
				// labels such as "title name".
				if (McspUtil.IsNull(dr["ort_name"]))
				{
					nodeName = (string)dr["orz_name"];
				}
				else
				{
					nodeName = (string)dr["ort_name"] + " " + (string)dr["orz_name"];
				}
			}

			// The name is HTML-encoded before it becomes the node text.
			RadTreeNode node = new RadTreeNode(Server.HtmlEncode(nodeName));
			node.Value = NodeInfo.CreateNodeInfo(orzType, orzId, orzMemberId);
			node.ImageUrl = GetImage(orzType);
			node.ContextMenuID = "";
			parentNode.Nodes.Add(node);

			//내부 부서면 재귀호출로 태우기.
			if (orzType == OrgzNodeType.PART)
			{
				// Only parts recurse, so member and external nodes are always leaves.
				LoadOrganization(dt, orzId, node);
			}
		}
	}

	/// <summary>
	/// 트리에 사용할 아이콘 이미지 결정
	/// </summary>
	/// <param name="orzType"></param>
	/// <returns></returns>
	private string GetImage(OrgzNodeType orzType)
	{
		// Only PART gets the part icon; every other type, including external members, gets the
		// member icon.
		switch (orzType)
		{
			case OrgzNodeType.PART:
				return "~/Images/Organization/Part.gif";
			default:
				return "~/Images/Organization/Member.gif";
		}
	}
	#endregion

	#region LoadMailAccounts
	private void LoadMailAccounts()
	{
		// An empty box means no filter. Otherwise the escaped text is wrapped in * wildcards, so
		// it matches anywhere in du_name.
		string filter = NameFilterTextBox.Text == "" ? "" : String.Format("du_name LIKE '*{0}*'", EscapeLikeValue(NameFilterTextBox.Text));

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet accountSet = Mcsp.McDomainUserSelectAll(conn, _domainId);
		// With an empty table nothing is added, and because items are only appended, callers must
		// clear the list first.
		if (accountSet.Tables[0].Rows.Count > 0)
		{
			DataView view = new DataView(accountSet.Tables[0],
				filter,
				"du_name",
				DataViewRowState.CurrentRows);

			foreach (DataRowView drv in view)
			{
				// Each item shows "name (userId)" and keeps du_id as text, which AddMember and
				// DeleteUser later parse back with new Guid.
				string text = String.Format("{0} ({1})", (string)drv["du_name"], (string)drv["du_userId"]);
				string value = drv["du_id"].ToString();
				MemberList.Items.Add(new ListItem(text, value));
			}
		}
	}

	/// <summary>
	/// Escapes text for a DataView LIKE expression. Wildcards and brackets are wrapped in brackets
	/// so they match literally, and a single quote is doubled so it stays inside the string
	/// literal. For example, a*b'c becomes a[*]b''c.
	/// </summary>
	private static string EscapeLikeValue(string value)
	{
		StringBuilder sb = new StringBuilder(value.Length);
		foreach (char ch in value)
		{
			switch (ch)
			{
				case '[':
				case ']':
				case '*':
				case '%':
					sb.Append('[').Append(ch).Append(']');
					break;
				case '\'':
					sb.Append("''");
					break;
				default:
					sb.Append(ch);
					break;
			}
		}
		return sb.ToString();
	}
	#endregion

	#region AjaxRequest (RadAjaxManager1_AjaxRequest) : 컨텍스트 메뉴 항목
	protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
	{
		// For MovePart and AddMemberToOrgz, args[1] and args[2] must be GUID strings, because new
		// Guid throws on any other format. Unknown commands are ignored.
		string[] args = e.Argument.Split(new char[] { '|' });
		switch (args[0])
		{
			case "Refresh":
				LoadOrganization();
				break;
			case "Delete":
				DeleteOrganization();
				break;
			case "AddMember":
				AddMember();
				break;
			case "AddPart":
				AddPart();
				break;
			case "NewPart":
				NewPart();
				break;
			case "NewExtMember":
				NewExtMember();
				break;
			case "DeleteUser":
				DeleteUser();
				break;
			case "AddMemberToOrgz":
				AddMemberToOrgz(new Guid(args[1]), new Guid(args[2]));
				break;
			case "RefreshNode":
				RefreshNode();
				break;
			case "MovePart":
				MovePart(new Guid(args[1]), new Guid(args[2]));
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 현재 선택된 OrgzTree node 삭제
	/// </summary>
	private void DeleteOrganization()
	{
		// All database deletes for the subtree share one transaction.
		if (OrgzTree.SelectedNode == null)
			return;

		SqlTransaction tran = null;
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			tran = conn.BeginTransaction();

			DeleteOrganization(conn, tran, OrgzTree.SelectedNode);

			// The focus target is read before Remove, while the node still has its siblings and
			// parent: the next sibling if there is one, otherwise the parent.
			RadTreeNode focusNode = OrgzTree.SelectedNode.Next;
			if (focusNode == null)
				focusNode = OrgzTree.SelectedNode.ParentNode;

			OrgzTree.SelectedNode.Remove();

			if (focusNode != null)
				focusNode.Selected = true;

			tran.Commit();

		}
		catch (SqlException)
		{
			if (tran != null)
				tran.Rollback();
		}
		finally
		{
			conn.Close();
		}
	}

	/// <summary>
	/// 선택된 노드 (호)의 타입(내부부서, 외부부서, 자동참조부서)에 따라 여타 정보 삭제하며 DFS. 끝난분기부터 삭제.
	/// </summary>
	/// <param name="conn"></param>
	/// <param name="tran"></param>
	/// <param name="delNode"></param>
	private void DeleteOrganization(SqlConnection conn, SqlTransaction tran, RadTreeNode delNode)
	{
		// Children are deleted before their parent, so rows go from the leaves upward. Tree nodes
		// are not removed during this recursion, so iterating Nodes stays valid.
		foreach (RadTreeNode subNode in delNode.Nodes) //재귀타고 Delete 한 후 아래에서 DELETE 대상 삭제하기.
		{
			DeleteOrganization(conn, tran, subNode);
		}

		NodeInfo info = new NodeInfo(delNode.Value);
		switch (info._orzType)
		{
			case OrgzNodeType.PART:
				// A part's access group is keyed by the part's own orz id, matching how
				// CreatePartNode inserts it.
				Mcsp.McAccessGroupDelete(conn, tran, info._orzId);	//(조직도와 1:1인 권한그룹)삭제
				break;
			case OrgzNodeType.MEMBER:		//내부부서에 속해있는 유저일 경우 권한 삭제
				// The member row is read to get the user id, and the code then walks up the
				// ancestors. The user's access is removed from each ancestor whose subtree holds
				// exactly one node for that user, which is this node. The walk stops at the first
				// ancestor that holds more, because every higher ancestor holds them too. For
				// example, with the user in both East and West under Sales, deleting East's node
				// removes access from East (count 1) and stops at Sales (count 2).
				DataSet pcSet = Mcsp.McOrganizationSelectById(conn, tran, info._orzId);
				if (pcSet.Tables[0].Rows.Count == 1)
				{
					DataRow dr = pcSet.Tables[0].Rows[0];
					Guid orzMemberId = (Guid)dr["orz_member_id"];

					for (RadTreeNode parent = delNode.ParentNode; parent != null; parent = parent.ParentNode)
					{
						int memberCount = GetMemberCount(parent, orzMemberId);
						if (memberCount != 1)
							break;

						NodeInfo parentInfo = new NodeInfo(parent.Value);
						Guid orzId = parentInfo._orzId;
						Mcsp.McAccessGroupUserDelete(conn, tran, orzId, orzMemberId);
					}
				}
				break;
			default:
				break;
		}

		// The organization row itself is deleted last, after the type-specific cleanup.
		Mcsp.McOrganizationDelete(conn, tran, info._orzId);
	}

	/// <summary>
	/// 하위 부서를 포함해 memberId 를 가진 멤버 노드 수를 셈
	/// </summary>
	/// <param name="parentNode"></param>
	/// <param name="memberId"></param>
	/// <returns></returns>
	int GetMemberCount(RadTreeNode parentNode, Guid memberId)
	{
		// Counts across the whole subtree, recursing into parts and comparing every non-part node
		// by its member id.
		int count = 0;

		foreach (RadTreeNode node in parentNode.Nodes)
		{
			NodeInfo info = new NodeInfo(node.Value);
			switch (info._orzType)
			{
				case OrgzNodeType.PART:
					count += GetMemberCount(node, memberId);
					break;
				default:
					if (info._memberId == memberId)
						count++;
					break;
			}
		}

		return count;
	}
	
	/// <summary>
	/// 선택된 노드 아래에 (PartTextBox.Text) 이름으로 내부 부서 추가 (PartAddButton)
	/// </summary>
	protected void AddPart()
	{
		Guid orzId;
		// Needs a selected node. The new part is inserted at index 0, so it shows first until the
		// next reload re-sorts it.
		string name = PartTextBox.Text.Trim();
		if (PartTextBox.Text != "")
		{
			// When the root is selected, its Guid.Empty id makes the new part top-level.
			Guid parentOrzId = new NodeInfo(OrgzTree.SelectedNode.Value)._orzId;
			if (CreatePartNode(name, parentOrzId, out orzId))
			{
				RadTreeNode node = new RadTreeNode(Server.HtmlEncode(name));
				node.Value = NodeInfo.CreateNodeInfo(OrgzNodeType.PART, orzId, Guid.Empty);
				node.ImageUrl = GetImage(OrgzNodeType.PART);

				OrgzTree.SelectedNode.Nodes.Insert(0, node);
				if (!OrgzTree.SelectedNode.Expanded)
					OrgzTree.SelectedNode.Expanded = true;

				PartTextBox.Text = "";
			}
		}
	}

	/// <summary>
	/// 선택된 노드 아래에 "새 부서"를 추가 (PartMenu menu -> newPart)
	/// </summary>
	protected void NewPart()
	{
		Guid orzId;
		// The selected node is the one the context menu was opened on. The new part is selected
		// and its parent is deselected, so follow-up menu actions target the new part.
		string name = "새 부서";
		RadTreeNode parentNode = OrgzTree.SelectedNode;		//트리node하나가 선택되어 있는 상태 (context menu 이벤트 이므로)
		Guid parentOrzId = new NodeInfo(parentNode.Value)._orzId;
		if (CreatePartNode(name, parentOrzId, out orzId))
		{
			RadTreeNode node = new RadTreeNode(Server.HtmlEncode(name));
			node.Value = NodeInfo.CreateNodeInfo(OrgzNodeType.PART, orzId, Guid.Empty);
			node.ImageUrl = GetImage(OrgzNodeType.PART);

			parentNode.Nodes.Insert(0, node);
			if (!parentNode.Expanded)
				parentNode.Expanded = true;
			node.Selected = true;
			parentNode.Selected = false;
		}
	}

	/// <summary>
	/// 선택된 노드 아래에 새로운 외부멤버를 추가 (PartMenu menu -> newExternalMember)
	/// </summary>
	protected void NewExtMember()
	{
		Guid orzId;
		string name = "새 외부 메일";
		RadTreeNode parentNode = OrgzTree.SelectedNode;
		Guid parentOrzId = new NodeInfo(parentNode.Value)._orzId;
		// Created with an empty address. The node stores the EXT_MEMBER type with Guid.Empty as
		// its member id, is appended at the end, and uses the member icon.
		if (CreateExternalMemberNode(name, "", parentOrzId, out orzId))
		{
			RadTreeNode node = new RadTreeNode(Server.HtmlEncode(name));
			node.Value = NodeInfo.CreateNodeInfo(OrgzNodeType.EXT_MEMBER, orzId, Guid.Empty);
			node.ImageUrl = GetImage(OrgzNodeType.MEMBER);

			OrgzTree.SelectedNode.Nodes.Add(node);
			if (!parentNode.Expanded)
				parentNode.Expanded = true;
			node.Selected = true;
			parentNode.Selected = false;
		}
	}

	/// <summary>
	/// 선택된 노드(부서(멤버 아님))에 MemberList.SelectedItem 정보 id를 가진 멤버 추가
	/// </summary>
	protected void AddMember()
	{
		// Only a part can receive members. Every selected list item is handled separately, with
		// its own lookup and transaction, so one failure does not stop the rest.
		if (MemberList.SelectedItem == null || OrgzTree.SelectedNode == null)
			return;

		Guid orzId;
		NodeInfo selectedInfo = new NodeInfo(OrgzTree.SelectedNode.Value);
		OrgzNodeType selectedOrzType = selectedInfo._orzType;
		Guid selectedOrzId = selectedInfo._orzId;

		if (selectedOrzType == OrgzNodeType.PART)
		{
			foreach (ListItem item in MemberList.Items)
			{
				if (item.Selected)
				{
					Guid memberId = new Guid(item.Value);

					SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
					DataSet pcSet = Mcsp.McDomainUserSelectById(conn, memberId);
					if (pcSet.Tables[0].Rows.Count == 1)
					{
						DataRow dr = pcSet.Tables[0].Rows[0];
						string name = (string)dr["du_name"];

						// A node is drawn only when the insert committed and returned a non-empty
						// id.
						if (CreateMemberNode(OrgzTree.SelectedNode, name, memberId, selectedOrzId, out orzId) && orzId != Guid.Empty)
						{
							RadTreeNode node = new RadTreeNode(Server.HtmlEncode(name));
							node.Value = NodeInfo.CreateNodeInfo(OrgzNodeType.MEMBER, orzId, memberId);
							node.ImageUrl = GetImage(OrgzNodeType.MEMBER);

							OrgzTree.SelectedNode.Nodes.Add(node);
							if (!OrgzTree.SelectedNode.Expanded)
								OrgzTree.SelectedNode.Expanded = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// JS 로 I/F : 내부부서 하나 선택, 선택 유저 멤버 추가
	/// </summary>
	/// <param name="orgzPartId">내부부서만 선택(external, reference 제외)</param>
	/// <param name="memberId"></param>
	protected void AddMemberToOrgz(Guid orgzPartId, Guid memberId)
	{
		// Finds the target by rebuilding its exact Value string. Parts are always encoded with
		// Guid.Empty as the member id, so this matches the string LoadOrganization set, and a
		// Guid.Empty part id finds the root.
		RadTreeNode selectedNode = OrgzTree.FindNodeByValue(NodeInfo.CreateNodeInfo(OrgzNodeType.PART, orgzPartId, Guid.Empty));
		if (selectedNode == null)
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet pcSet = Mcsp.McDomainUserSelectById(conn, memberId);
		if (pcSet.Tables[0].Rows.Count == 1)
		{
			Guid orzId;
			DataRow dr = pcSet.Tables[0].Rows[0];
			string name = (string)dr["du_name"];

			if (CreateMemberNode(selectedNode, name, memberId, orgzPartId, out orzId) && orzId != Guid.Empty)
			{
				RadTreeNode node = new RadTreeNode(Server.HtmlEncode(name));
				node.Value = NodeInfo.CreateNodeInfo(OrgzNodeType.MEMBER, orzId, memberId);
				node.ImageUrl = GetImage(OrgzNodeType.MEMBER);

				selectedNode.Nodes.Add(node);
				if (!selectedNode.Expanded)
					selectedNode.Expanded = true;
			}
		}
	}

	/// <summary>
	/// 이미 있는 부서 이동 처리하기 JS I/F
	/// </summary>
	/// <param name="movOrzId"></param>
	/// <param name="parentOrzId"></param>
	private void MovePart(Guid movOrzId, Guid parentOrzId)
	{
		// After the parent is updated, the whole tree is rebuilt from the database, and the moved
		// part is then selected with its ancestors expanded.
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			Mcsp.McOrganizationUpdate(conn, null, movOrzId, SqlString.Null, parentOrzId);
		}
		finally
		{
			conn.Close();
		}

		LoadOrganization();

		FindAndSelectNode(OrgzTree.Nodes, movOrzId);
	}

	/// <summary>
	/// 외부메일 삭제하는데 사용하지 못함.(isExtarnal 혹은 대등한 조건이 없어서 관리자가 이메일 주소를 보지 않는 한)
	/// </summary>
	protected void DeleteUser() //MemberList 에서 선택된 항목 DELETE
	{
		// Deletes domain user accounts, not tree nodes. One connection is reused and opened and
		// closed once per selected item, and the list is not refreshed here.
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		foreach (ListItem item in MemberList.Items)
		{
			if (item.Selected)
			{
				Guid memberId = new Guid(item.Value);
				try
				{
					conn.Open();
					Mcsp.McDomainUserDelete(conn, memberId);
				}
				finally
				{
					conn.Close();
				}
			}
		}
	}
	#endregion

	#region insert, drawing
	/// <summary>
	/// 신규 내부 부서 추가 (insert db)
	/// </summary>
	/// <param name="name"></param>
	/// <param name="parentId"></param>
	/// <param name="orzId"></param>
	/// <returns></returns>
	private bool CreatePartNode(string name, Guid parentId, out Guid orzId)
	{
		// The organization row and its access group are inserted in one transaction, so both exist
		// or neither does. If the group insert fails, orzId may still hold the rolled-back id, so
		// callers must check the return value.
		bool ret = false;

		orzId = Guid.Empty;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction tran = null;
		try
		{
			conn.Open();
			tran = conn.BeginTransaction();
			orzId = Mcsp.McOrganizationInsert(conn, tran, _orId, name, (int)OrgzNodeType.PART, Guid.Empty, parentId);
			// The access group is created for the new orz id, which is the key DeleteOrganization
			// later removes it by.
			Mcsp.McAccessGroupInsertByOrgz(conn, tran, _domainId, orzId, name, McRes.OrgzAccGroupDesc);
			tran.Commit();
			ret = true;
		}
		catch (SqlException)
		{
			if (tran != null)
				tran.Rollback();
		}
		finally
		{
			conn.Close();
		}

		return ret;
	}

	/// <summary>
	/// 신규 일반 멤버 추가 (insert)
	/// </summary>
	/// <param name="parentNode">권한그룹에 멤버 넣기</param>
	/// <param name="name">멤버 이름</param>
	/// <param name="memberId"></param>
	/// <param name="parentId"></param>
	/// <param name="orzId"></param>
	/// <returns></returns>
	private bool CreateMemberNode(RadTreeNode parentNode, string name, Guid memberId, Guid parentId, out Guid orzId)
	{
		bool ret = false;

		orzId = Guid.Empty;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction tran = null;
		try
		{
			conn.Open();
			tran = conn.BeginTransaction();
			orzId = Mcsp.McOrganizationInsert(conn, tran, _orId, name, (int)OrgzNodeType.MEMBER, memberId, parentId);
			
			// Walks from the target part up to the root, adding the user to each part's access
			// group; the root is skipped because its id is Guid.Empty. For example, adding a user
			// to East under Sales inserts them into both the East and Sales groups, which is the
			// walk DeleteOrganization reverses.
			for (RadTreeNode node = parentNode; node != null; node = node.ParentNode)
			{
				NodeInfo parentInfo = new NodeInfo(node.Value);
				Guid parentOrzId = parentInfo._orzId;
				if (parentOrzId != Guid.Empty)
				{
					Mcsp.McAccessGroupUserInsert(conn, tran, parentOrzId, memberId);
				}
			}

			tran.Commit();
			ret = true;
		}
		catch (SqlException)
		{
			if (tran != null)
				tran.Rollback();
		}
		finally
		{
			conn.Close();
		}

		return ret;
	}

	/// <summary>
	/// 신규 외부 멤버 추가 (insert)
	/// </summary>
	/// <param name="name"></param>
	/// <param name="extMailAddr"></param>
	/// <param name="parentId"></param>
	/// <param name="orzId"></param>
	/// <returns></returns>
	private bool CreateExternalMemberNode(string name, string extMailAddr, Guid parentId, out Guid orzId)
	{
		bool ret = false;

		orzId = Guid.Empty;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction tran = null;
		try
		{
			conn.Open();
			// No transaction is begun; the null transaction is passed through for this single
			// insert, and a SqlException just yields false.
			orzId = Mcsp.McOrganizationInsert4External(conn, tran, _orId, name, extMailAddr, parentId);
			ret = true;
		}
		catch (SqlException)
		{
		}
		finally
		{
			conn.Close();
		}

		return ret;
	}

	private void RefreshNode()
	{
		if (OrgzTree.SelectedNode == null)
			return;

		// Rebuilds the level of the selected node: its parent's children are cleared and reloaded
		// from a fresh query, so the selected node itself is recreated.
		RadTreeNode parentNode = OrgzTree.SelectedNode.ParentNode;
		parentNode.Nodes.Clear();
		NodeInfo info = new NodeInfo(parentNode.Value);

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet pcSet = Mcsp.McOrganizationSelectByOrId2(conn, _orId);
		DataTable pcDt = pcSet.Tables[0];
		pcDt.PrimaryKey = new DataColumn[2] { pcDt.Columns["orz_parent"], pcDt.Columns["orz_id"] };
		Guid parentId = info._orzId;
		LoadOrganization(pcDt, parentId, parentNode);
	}
	#endregion

	#region util : FindAndSelectNode
	/// <summary>
	/// findOrzId 의 id를 외부 이동으로 찾아 선택함. 재귀호출로 하면서 상위부분도 적절히 펼침 처리..
	/// </summary>
	/// <param name="nodes"></param>
	/// <param name="findOrzId"></param>
	private void FindAndSelectNode(RadTreeNodeCollection nodes, Guid findOrzId)
	{
		// Depth-first search. The break only ends the current level, and ids are matched against
		// each node's orz id, so Guid.Empty selects the root.
		foreach (RadTreeNode node in nodes)
		{
			NodeInfo info = new NodeInfo(node.Value);
			Guid orzId = info._orzId;

			if (orzId == findOrzId)
			{
				node.Selected = true;
				for (RadTreeNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
					parent.Expanded = true;
				break;
			}

			FindAndSelectNode(node.Nodes, findOrzId);
		}
	}
	#endregion

	#region sendmailreferer
	private bool UseSendMailReferer()
	{
		//자동 참조메일 사용설정확인
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		string value;
		try
		{
			conn.Open();
			// The value is compared exactly against lowercase "true", so any other spelling or
			// casing disables the feature.
			Mcsp.McGlobalConfigGetValue(conn, "UseSendMailReferer", out value);
		}
		finally
		{
			conn.Close();
		}
		
		if ( value == "true")
		{
			return true;
		}

		return false;
	}
	#endregion

	#region NodeInfo
	/// <summary>
	/// Encodes and decodes the type|orzId|memberId string kept in each tree node's Value. A string
	/// without exactly three fields leaves every field at its default, meaning the type's zero
	/// value and Guid.Empty ids.
	/// </summary>
	public class NodeInfo
	{
		public OrgzNodeType _orzType;
		public Guid _orzId;
		public Guid _memberId;

		public NodeInfo(string infoStr)
		{
			string[] fields = infoStr.Split(new char[] { '|' });
			if (fields.Length == 3)
			{
				_orzType = (OrgzNodeType)Int32.Parse(fields[0]);
				_orzId = new Guid(fields[1]);
				_memberId = new Guid(fields[2]);
			}
		}

		public static string CreateNodeInfo(OrgzNodeType orzType, Guid orzId, Guid memberId)
		{
			// Guids are written in their default hyphenated format, which the constructor parses
			// back unchanged.
			return String.Format("{0}|{1}|{2}", ((int)orzType), orzId, memberId);
		}
	}
	#endregion
}
