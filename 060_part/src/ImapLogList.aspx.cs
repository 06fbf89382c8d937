/*
 * Shows a paged, filterable grid of session log records read from SQL Server. Page_Load fills a
 * localized table of error texts that GetErrorCode reads while rows bind. LogGrid_NeedDataSource
 * builds a SQL WHERE fragment from the date pickers, text boxes, error-code list and checkbox. It
 * passes that fragment, the page index and the page size to McImapLogSelectPage, takes the total
 * row count from the first result table and the rows from the second, and stores the fragment in
 * session. ApplyButton returns to the first page and rebinds.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Globalization;
using Telerik.Web.UI;
using TABS;
using TABS.MailCarrier;

public class MailServer_ImapLogList : System.Web.UI.Page
{
    protected RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Image Image3;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected RadDatePicker BeginDatePicker;
    protected RadDatePicker EndDatePicker;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected System.Web.UI.WebControls.Localize Localize6;
    protected System.Web.UI.WebControls.TextBox UserTextBox;
    protected System.Web.UI.WebControls.Localize Localize7;
    protected System.Web.UI.WebControls.CheckBox ExceptRtdsCheckBox;
    protected System.Web.UI.WebControls.Localize Localize8;
    protected System.Web.UI.WebControls.DropDownList ErrCodeList;
    protected System.Web.UI.WebControls.Localize Localize9;
    protected System.Web.UI.WebControls.TextBox PageTextBox;
    protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected RadGrid LogGrid;
    protected RadAjaxManager RadAjaxManager1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Display texts indexed by the numeric error code; GetErrorCode throws for codes outside 0 to
    /// 5.
    /// </summary>
    private string[] _errorMsg = new string[6];

    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral language such as "en" into a specific culture,
        // which date and number formatting needs.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(selectedLanguage);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _errorMsg[0] = GetLocalResourceObject("EM1").ToString();
        _errorMsg[1] = GetLocalResourceObject("EM2").ToString();
        _errorMsg[2] = GetLocalResourceObject("EM3").ToString();
        _errorMsg[3] = GetLocalResourceObject("EM4").ToString();
        _errorMsg[4] = GetLocalResourceObject("EM5").ToString();
        // Code 5 has no resource entry and displays as an empty string.
        _errorMsg[5] = "";

        if (!IsPostBack)
        {
            // Only on the first request, so user-chosen dates survive postbacks; if today is the
            // 10th, the default range is the 3rd to the 10th.
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
        }
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection sqlcon = new SqlConnection(GlobalConfig.ConnString);

        DateTime bDateTime = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime eDateTime = EndDatePicker.SelectedDate ?? DateTime.Now;

        // The end bound is the day after the end date and is exclusive. An end date of the 10th
        // gives sl_etime < the 11th, so the whole end day is included. The invariant culture keeps
        // the yyyyMMdd digits independent of the user's culture.
        string queryWhere = string.Format(CultureInfo.InvariantCulture, "sl_btime >= '{0:yyyyMMdd}' AND sl_etime < '{1:yyyyMMdd}' ", bDateTime, eDateTime.AddDays(1));

        if (ClientipTextBox.Text != "")
            queryWhere += string.Format("AND sl_clientip = '{0}' ", ClientipTextBox.Text.Replace("'", "''"));

        if (UserTextBox.Text != "")
            queryWhere += string.Format("AND sl_user = '{0}' ", UserTextBox.Text.Replace("'", "''"));

        // Any other list value adds no error-code condition.
        switch (ErrCodeList.SelectedValue)
        {
            case "ok":
                queryWhere += "AND sl_errcode=0 ";
                break;
            case "authenticationfail":
                queryWhere += "AND sl_errcode=1 ";
                break;
            case "servicestop":
                queryWhere += "AND sl_errcode=2";
                break;
            case "rtds":
                queryWhere += "AND sl_errcode=3";
                break;
            case "overseas":
                queryWhere += "AND sl_errcode=4";
                break;
        }

        if (ExceptRtdsCheckBox.Checked)
            queryWhere += " AND sl_errcode<>3";

        int currentPageIndex = LogGrid.CurrentPageIndex;
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);

        DataSet dataSet = TABS.MailCarrier.StgBase.Mcsp.McImapLogSelectPage(sqlcon, currentPageIndex, LogGrid.MasterTableView.PageSize, queryWhere);

        // Custom paging: the single count cell sets VirtualItemCount so the pager knows the total,
        // while the second table holds only the current page.
        LogGrid.MasterTableView.VirtualItemCount = (int)dataSet.Tables[0].Rows[0][0];
        LogGrid.DataSource = dataSet.Tables[1];

        // The same filter is kept in session for other requests to reuse.
        Session["imaplog_subquery"] = queryWhere;
    }

    protected string GetErrorCode(int errCode)
    {
        return _errorMsg[errCode];
    }

    protected string GetSessionTime(DateTime beginDate, DateTime endDate)
    {
        TimeSpan timeDiff = endDate.Subtract(beginDate);
        // A session from 09:00:00 to 09:01:30.7 shows the sortable begin time followed by (90sec),
        // because the cast truncates the fraction.
        return String.Format("{0:s} ({1}sec)", beginDate, (long)timeDiff.TotalSeconds);
    }

    protected void LogGrid_PageIndexChanged(object source, GridPageChangedEventArgs e)
    {

    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Resetting to page 0 keeps a narrower filter from leaving the grid past its last page;
        // Rebind raises NeedDataSource again.
        LogGrid.CurrentPageIndex = 0;        
        LogGrid.Rebind();
    }
}
