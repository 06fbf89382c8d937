/*
 * An ASP.NET page that reports SMTP send failures over a date range the user picks. On first load
 * the range defaults to the last seven days, and Apply rebinds both grids so that their
 * NeedDataSource handlers query the database again. Grid1 receives a per-day failure count, which
 * is also drawn as an area chart, followed by a total row marked with a sentinel date. Grid2 lists
 * errors grouped by domain pair and error code, and loads detail rows when a row is expanded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TABS.MailCarrier.StgBase;
using Telerik.Charting;
using Telerik.Charting.Styles;
using Telerik.Web.UI;

public class MailServer_Report_SmtpsReport2 : System.Web.UI.Page, IRequiresSessionState
{
	protected RadScriptManager RadScriptManager1;
	protected System.Web.UI.WebControls.Image Image2;
	protected Localize Localize1;
	protected System.Web.UI.WebControls.Image Image1;
	protected Localize Localize2;
	protected Localize Localize3;
	protected RadDatePicker BeginDatePicker;
	protected RadDatePicker EndDatePicker;
	protected System.Web.UI.WebControls.Button ApplyButton;
	protected Localize Localize4;
	protected Localize Localize5;
	protected Localize Localize6;
	protected Localize Localize7;
	protected RadChart Chart1;
	protected RadGrid Grid1;
	protected Localize Localize8;
	protected RadGrid Grid2;
	protected HtmlForm form1;

	protected DefaultProfile Profile
	{
		get { return (DefaultProfile)Context.Profile; }
	}

	protected ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)this.Context.ApplicationInstance; }
	}

	/// <summary>
	/// The culture comes from the current user's UI language. CreateSpecificCulture is used for
	/// CurrentCulture because formatting needs a specific culture rather than a neutral one.
	/// </summary>
	protected override void InitializeCulture()
	{
		string uiLang = WebUser.CurrentUser.UiLanguage;
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLang);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLang);

		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
			EndDatePicker.SelectedDate = DateTime.Today;
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		Grid1.Rebind();
		Grid2.Rebind();
	}

	/// <summary>
	/// A sentinel date that tags the appended total row, so GetDateString can show a localized
	/// "Total" label in place of a date.
	/// </summary>
	static DateTime _summaryDate = new DateTime(1900, 1, 1);
	protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		// The chart is drawn before the total row is appended, so the total is never plotted as a
		// day. For daily counts 2, 0 and 3, the grid gets a fourth row with fail = 5.
		DataTable dt = CreateDailyTable();
		DrawChart1(dt);

		int total = 0;
		foreach (DataRow newrow in dt.Rows)
			total += (int)newrow["fail"];

		DataRow row = dt.NewRow(); // total
		row["day"] = _summaryDate;
		row["fail"] = total;
		dt.Rows.Add(row);
		Grid1.DataSource = dt;
	}

	protected void Grid2_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		DateTime from = BeginDatePicker.SelectedDate ?? DateTime.Now;
		DateTime to = EndDatePicker.SelectedDate ?? DateTime.Now;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		// The upper bound is moved one day past the selected end date, so records from anywhere
		// within that end day are covered.
		DataSet ds = McspReport.McSmtpsLogSelectErrorDomain(conn, from, to.AddDays(1));
		Grid2.DataSource = ds;
	}

	protected void Grid2_DetailTableDataBind(object source, GridDetailTableDataBindEventArgs e)
	{
		GridDataItem dataItem = (GridDataItem)e.DetailTableView.ParentItem;
		string tableName = e.DetailTableView.DataMember;
		string from_domain = ((GridEditableItem)dataItem)["sl_from_domain"].Text;
		string to_domain = ((GridEditableItem)dataItem)["sl_to_domain"].Text;
		// The error code is parsed from the parent row's cell text, so int.Parse throws if that
		// cell is not an integer.
		int errcode = int.Parse(((GridEditableItem)dataItem)["sl_errcode"].Text);

		DateTime from = BeginDatePicker.SelectedDate ?? DateTime.Now;
		DateTime to = EndDatePicker.SelectedDate ?? DateTime.Now;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = McspReport.McSmtpsLogSelectErrorDomainEx(conn, from, to.AddDays(1), from_domain, to_domain, errcode);
		e.DetailTableView.DataSource = ds;
	}

	protected DataTable CreateDailyTable()
	{
		DateTime from = (BeginDatePicker.SelectedDate ?? DateTime.Now).Date;
		DateTime to = (EndDatePicker.SelectedDate ?? DateTime.Now).Date;

		// Every day in the range is seeded with zero. Days without failures still get a row, and
		// the increment below finds an existing key for each date in range.
		Dictionary<DateTime, int> dailyCheLst = new Dictionary<DateTime, int>();
		for (DateTime date = from; date <= to; date = date.AddDays(1))
			dailyCheLst[date] = 0;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = McspReport.McSmtpsLogSelectDailySum(conn, from, to.AddDays(1));
		foreach (DataRow row in ds.Tables[0].Rows)
		{
			DateTime time = (DateTime)row["sl_time"];
			// The timestamp is truncated to midnight so it matches the dictionary keys.
			DateTime date = new DateTime(time.Year, time.Month, time.Day);
			int eType = (int)row["sl_errtype"];
			// Only nonzero error types count as failures, which matches GetErrorType mapping 0 to
			// "OK". Each such log row adds one to its day.
			if (eType != 0)
				dailyCheLst[date]++;
		}

		DataTable dt = new DataTable("DailySummary");
		dt.Columns.Add("day", typeof(DateTime));
		dt.Columns.Add("fail", typeof(int));

		for (DateTime date = from; date <= to; date = date.AddDays(1))
		{
			var row = dt.NewRow();
			row["day"] = date;
			row["fail"] = dailyCheLst[date];
			dt.Rows.Add(row);
		}

		return dt;
	}

	protected void DrawChart1(DataTable dt)
	{
		Chart1.Clear();
		Chart1.Series.Clear();

		Chart1.PlotArea.XAxis.AutoScale = false;
		foreach (DataRow row in dt.Rows)
			Chart1.PlotArea.XAxis.AddItem(string.Format("{0:d}", (DateTime)row["day"]));

		int nXAxisItem = Chart1.PlotArea.XAxis.Items.Count;
		// The step keeps no more than 15 axis labels visible. For 31 days, step = 31 / 15 + 1 = 3,
		// so labels show at indexes 0, 3, 6 and so on up to 30, which is 11 labels.
		int step = nXAxisItem / 15 + 1;
		for (int i = 0; i < nXAxisItem; i++)
		{
			var xAxisItem = Chart1.PlotArea.XAxis.Items[i];
			xAxisItem.Visible = ((i % step == 0));
		}

		// Create and setup a new Series
		var series = Chart1.CreateSeries(GetLocalResourceObject("SendFailed").ToString(), Color.Red, Color.PaleVioletRed, ChartSeriesType.Area);
		series.Appearance.FillStyle.FillType = FillType.Solid;
		series.Appearance.PointMark.Border.Color = Color.Red;
		series.Appearance.PointMark.Dimensions.Height = 6;

		foreach (DataRow row in dt.Rows)
		{
			// One point is added per row, in the same order as the axis items, so each value lines
			// up with its date label.
			double v = (int)row["fail"];
			series.AddItem(v);
		}
	}

	protected string GetDateString(DateTime day)
	{
		// The sentinel is matched by exact equality with the value assigned to the total row.
		if (day == _summaryDate)
			return GetLocalResourceObject("Total").ToString();

		return string.Format("{0:d}", day);
	}

	protected string GetErrorType(int errType)
	{
		// Codes 1 to 3 map to the failure stage. Any other value, including 0, is shown as "OK".
		switch (errType)
		{
			case 1: return "DNS";
			case 2: return "TCP";
			case 3: return "SMTP";
			default: return "OK";
		}
	}
}
