/*
 * Shows a paged, filterable list of web access log entries. Page_Load fills the localized
 * operation-text table on every request and, on first load only, sets the default date range and
 * fills the domain list. The grid's NeedDataSource handler builds a SQL WHERE clause from the
 * filters and fetches one page, and ApplyButton_Click restarts that path from the first page.
 * GetLoginInfo turns each row's operation code into text using the table Page_Load filled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using TABS;
using TABS.Web;
using TABS.Resources;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;

public partial class MailServer_WebAccessLogList : System.Web.UI.Page
{
    /// <summary>
    /// Indexed directly by operation code: slots 1 to 9 hold localized texts, while 0 and 10 are
    /// empty, so valid codes run from 0 to 10.
    /// </summary>
    private string[] _logMsg = new String[11];

    /// <summary>
    /// Runs before Page_Load, so the resource lookups there already use the user's UiLanguage; the
    /// specific culture drives formatting and the plain one drives UI resources.
    /// </summary>
    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture =
            CultureInfo.CreateSpecificCulture(selectedLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Refilled on every request, postbacks included, because the field is not kept between
        // requests.
        _logMsg[0] = "";
        _logMsg[1] = GetLocalResourceObject("LI01").ToString();         // login     成功
        _logMsg[2] = GetLocalResourceObject("LI02").ToString();         // login     失敗
        _logMsg[3] = GetLocalResourceObject("LI03").ToString();         // logout    正常
        _logMsg[4] = GetLocalResourceObject("LI04").ToString();         // logout    時間切れ
        _logMsg[5] = GetLocalResourceObject("LI05").ToString();         // ログイン中断
        _logMsg[6] = GetLocalResourceObject("LI06").ToString();         // 設定参照
        _logMsg[7] = GetLocalResourceObject("LI07").ToString();         // 設定変更
        _logMsg[8] = GetLocalResourceObject("LI08").ToString();         // 構築情報出力
        _logMsg[9] = GetLocalResourceObject("LI09").ToString();         // ログイン
        _logMsg[10] = "";

        //--------- 初期処理 ---------
        if (!IsPostBack)
        {
            // 開始日付/終了日付
            BeginDatePicker.SelectedDate = System.DateTime.Today.AddDays(-7);
            // The default range is seven days back up to and including today.
            EndDatePicker.SelectedDate = System.DateTime.Today;

            //ドメイン情報取得
            SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
            // Runs only on first load; each item shows dm_name and carries dm_id as its value.
            DataSet dom = Mcsp.McDomainSelectAll(connection);
            foreach (DataRow row in dom.Tables[0].Rows)
            {
                string itemText = (string)row["dm_name"];
                string itemValue = row["dm_id"].ToString();
                ListItem item = new ListItem(itemText, itemValue);
                DomainList.Items.Add(item);
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        //ページを初期化
        LogGrid.CurrentPageIndex = 0;
        // Resets to page one because new filters change the total count; Rebind raises
        // NeedDataSource.
        LogGrid.Rebind();
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        //Get log data
        //Connectionstring
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);

        // Where句
        string where = "";

        // An empty picker falls back to now. The end bound is exclusive at the next day, so the
        // same date in both pickers covers one full day.
        DateTime BeginDate = BeginDatePicker.SelectedDate ?? System.DateTime.Now;
        DateTime EndDate = EndDatePicker.SelectedDate ?? System.DateTime.Now;
        where = String.Format(CultureInfo.InvariantCulture, "wl_time >= '{0:yyyyMMdd}' AND wl_time < '{1:yyyyMMdd}' ", BeginDate, EndDate.AddDays(1));

        // The value "all" skips the domain filter; single quotes are doubled to fit inside the SQL
        // literal.
        if (DomainList.SelectedValue != "all")
        {
            where += String.Format("AND wl_domain = '{0}' ", DomainList.SelectedValue.Replace("'", "''"));
        }

        if (ClientipTextBox.Text != "")
        {
            where += String.Format("AND wl_ip = '{0}' ", ClientipTextBox.Text.Replace("'", "''"));
        }

        if (MailAddrTextBox.Text != "")
        {
            where += String.Format("AND wl_loginaddr = '{0}' ", MailAddrTextBox.Text.Replace("'", "''"));
        }

        int operation;
        // "0" or non-numeric values add no operation filter.
        if (OperationList.SelectedValue != "0" && int.TryParse(OperationList.SelectedValue, out operation))
        {
            where += String.Format("AND wl_operation = {0} ", operation);
        }

        // ページ設定
        int pageIndex = LogGrid.CurrentPageIndex;
        // Set before the query so MasterTableView.PageSize returns this value; 1 is the second
        // argument to GetIntValue.
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 1);

        DataSet dsLog = Mcsp.McWebAccessLogSelectPage(connection,
            pageIndex,
            LogGrid.MasterTableView.PageSize,
            where);

        // The first cell of table 0 is the total match count, used as the virtual count so the
        // pager spans all results while table 1 holds only this page.
        LogGrid.MasterTableView.VirtualItemCount = ((int)(dsLog.Tables[0].Rows[0][0]));
        LogGrid.DataSource = dsLog.Tables[1];

    }

    //動作情報文字列取得
    protected string GetLoginInfo(int operation)
    {
        return _logMsg[operation];
    }
}
