/* === 檔頭註解 ==============================================
 * 檔名：SmtpsReport1.aspx.cs
 * 目的：郵件事件報表：發送統計
 * 版本：Build 2011.0507.1710
 * ======================================================== */
#region 命名空間匯入

// -- 使用 ADO.NET 2.0 資料庫操作類
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using Telerik.Web.UI;

// -- 使用資料存取與公用類別庫
using TABS.MailCarrier.Stg;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.StgWeb;
using TABS.MailCarrier.SiteMes;

#endregion

public partial class MailServer_Report_SmtpsReport1 : System.Web.UI.Page
{
    #region 介面屬性：自定義屬性

    /// <summary>
    /// 匯總日期 == new DateTime(1900, 1, 1)
    /// </summary>
    private static DateTime _summaryDate = new DateTime(1900, 1, 1);

    #region 介面類別：StatValue
    /// <summary>
    /// Holds one calendar day's totals: count of successful entries, count of failed entries and
    /// summed bytes; CreateDailyTable keeps one instance per day key.
    /// </summary>
    private class StatValue
    {
        public int successCount;
        public int failCount;
        public long bytes;

        public StatValue()
        {
            this.successCount = this.failCount = 0;
            this.bytes = 0L;
        }
    }
    #endregion

    #endregion

    #region 自定義方法

    /// <summary>
    /// 產生統計用表格
    /// </summary>
    protected DataTable CreateDailyTable(DataSet ds)
    {
        // An empty picker falls back to DateTime.Now, which still carries the time of day, unlike
        // the midnight values the pickers are given in Page_Load.
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

        Dictionary<DateTime, StatValue> statsMap = new Dictionary<DateTime, StatValue>();

        for (var date = beginDate; date <= endDate; date = date.AddDays(1))
            statsMap[date] = new StatValue();

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            DateTime date = (DateTime)dr["sl_time"];
            // Drops the time of day so that every entry of one day lands on the same midnight key.
            date = new DateTime(date.Year, date.Month, date.Day);
            // Zero counts as success and any other value as failure; GetErrorType names 1 to 3.
            int sl_errtype = (int)dr["sl_errtype"];
            if (sl_errtype == 0)
                statsMap[date].successCount++;
            else
                statsMap[date].failCount++;
            // Each row's byte value is read as an int but summed into a long, so a day's total can
            // exceed the int range.
            statsMap[date].bytes += (int)dr["sl_bytes"];
        }

        DataTable dt = new DataTable("DailySummary");
        dt.Columns.Add("day", typeof(DateTime));
        dt.Columns.Add("success", typeof(int));
        dt.Columns.Add("fail", typeof(int));
        dt.Columns.Add("bytes", typeof(long));

        // Walks the same range again, giving one row per day in ascending order; days with no log
        // rows still appear with zeros.
        for (var date = beginDate; date <= endDate; date = date.AddDays(1))
        {
            DataRow dr = dt.NewRow();
            dr["day"] = date;
            dr["success"] = statsMap[date].successCount;
            dr["fail"] = statsMap[date].failCount;
            dr["bytes"] = statsMap[date].bytes;
            dt.Rows.Add(dr);
        }

