/*
 * Lets an administrator create or edit an access group of a domain by moving domain users between
 * two list boxes and saving the result in one database transaction. Page_Load reads the domain,
 * group and new flag from the request and fills the lists only on first load. The add and remove
 * handlers then move items between the lists, tagging each value with a one-letter marker before
 * the user id. Apply rechecks permission and hands off to the create or update method, which turn
 * those markers into inserts and deletes, log the action and redirect to the list page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;

using Telerik.Web.UI;

using TABS.MailCarrier.StgBase;

public class Domain_Access_AccessGroupConfig : System.Web.UI.Page
{
	protected RadScriptManager RadScriptManager1;
	protected Label TitleLabel;
	protected Localize Localize1;
	protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
	protected RadTab Tab1;
	protected RadTabStrip RadTabStrip1;
	protected Localize Localize2;
	protected Localize Localize3;
	protected Localize Localize4;
	protected TextBox NameTextBox;
	protected RequiredFieldValidator RequiredFieldValidator1;
	protected Label ErrorLabel;
	protected Localize Localize5;
	protected TextBox DescTextBox;
	protected Localize Localize6;
	protected Localize Localize7;
	protected ListBox GroupListBox;
	protected Button AddButton;
	protected Button DelButton;
	protected ListBox UserListBox;
	protected RadAjaxPanel RadAjaxPanel1;
	protected RadPageView PageView1;
	protected RadMultiPage RadMultiPage1;
	protected Button ApplyButton;
	protected Button GoListButton;
	protected HtmlForm form1;

	/// <summary>
	/// The three fields are re-read on every request, postbacks included, because Apply needs them.
	/// The lists are filled only on first load, so the markers set by the add and remove handlers
	/// are still there when Apply runs.
	/// </summary>
	protected void Page_Load(object sender, EventArgs e)
	{
		_newAg = WebParam.GetStrParamValue("new") == "true";
		_domainId = WebParam.GetGuidParamValue("domain");
		_groupId = WebParam.GetGuidParamValue("group");

		if (!IsPostBack)
		{
			// 도메인 관리자 처리
			if (!CanManageDomain())
			{
				// Without permission, Apply is disabled and both lists stay empty.
				ApplyButton.Enabled = false;
				return;
			}

			if (_newAg)
				SetNewAccessGroup();
			else
				LoadAccessGroup();
		}
	}

	/// <summary>
	/// CurrentCulture needs CreateSpecificCulture because a neutral culture name such as "en"
	/// cannot drive number and date formatting, while CurrentUICulture accepts a neutral one.
	/// </summary>
	protected override void InitializeCulture()
	{
		String selectedLanguage = WebUser.CurrentUser.UiLanguage;
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
		base.InitializeCulture();
	}

	/// <summary>
	/// A new group starts with no members, so every domain user goes into the available list with
	/// the unchanged marker 'N'.
	/// </summary>
	private void SetNewAccessGroup()
	{
		SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Mcsp.McDomainUserSelectAll(sqlConnection, _domainId);

		foreach (DataRow row in ds.Tables[0].Rows)
		{
			string strID = string.Format("{0} ({1})", (string)row["du_userid"], (string)row["du_name"]);
			string value = "N" + row["du_id"].ToString();

			UserListBox.Items.Add(new ListItem(strID, value));
		}
	}

	private void LoadAccessGroup()
	{
		SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds;
		ds = Mcsp.McAccessGroupSelectById(sqlConnection, _groupId);
		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow row = ds.Tables[0].Rows[0];
			NameTextBox.Text = (string)row["ag_name"];
			DescTextBox.Text = (string)row["ag_desc"];
			// The group type decides below which controls stay editable.
			Mcsp.AccessGroupType type = (Mcsp.AccessGroupType)row["ag_type"];

			DataSet dsGroupUser = Mcsp.McAccessGroupUserSelectByGroup(sqlConnection, _groupId, _domainId);
			foreach (DataRow groupUserRow in dsGroupUser.Tables[0].Rows)
			{
				string strID = string.Format("{0} ({1})", (string)groupUserRow["du_userid"], (string)groupUserRow["du_name"]);
				string value = "N" + groupUserRow["du_id"].ToString();

				GroupListBox.Items.Add(new ListItem(strID, value));
			}

			DataTable dtGroupUser = dsGroupUser.Tables[0];
			// The filter below finds domain users who are already members, so the available list
			// shows only non-members.
			dtGroupUser.PrimaryKey = new DataColumn[] { dtGroupUser.Columns["du_id"] };

			ds = Mcsp.McDomainUserSelectAll(sqlConnection, _domainId);
			foreach (DataRow domainUserRow in ds.Tables[0].Rows)
			{
				DataRow[] targetRows = dtGroupUser.Select(string.Format(@"du_id='{0}'", domainUserRow["du_id"].ToString()));
				// An empty match means the user is not in the group.
				if (targetRows.GetLength(0) == 0)
				{
					string strID = string.Format("{0} ({1})", (string)domainUserRow["du_userid"], (string)domainUserRow["du_name"]);
					string value = "N" + domainUserRow["du_id"].ToString();

					UserListBox.Items.Add(new ListItem(strID, value));
				}
			}

			// Only Individual groups may be renamed or redescribed.
			if (type != Mcsp.AccessGroupType.Individual)
			{
				NameTextBox.Enabled = false;
				DescTextBox.Enabled = false;
			}

			// Users other than a system admin may change membership only in Individual groups.
			if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin &&
				type != Mcsp.AccessGroupType.Individual)
			{
				AddButton.Enabled = false;
				DelButton.Enabled = false;
				ApplyButton.Enabled = false;
				GroupListBox.Enabled = false;
				UserListBox.Enabled = false;
			}

			// A FULL group is locked even for a system admin.
			if (type == Mcsp.AccessGroupType.FULL)
			{
				AddButton.Enabled = false;
				DelButton.Enabled = false;
				ApplyButton.Enabled = false;
				GroupListBox.Enabled = false;
				UserListBox.Enabled = false;
			}
		}
	}

	protected void AddButton_Click(object sender, EventArgs e)
	{
		if (UserListBox.SelectedIndex != -1)
		{
			List<int> delIndex = new List<int>();

			for (int i = 0; i < UserListBox.Items.Count; i++)
			{
				ListItem item = UserListBox.Items[i];
				if (item.Selected)
				{
					// 추가대상은 'A'; a member taken out and put back stays as it was ('N')
					string value = (item.Value[0] == 'D' ? "N" : "A") + item.Value.Substring(1);
					ListItem newItem = new ListItem(item.Text, value);
					GroupListBox.Items.Add(newItem);

					delIndex.Add(i);
				}
			}

			// Indexes are removed from highest to lowest so earlier removals don't shift later
			// ones. With items 1 and 3 selected, removing 1 first would move item 3 to index 2.
			delIndex.Reverse();
			foreach (int d in delIndex)
				UserListBox.Items.RemoveAt(d);
		}
	}

	protected void DelButton_Click(object sender, EventArgs e)
	{
		if (GroupListBox.SelectedIndex != -1)
		{
			List<int> delIndex = new List<int>();

			for (int i = 0; i < GroupListBox.Items.Count; i++)
			{
				ListItem item = GroupListBox.Items[i];
				if (item.Selected)
				{
					// 삭제대상은 'D'; an account put in and taken out again is no change ('N')
					string value = (item.Value[0] == 'A' ? "N" : "D") + item.Value.Substring(1);
					ListItem newItem = new ListItem(item.Text, value);
					UserListBox.Items.Add(newItem);

					delIndex.Add(i);
				}
			}

			delIndex.Reverse();
			foreach (int d in delIndex)
				GroupListBox.Items.RemoveAt(d);
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		// Permission is checked again on postback, since the page's disabled Apply button alone
		// does not stop the event.
		if (!CanManageDomain())
			return;
		if (_newAg)
			CreateNewAccessGroup();
		else
			UpdateAccessGroup();
	}

	protected void CreateNewAccessGroup()
	{
		SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction sqlTran = null;

		try
		{
			sqlConnection.Open();
			sqlTran = sqlConnection.BeginTransaction();

			// MC_ACCESS_GROUP
			Guid agId = Mcsp.McAccessGroupInsert(sqlConnection, sqlTran, _domainId, NameTextBox.Text, DescTextBox.Text);

			// MC_ACCESS_GROUP_USER
			foreach (ListItem item in GroupListBox.Items)
				Mcsp.McAccessGroupUserInsert(sqlConnection, sqlTran, agId, new Guid(item.Value.Substring(1)));

			sqlTran.Commit();

			// 작업 로깅
			Mcsp.McAdminAccessLogInsert(sqlConnection, null,
				WebUtil.GetClientIP(),
				WebUser.CurrentUser.UserId,
				9, //보안 그룹 생성
				string.Format("보안 그룹 생성: {0}/{1}({2})",
					NameTextBox.Text,
					WebUtil.GetDomainName(_domainId),
					agId)
			);

			GotoListPage();
		}
		catch (SqlException)
		{
			if (sqlTran != null)
				sqlTran.Rollback();

			SetErrorLabel(Resources.ErrorMsg.AccessGroupCreateFail);
		}
		finally
		{
			sqlConnection.Close();
		}
	}

	protected void UpdateAccessGroup()
	{
		SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction sqlTran = null;

		try
		{
			sqlConnection.Open();
			sqlTran = sqlConnection.BeginTransaction();

			// MC_ACCESS_GROUP
			Mcsp.McAccessGroupUpdate(sqlConnection, sqlTran, _groupId, NameTextBox.Text, DescTextBox.Text);

			// MC_ACCESS_GROUP_USER
			foreach (ListItem item in UserListBox.Items)
			{
				if (item.Value[0] == 'D') // 삭제대상
					Mcsp.McAccessGroupUserDelete(sqlConnection, sqlTran, _groupId, new Guid(item.Value.Substring(1)));
			}

			// Only users added this session ('A') are inserted; existing members keep 'N' and are
			// skipped.
			foreach (ListItem item in GroupListBox.Items)
			{
				if (item.Value[0] == 'A') // 추가대상
					Mcsp.McAccessGroupUserInsert(sqlConnection, sqlTran, _groupId, new Guid(item.Value.Substring(1)));
			}

			sqlTran.Commit();

			// 작업 로깅
			Mcsp.McAdminAccessLogInsert(sqlConnection, null,
				WebUtil.GetClientIP(),
				WebUser.CurrentUser.UserId,
				9,
				string.Format("보안 그룹 수정: {0}/{1}({2})",
					NameTextBox.Text,
					WebUtil.GetDomainName(_domainId),
					_groupId)
			);

			GotoListPage();
		}
		catch (SqlException)
		{
			if (sqlTran != null)
				sqlTran.Rollback();

			SetErrorLabel(Resources.ErrorMsg.AccessGroupCreateFail);
		}
		finally
		{
			sqlConnection.Close();
		}
	}

	protected void GoListButton_Click(object sender, EventArgs e)
	{
		GotoListPage();
	}

	/// <summary>
	/// Only a DomainAdmin can be refused: false when their own domain differs from the requested
	/// one, or when McDomainOwnsObject reports the group is not in the domain. The ownership query
	/// is skipped when the domains differ. Every other group type gets true.
	/// </summary>
	private bool CanManageDomain()
	{
		WebUser.AdminInfo admin = WebUser.CurrentUser;
		return !(admin.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
			(admin.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _groupId)));
	}

	private void SetErrorLabel(string text)
	{
		ErrorLabel.Visible = true;
		ErrorLabel.Text = text;
	}

	/// <summary>
	/// The redirect returns to the group list of the same domain and ends processing of the current
	/// request.
	/// </summary>
	private void GotoListPage()
	{
		Response.Redirect("AccessGroupList.aspx?value=" + _domainId.ToString());
	}

	/// <summary>
	/// Set when the "new" request parameter is exactly "true"; chooses between create and update.
	/// </summary>
	protected bool _newAg;
	protected Guid _domainId;
	protected Guid _groupId;
}
