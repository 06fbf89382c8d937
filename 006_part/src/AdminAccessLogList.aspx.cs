/*
 * Shows a paged, filtered list of admin access log entries. Page_Load sets a default range of the
 * last 30 days and builds a table of localized operation labels, which is kept in ViewState
 * between postbacks. When the grid needs data, its handler builds a SQL filter from the date
 * pickers and the IP, account and operation inputs, and asks Mcsp for one page of rows plus a
 * total count. GetOperationInfo turns an operation code into its label for display.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.Web.UI;
using TABS.MailCarrier.StgBase;

public partial class SysAdmin_AdminAccessLogList : System.Web.UI.Page
{
    /// <summary>
    /// Indexed by operation code; only codes 1, 2, 3 and 9 have text, and the rest map to an empty
    /// string.
    /// </summary>
    private string[] _logMsg;

    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Initialize Query Condition
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-30);
            EndDatePicker.SelectedDate = DateTime.Today;

            _logMsg = new string[10];
            _logMsg[0] = "";
            _logMsg[1] = GetLocalResourceObject("LT1").ToString();
            _logMsg[2] = GetLocalResourceObject("LT2").ToString();
            _logMsg[3] = GetLocalResourceObject("LT3").ToString();
            _logMsg[4] = "";
            _logMsg[5] = "";
            _logMsg[6] = "";
            _logMsg[7] = "";
            _logMsg[8] = "";
            _logMsg[9] = GetLocalResourceObject("LT4").ToString();

            // Page fields do not survive between requests, so the array is stored here and read
            // back on postback.
            this.ViewState["_logMsg"] = _logMsg;
        }
        else
        {
            _logMsg = (string[])this.ViewState["_logMsg"];
        }


    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Going back to the first page keeps a narrower filter from leaving the grid on a page
        // past the end of the results.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }

    protected void LogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        string condition;
        DateTime fromdate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime todate = EndDatePicker.SelectedDate ?? DateTime.Now;

        // The end date plus one day, compared with <, makes the end day inclusive: an end of day
        // 20 gives al_time < day 21.
        condition = string.Format(System.Globalization.CultureInfo.InvariantCulture, "al_time >= '{0:yyyyMMdd}' AND al_time < '{1:yyyyMMdd}' ", fromdate, todate.AddDays(1));

        if (ClientipTextBox.Text != "")
        {
            condition += string.Format("AND al_ip = '{0}' ", ClientipTextBox.Text.Trim().Replace("'", "''"));
        }

        if (AccountTextBox.Text != "")
        {
            condition += string.Format("AND al_loginaddr = '{0}' ", AccountTextBox.Text.Trim().Replace("'", "''"));
        }

        int operation;
        // A value of "0" means no operation filter.
        if (OperationList.SelectedValue != "0" && int.TryParse(OperationList.SelectedValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out operation))
        {
            condition += string.Format("AND al_operation = {0} ", operation.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        int pageInx = LogGrid.CurrentPageIndex;

        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 1);

        DataSet ds = Mcsp.McAdminAccessLogSelectPage(conn, pageInx, LogGrid.MasterTableView.PageSize, condition);

        // The first table's first cell is the total row count, which drives virtual paging; the
        // second table holds the current page's rows.
        LogGrid.MasterTableView.VirtualItemCount = (int)ds.Tables[0].Rows[0][0];

        LogGrid.DataSource = ds.Tables[1];
    }

    protected string GetOperationInfo(int operation)
    {
        // operation must be from 0 to 9.
        return _logMsg[operation];
    }

}
