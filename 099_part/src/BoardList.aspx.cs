/*
 * Lists the shared boards owned by one domain in a Telerik grid and lets the admin delete them.
 * Page_Load reads the domain id and starting page from request parameters, and the grid handlers
 * then use that id. NeedDataSource loads the domain's boards. DeleteCommand removes one board and
 * writes an admin access log entry.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.WebSDK.Board;

public class Domain_Board_BoardList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
	protected System.Web.UI.WebControls.Image Image1;
	protected Localize Localize1;
	protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
	protected Telerik.Web.UI.RadGrid BoardGrid;
	protected Button NewButton;
	protected HtmlForm form1;

	protected Guid _domainId;
	protected int  _page;
	protected new System.Web.Profile.DefaultProfile Profile {
		get {
			return (System.Web.Profile.DefaultProfile) Context.Profile;
		}
	}
	protected new ASP.global_asax ApplicationInstance
	{
		get {
			return (ASP.global_asax) Context.ApplicationInstance;
		}
	}

	/// <summary>
	/// The culture comes from the signed-in admin's UI language. CreateSpecificCulture turns a
	/// neutral language into a specific culture, so dates and numbers can be formatted.
	/// </summary>
	protected override void InitializeCulture()
	{
		string uiLanguage = WebUser.CurrentUser.UiLanguage;
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(uiLanguage);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(uiLanguage);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		_domainId		= WebParam.GetGuidParamValue("value");
		_page			= WebParam.GetIntParamValue("page", 0);

		// The page index is applied only on the first request. On postbacks the grid keeps its own
		// paging state.
		if (!IsPostBack)
		{
			BoardGrid.CurrentPageIndex = _page;
		}
	}

	protected void BoardGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
		// A domain admin sees only their own domain. For any other domain this returns without a
		// data source, so the grid shows nothing.
		if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && adminInfo.DmId != _domainId)
			return;

		SqlConnection conn	= new SqlConnection(GlobalConfig.ConnString);
		DataSet       ds	= Mcsp.McRsBoardSelectByOwner(conn, _domainId);

		BoardGrid.DataSource = ds;

		if (GlobalConfig.GetAppValue("DownloadBoardList", "false") == "true")
		{
			// The column at position 7 appears only when the setting is exactly "true".
			BoardGrid.MasterTableView.Columns[7].Visible = true;
		}
	}

	protected void BoardGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
	{
		int         rowIndex	= e.Item.ItemIndex;
		// The values are read by row index from DataKeyValues, so the grid's key names must
		// include b_id and b_name.
		Guid        boardId		= (Guid)   ((Hashtable) e.Item.OwnerTableView.DataKeyValues[rowIndex])["b_id"];
		String      boardName	= (string) ((Hashtable) e.Item.OwnerTableView.DataKeyValues[rowIndex])["b_name"];
		SqlConnection conn		= new SqlConnection(GlobalConfig.ConnString);

		try
		{
			// The log entry is written only after the delete succeeds. The finally block closes
			// the connection either way.
			conn.Open();
			Mcsp.McRsBoardDelete(conn, boardId);
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9
				, string.Format("공유 게시판 삭제: {0}/{1}({2})", boardName, WebUtil.GetDomainName(_domainId), boardId));
		}
		finally
		{
			conn.Close();
		}
	}
	protected string GetBoardType(Board.BoardType boardType)
	{
		string strBoardType = "";
		// Any board type other than these two gives an empty string.
		switch(boardType)
		{
			case Board.BoardType.General:
				strBoardType = Resources.McRes.GeneralBoard;
				break;
			case Board.BoardType.Inquiry:
				strBoardType = Resources.McRes.InquiryBoard;
				break;
		}
		return strBoardType;
	}
	protected string GetBoardUsage(long usedSize)
	{
		// 1,572,864 bytes is 1.5 MB.
		return string.Format("{0:F1} MB", usedSize / (1024.0 * 1024.0));
	}
}
