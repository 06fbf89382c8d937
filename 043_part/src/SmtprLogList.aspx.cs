/*
 * Lists SMTP receive-log entries in a Telerik grid that pages on the server. On first load it sets
 * a default date range covering the last seven days. NeedDataSource builds a SQL filter from the
 * date range, client IP, sender, spam type and the exclusion checkbox, then fetches one page of
 * rows plus a total count. The apply button sends control back into NeedDataSource through Rebind.
 * GetSpamType and GetSessionTime are formatting helpers for the page markup.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using System.Data.SqlClient;
using System.Globalization;


using TABS;
using TABS.MailCarrier.StgBase;

public partial class MailServer_SmtprLogList : System.Web.UI.Page
{
    /// <summary>
    /// Labels indexed by the stored spam-type code; codes 0 and 11–17 show nothing, and codes above
    /// 17 throw.
    /// </summary>
    private static readonly string[] _spamType = {"", 
        "DNS A", "DNS MX", "SPF", "RBL", "SPAMAS",
        "CONTENT", "VIRUS", "CHARSET", "FINCONSIST", "USRBLACK", "FRONT", "ATTACH", "", "", "", "", ""};
    
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
            
            // Expects the list to hold an item valued "spamout", or FindByValue returns null.
            if (GlobalConfig.SchemaVersion >= 716)
            {
                ListItem item = SpamTypeList.Items.FindByValue("spamout");
                item.Text = "SPAMAS";
            }
        }
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        string filter;
        // An empty picker falls back to the current moment.
        DateTime start = BeginDatePicker.SelectedDate ?? DateTime.Now, end = EndDatePicker.SelectedDate ?? DateTime.Now;
        string from;
        int currentPageIndex;
            
        // Adding a day to the end makes the end date inclusive: an end of the 5th gives sl_etime <
        // the 6th.
        filter = string.Format(CultureInfo.InvariantCulture, "sl_btime >= '{0:yyyyMMdd}' AND sl_etime < '{1:yyyyMMdd}' ", start, end.AddDays(1));
        
        if (ClientipTextBox.Text != "")
        {
            filter += string.Format("AND sl_clientip = '{0}' ", ClientipTextBox.Text.Replace("'", "''"));
        }
        
        from = FromaddTextBox.Text;
        if (from != "")
        {
            // Text without "@" filters by sender domain, otherwise by full address.
            filter += from.IndexOf("@") == -1 ? string.Format("AND sl_fromdomain = '{0}' ", FromaddTextBox.Text.Replace("'", "''")) : string.Format("AND sl_fromaddr = '{0}' ", FromaddTextBox.Text.Replace("'", "''"));
        }

        // Any value not listed, such as an "all" choice, adds no spam-type clause; earlier
        // fragments end with a space so these can be appended directly.
        switch (SpamTypeList.SelectedValue)
        {
            case "spamno":
                filter += "AND sl_spamtype=0";
                break;

            case "dns_a": filter += "AND sl_spamtype=1"; break;
            case "dns_mx": filter += "AND sl_spamtype=2"; break;
            case "spf": filter += "AND sl_spamtype=3"; break;
            case "rbl": filter += "AND sl_spamtype=4"; break;
            case "spamout": filter += "AND sl_spamtype=5"; break;
            case "content": filter += "AND sl_spamtype=6"; break;
            case "virus": filter += "AND sl_spamtype=7"; break;
            case "charset": filter += "AND sl_spamtype=8"; break;
            case "frominconsist": filter += "AND sl_spamtype=9"; break;
            case "usrblacklist": filter += "AND sl_spamtype=10"; break;
        }

        if (ExceptRtdsCheckBox.Checked)
        {
            filter += " AND sl_spamtype<>13";
        }

        currentPageIndex = LogGrid.CurrentPageIndex;

        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);

        DataSet result = Mcsp.McSmtprLogSelectPage(conn, currentPageIndex, LogGrid.MasterTableView.PageSize, filter);
        // The first result table's first cell is the total match count, which lets the grid size
        // its pager while holding only the current page.
        LogGrid.MasterTableView.VirtualItemCount = (int)result.Tables[0].Rows[0][0];
        LogGrid.DataSource = result.Tables[1];

        Session["smtprlog_subquery"] = filter;
    }
    
    protected string GetSpamType(int spamType)
    {
        return _spamType[spamType];
    }

    protected string GetSessionTime(DateTime beginDate, DateTime endDate)
    {
        TimeSpan interval = endDate.Subtract(beginDate);

        // Seconds is only the 0–59 part of the interval, so 2 min 5 s shows 5.
        return string.Format("{0:s} ({1}sec)", beginDate, interval.Seconds);
    }

    protected void LogGrid_PageIndexChanged(object source, GridPageChangedEventArgs e)
    {
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Returning to page 0 keeps the new filter from opening on a page index past its results.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }
}
