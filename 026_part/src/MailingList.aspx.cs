/*
 * Shows a domain's mailing lists in a Telerik RadGrid and lets an administrator delete them.
 * Page_Load sets the shared _domainId (from "value") and _page fields before the grid handlers use
 * them. Both handlers do nothing when a domain administrator targets a domain other than their
 * own. Binding shortens each row's member list, and deletion removes the list, logs it, then
 * removes its LDAP entry.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;

using TABS.MailCarrier.StgBase;

public partial class Domain_Mailing_MailingList : Page
{
	#region Page Property Member
	protected Guid  _domainId;
	protected int   _page;
	#endregion

	#region Page life cycle event

	protected override void InitializeCulture()
	{
		string lang = WebUser.CurrentUser.UiLanguage;

		// CreateSpecificCulture accepts a neutral name such as "ko" and maps it to a specific
		// culture, which formatting needs; the UI culture may stay neutral.
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);

		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// use querystring parameter first
		_domainId = WebParam.GetGuidParamValue("value");
		// The page index defaults to 0 when the parameter is absent.
		_page     = WebParam.GetIntParamValue("page", 0);

		if (this.IsPostBack == false)
		{
			// The query-string page is applied only on the first request, so paging done by
			// postbacks is not reset.
			this.MailingGrid.CurrentPageIndex = _page;
		}
	}

	#endregion

	#region RadGrid Event Handlers

	protected void MailingGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		WebUser.AdminInfo  info = WebUser.CurrentUser;

		if (info.GroupType == Mcsp.AccessGroupType.DomainAdmin && info.DmId != _domainId)
		{
			// ChannelUser 에서 다른 도메인 정보를 참조 하려 하는 경우
			// 정상적인 경우는 발생하지 않는 상태이므로 처리 할 필요없음
			return;
		}

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet       ds   = Mcsp.McMailingListSelectAll(conn, _domainId);

		MailingGrid.DataSource = ds;
	}

	protected void MailingGrid_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
	{
		if (e.Item is Telerik.Web.UI.GridDataItem)
		{
			Telerik.Web.UI.GridDataItem dataItem = e.Item as Telerik.Web.UI.GridDataItem;

			StringBuilder strData = new StringBuilder(128);

			string[] users = dataItem["ml_list"].Text.Split(';');

			// The last split element is skipped because the list ends with ';'. For "a;b;c;d;e;f;"
			// this shows "a,b,c,d,...".
			for (int i = 0; i < users.GetLength(0) - 1; i++)
			{
				if (i > 3)
				{
					strData.Append(',');
					strData.Append("...");
					break;
				}

				if (i > 0)
				{
					strData.Append(',');
				}

				strData.Append(users[i]);
			}

			dataItem["ml_list"].Text = strData.ToString();
		}
	}

	protected void MailingGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
	{
		WebUser.AdminInfo  info = WebUser.CurrentUser;

		if (info.GroupType == Mcsp.AccessGroupType.DomainAdmin && info.DmId != _domainId)
		{
			// ChannelUser 에서 다른 도메인 정보를 변경 하려 하는 경우
			return;
		}

		// ItemIndex selects this row's keys in DataKeyValues.
		int  index = e.Item.ItemIndex;

		// datakey 에서 정보를 얻어 온다.
		Guid   mlId  = (Guid)e.Item.OwnerTableView.DataKeyValues[index]["ml_id"];
		string mlMail= (string)e.Item.OwnerTableView.DataKeyValues[index]["ml_mailId"];

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			// The delete, log and LDAP steps run in order, and the finally block closes the
			// connection even if one of them throws.
			conn.Open();

			// delete mailing list
			Mcsp.McMailingListDelete(conn, mlId);

			// log
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId
				, 9, String.Format("메일링 삭제: {0}@{1}({2})", mlMail, WebUtil.GetDomainName(_domainId), mlId));

			// ldap info
			TABS.MailCarrier.AuxLib.LdapConnector ldapConn = new TABS.MailCarrier.AuxLib.LdapConnector(GlobalConfig.ConnString, _domainId);
			ldapConn.DeleteUser(mlMail);
		}
		finally
		{
			conn.Close();
		}
	}
	
	#endregion
}