        return dt;
    }

    /// <summary>
    /// 繪製統計圖表1
    /// </summary>
    protected void DrawChart1(DataTable dt)
    {
        Chart1.Clear();
        Chart1.Series.Clear();

        Chart1.PlotArea.XAxis.AutoScale = false;
        foreach (DataRow dr in dt.Rows)
            Chart1.PlotArea.XAxis.AddItem(string.Format("{0:d}", (DateTime)dr["day"]));

        int itemCount = Chart1.PlotArea.XAxis.Items.Count;
        // Thins the axis labels to about fifteen: 8 days gives a step of 1 and shows every label,
        // while 30 days gives 30/15+1 = 3 and shows labels 0, 3, 6 and so on.
        int itemDev = (itemCount / 15) + 1;
        for (int i = 0; i < itemCount; i++)
            Chart1.PlotArea.XAxis.Items[i].Visible = ((i % itemDev) == 0);

        var cs1 = Chart1.CreateSeries(GetLocalResourceObject("SentOK").ToString(), Color.Blue, Color.BlueViolet, Telerik.Charting.ChartSeriesType.Area);
        cs1.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        cs1.Appearance.PointMark.Border.Color = Color.Blue;
        cs1.Appearance.PointMark.Dimensions.Height = 6.0f;
        var cs2 = Chart1.CreateSeries(GetLocalResourceObject("SendFailed").ToString(), Color.Red, Color.Purple, Telerik.Charting.ChartSeriesType.Area);
        cs2.Appearance.FillStyle.FillType = Telerik.Charting.Styles.FillType.Solid;
        cs2.Appearance.PointMark.Border.Color = Color.Red;
        cs2.Appearance.PointMark.Dimensions.Height = 6.0f;

        // Points are added in the same row order as the axis labels, so point i of each series
        // sits under label i.
        foreach (DataRow dr in dt.Rows)
        {
            cs1.AddItem((int)dr["success"]);
            cs2.AddItem((int)dr["fail"]);
        }
    }

    /// <summary>
    /// 繪製統計圖表2
    /// </summary>
    protected void DrawChart2(DataSet ds)
    {
        // Counts are grouped by hour of day over the whole range, so 09:xx entries from every
        // selected day share bin 9.
        int[] success = new int[24], fail = new int[24];
        for (int i = 0; i < 24; i++)
            success[i] = fail[i] = 0;
        DateTime date;
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            date = (DateTime)dr["sl_time"];
            if ((int)dr["sl_errtype"] == 0)
                success[date.Hour]++;
            else
                fail[date.Hour]++;
        }
        Chart2.Clear();
        Chart2.Series.Clear();

        Chart2.PlotArea.XAxis.AutoScale = false;
        for (int i = 0; i < 24; i++)
            Chart2.PlotArea.XAxis.AddItem(string.Format("{0}", i));

        var cs1 = Chart2.CreateSeries(GetLocalResourceObject("SendFailed").ToString(), Color.Blue, Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);
        cs1.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.LinearTopBottom;
        cs1.Appearance.FillStyle.MainColor = Color.FromArgb(253, 226, 0);
        cs1.Appearance.FillStyle.SecondColor = Color.FromArgb(253, 156, 0);
        var cs2 = Chart2.CreateSeries(GetLocalResourceObject("SentOK").ToString(), Color.Blue, Color.BlueViolet, Telerik.Charting.ChartSeriesType.Bar);
        cs2.Appearance.FillStyle.FillSettings.GradientMode = Telerik.Charting.Styles.GradientFillStyle.LinearTopBottom;
        cs2.Appearance.FillStyle.MainColor = Color.FromArgb(199, 243, 178);
        cs2.Appearance.FillStyle.SecondColor = Color.FromArgb(17, 147, 7);

        for (int i = 0; i < 24; i++)
        {
            cs2.AddItem(success[i]);
            cs1.AddItem(fail[i]);
        }
    }

    /// <summary>
    /// 顯示日期字串
    /// </summary>
    protected string GetDateString(DateTime day)
    {
        // The sentinel date marks the summary row appended by Grid1_NeedDataSource and is shown as
        // the localized total label.
        if (day == _summaryDate)
            return GetLocalResourceObject("Total").ToString();
        return string.Format("{0:d}", day);
    }

    /// <summary>
    /// 回覆錯誤類型
    /// </summary>
    protected string GetErrorType(int errType)
    {
        // Any code other than 1, 2 or 3, including 0, yields "OK".
        switch (errType)
        {
            case 1: return "DNS";
            case 2: return "TCP";
            case 3: return "SMTP";
        }
        return "OK";
    }

    #endregion

    #region 事件處理函式

    protected override void InitializeCulture()
    {
        // 確認使用者所設定的介面語系
        string langInUse = WebUser.CurrentUser.UiLanguage;
        // The specific culture sets date and number formatting, such as the {0:d} labels, and the
        // UI culture picks the local resources; both are set before the base call.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(langInUse);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langInUse);

        base.InitializeCulture();
    }

    /// <summary>
    /// 頁面初始化
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The last seven days are preset only on the first request, so a range chosen by the user
        // survives postbacks.
        if (!this.IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;
        }
    }

    protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // One day is added to the end date so that entries made during the end date itself fall
        // before the upper bound passed to the query.
        DataSet ds = McspReport.McSmtpsLogSelectDailySum(conn, beginDate, endDate.AddDays(1));

        // The same DataSet feeds the daily table, the daily chart and the hourly chart, so both
        // charts are redrawn each time Grid1 asks for data.
        DataTable dt = CreateDailyTable(ds);
        DrawChart1(dt);
        DrawChart2(ds);

        // add summary row
        int totalSuccess = 0, totalFail = 0;
        long totalBytes = 0;
        // The totals are summed before the summary row is added, so that row does not count
        // itself.
        foreach(DataRow dr in dt.Rows)
        {
            totalSuccess += (int)dr["success"];
            totalFail += (int)dr["fail"];
            totalBytes += (long)dr["bytes"];
        }

        DataRow drTotal = dt.NewRow();

        // The sentinel date lets GetDateString tell this row apart from the daily rows.
        drTotal["day"] = _summaryDate;
        drTotal["success"] = totalSuccess;
        drTotal["fail"] = totalFail;
        drTotal["bytes"] = totalBytes;

        dt.Rows.Add(drTotal);

        Grid1.DataSource = dt;
    }

    protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The domain sums are bound as returned; they use the same one-day extension of the end
        // date as Grid1.
        DataSet ds = McspReport.McSmtpsLogSelectDomainSum(conn, beginDate, endDate.AddDays(1));

        Grid2.DataSource = ds;
    }

    protected void Grid3_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Same range rule as Grid2, with a different summary query.
        DataSet ds = McspReport.McSmtpsLogSelectFromDomainSum(conn, beginDate, endDate.AddDays(1));

        Grid3.DataSource = ds;
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Each Rebind raises that grid's NeedDataSource, which reads the pickers again and runs
        // its query with the new range.
        Grid1.Rebind();
        Grid2.Rebind();
        Grid3.Rebind();
    }

    #endregion
}
