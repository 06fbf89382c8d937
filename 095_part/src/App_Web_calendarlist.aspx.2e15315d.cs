/*
 * Shows the calendars owned by one domain in a paged grid and lets the user delete them, logging
 * each deletion. InitializeCulture sets the thread cultures from the current user's language.
 * Page_Init may add an order column. Page_Load then reads the domain id and start page from
 * request parameters. The grid's NeedDataSource and DeleteCommand handlers both use that domain
 * id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using Telerik.Web.UI;

using TABS.MailCarrier.StgBase;

public class Domain_Calendar_CalendarList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected RadGrid CalendarGrid;
    protected System.Web.UI.WebControls.Button NewButton;
    protected System.Web.UI.WebControls.Button EditButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Read from the "value" parameter on every request. It filters the grid query and is part of
    /// the delete log text.
    /// </summary>
    protected System.Guid _domainId;
    protected int _page;

    new protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    new protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral language into a specific culture, which formatting
        // needs. The UI culture keeps the language exactly as given.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
		_domainId = WebParam.GetGuidParamValue("value");
        _page = WebParam.GetIntParamValue("page", 0);

        if (!IsPostBack)
        {
            // This runs only on the first load, so the grid's own paging on postbacks is not reset
            // to the parameter's value.
            this.CalendarGrid.CurrentPageIndex = _page;
        }
	}

    protected void Page_Init(object sender, System.EventArgs e)
    {
        // Page_Init runs on every request, postbacks included, so the column is rebuilt each time.
        // AddAt(0) makes it the first column.
        if (GlobalConfig.SchemaVersion >= 715)
        {
            // c_order
            GridBoundColumn gc = new GridBoundColumn();
            
            gc.DataField = "c_order";
            gc.HeaderText = this.GetLocalResourceObject("DisplayOrder").ToString();
            gc.AllowSorting = true;
            gc.HeaderStyle.Width = System.Web.UI.WebControls.Unit.Pixel(120);
            gc.HeaderStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
            gc.ItemStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
            
            this.CalendarGrid.MasterTableView.Columns.AddAt(0, gc);
        }
    }

    protected void CalendarGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo mu = WebUser.CurrentUser;
        // A domain admin viewing another domain gets no data source assigned.
        if (mu.GroupType == Mcsp.AccessGroupType.DomainAdmin && mu.DmId != _domainId)
        {
            return;
        }

        // query
	    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
	    DataSet ds = Mcsp.McRsCalendarSelectByOwner(conn, _domainId);

        // attach
        this.CalendarGrid.DataSource = ds;
	}

    protected void CalendarGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
    {
        int i = e.Item.ItemIndex;

        // DataKeyValues is indexed by the row's item index. Both "c_id" and "c_name" must be
        // configured as data keys, or these casts fail.
        Guid g = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[i])["c_id"];
        string s = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[i])["c_name"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McRsCalendarDelete(conn, g);
            
            // The log entry is written only after the delete succeeds, on the same open
            // connection. If the delete throws, nothing is logged, and the finally block still
            // closes the connection.
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9,
                string.Format("공유 일정표 삭제: {0}/{1}({2})", s, WebUtil.GetDomainName(_domainId), g));
        }
        finally
        {
            conn.Close();
        }
    }
}
