/*
 * Shows an ASP.NET page listing the approval templates of the domain given in the "value" query
 * parameter, in a RadGrid. The thread culture is set from the current user's UI language before
 * the page loads. Page_Load stores the domain id in _domainId, which the grid handlers and the
 * edit-link builder then read. Deleting a row removes the template and writes an admin access log
 * entry on the same open connection. The helper methods format individual grid cells.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;

using Telerik.Web.UI;
using TABS.MailCarrier.StgBase;

//-------------------------------------------------------------------------
// 결재 작업자 템플릿 목록
//-------------------------------------------------------------------------

public class Domain_Approval_TemplateList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	protected HtmlHead Head1;
	protected RadScriptManager RadScriptManager1;
	protected Localize Localize1;
	protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
	protected Localize Localize2;
	protected Localize Localize3;
	protected RadGrid ApvTemplateGrid;
	protected RadCodeBlock RadCodeBlock1;
	protected Button NewButton;
	protected RadAjaxManager RadAjaxManager1;
	protected HtmlForm form1;

	protected System.Web.Profile.DefaultProfile Profile
	{
		get
		{
			return (System.Web.Profile.DefaultProfile) this.Context.Profile;
		}
	}

	protected ASP.global_asax ApplicationInstance
	{
		get
		{
			return (ASP.global_asax) this.Context.ApplicationInstance;
		}
	}

	protected override void InitializeCulture()
	{
		String cultureName = WebUser.CurrentUser.UiLanguage;

		// The formatting culture needs a specific culture, so the user's language is passed to
		// CreateSpecificCulture, while the UI culture takes the name as given.
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture( cultureName );
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo( cultureName );

		base.InitializeCulture();
	}

	protected Guid _domainId;

	protected void Page_Load( object sender, EventArgs e )
	{
		_domainId = WebParam.GetGuidParamValue( "value" );
	}

	protected void ApvTemplateGrid_NeedDataSource( object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e )
	{
		WebUser.AdminInfo userInfo = WebUser.CurrentUser;

		// A domain admin may only list their own domain; returning without setting DataSource
		// leaves the grid empty. Other group types always get the requested domain.
		if( userInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && userInfo.DmId != _domainId )
			return;

		SqlConnection conn = new SqlConnection( GlobalConfig.ConnString );

		DataSet ds = Mcsp.ApvTemplateSelectAll( conn, _domainId );
		ApvTemplateGrid.DataSource = ds;
	}

	#region 목록 관련

	protected void ApvTemplateGrid_DeleteCommand( object source, Telerik.Web.UI.GridCommandEventArgs e )
	{
		int itemIndex = e.Item.ItemIndex;

		// Both keys must be listed in the grid's DataKeyNames, or the casts fail.
		Guid template = (Guid) e.Item.OwnerTableView.DataKeyValues[itemIndex]["apt_id"];
		string code = (string) e.Item.OwnerTableView.DataKeyValues[itemIndex]["apt_code"];

		SqlConnection conn = new SqlConnection( GlobalConfig.ConnString );

		try
		{
			conn.Open();

			// The log entry is written only if the delete call returns without throwing; finally
			// closes the connection either way.
			Mcsp.ApvTemplateDelete( conn, null, template );

			Mcsp.McAdminAccessLogInsert( conn, null,
				WebUtil.GetClientIP(),
				WebUser.CurrentUser.UserId,
				9,
				string.Format( "결재 템플릿 삭제: {0}/{1}", code, WebUtil.GetDomainName( _domainId ) ) );
		}
		finally
		{
			conn.Close();
		}
	}

	protected string GetKeepDays( int keepDays )
	{
		// Integer division turns days into whole years: 730 gives "2", 400 gives "1", 364 gives
		// "0". Zero or negative days use the KeepDay2 text.
		if( keepDays > 0 )
			return string.Format( GetLocalResourceObject( "KeepDay1" ).ToString(), (keepDays / 365).ToString() );
		else
			return GetLocalResourceObject( "KeepDay2" ).ToString();	// 무한 보존
	}

	protected string GetTemplateEdit( Guid templateId, string name )
	{
		// Only the name is HTML-encoded; both ids are Guids.
		return string.Format( "<a href='TemplateEdit.aspx?new=false&template={0}&domain={1}'>{2}</a>",
			templateId, _domainId, HttpUtility.HtmlEncode( name ) );
	}

	protected string GetTemplateApply( object flag )
	{
		int value = McspUtil.IsNull( flag, 0 );

		// Only bit 0 matters: a flag of 3 gives "X", and 2 gives "O". A value IsNull maps to 0
		// also gives "O".
		if( (value & 0x00000001) > 0 )
			return "X";
		else
			return "O";
	}

	#endregion
}
