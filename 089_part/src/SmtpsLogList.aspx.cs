/*
 * Lists SMTP log entries in a paged Telerik grid, filtered by date range, sender, recipient and
 * error type. Each grid data request builds a SQL condition from the filters, fetches one page
 * plus a total count, and stores the condition in session; Apply restarts from page one.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

public partial class MailServer_SmtpsLogList : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        // Both cultures follow the current web user's language and are set before base
        // initialisation.
        string UiLanguage = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(UiLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(UiLanguage);

        base.InitializeCulture();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Only on first load: the default range is the last seven days, so postbacks keep the
            // user's choices.
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
        }
    }

    protected void LogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        string subQuery;
        // An unset picker falls back to the current time.
        DateTime dt0 = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime dt1 = EndDatePicker.SelectedDate ?? DateTime.Now;


        // The end date is advanced one day and compared with <, so entries anywhere on the end day
        // are included. The dates are written in invariant yyyyMMdd form whatever the UI language.
        subQuery = string.Format(System.Globalization.CultureInfo.InvariantCulture, "sl_time >= '{0:yyyyMMdd}' AND sl_time < '{1:yyyyMMdd}' ", dt0, dt1.AddDays(1));

        if (FromTextBox.Text != "")
        {
            subQuery += string.Format("AND sl_from = '{0}' ", FromTextBox.Text.Replace("'", "''"));
        }
        if (ToTextBox.Text != "")
        {
            subQuery += string.Format("AND sl_to = '{0}' ", ToTextBox.Text.Replace("'", "''"));
        }

        // Any other value adds no error-type condition, so all types are listed.
        switch (ErrTypeList.SelectedValue)
        {
            case "ok" :
                subQuery += "AND sl_errtype=0 ";
                break;

            case "dns":
                subQuery += "AND sl_errtype=1 ";
                break;

            case "tcp":
                subQuery += "AND sl_errtype=2";
                break;

            case "smtp":
                subQuery += "AND sl_errtype=3";
                break;

        }

        int page = LogGrid.CurrentPageIndex;

        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);
        DataSet ds = Mcsp.McSmtpsLogSelectPage(conn, page, LogGrid.MasterTableView.PageSize, subQuery);

        // The first table's first cell is the total match count, which lets the pager cover every
        // page while only this page is bound.
        LogGrid.MasterTableView.VirtualItemCount= (int)ds.Tables[0].Rows[0][0];
        LogGrid.DataSource = ds.Tables[1];

        Session["smtpslog_subquery"] = subQuery;
    }
    
    protected void LogGrid_PageIndexChanged(object source, Telerik.Web.UI.GridPageChangedEventArgs e)
    {

    }

    /// <summary>
    /// Maps the same codes as the filter above; 0 or any unknown code shows as OK.
    /// </summary>
    protected string GetErrorType(int errType)
    {
        string ret;

        switch (errType)
        {
            case 1 :
                ret = "DNS";
                break;
            case 2 :
                ret = "TCP";
                break;
            case 3 :
                ret = "SMTP";
                break;
            default :
                ret = "OK"; 
                break;
        }
        return ret;

    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Reset first, since a new filter may yield fewer pages than the old index.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }
}
