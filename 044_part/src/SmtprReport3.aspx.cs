/*
 * Shows, for a chosen date range, how many log rows fall under each IP authentication type, as a
 * pie chart and a grid. Page_Load fills localized names for the four type values on every request;
 * on the first request it also sets a default seven-day range and draws the chart. The apply
 * button redraws the chart and rebinds the grid, and the grid loads its data in
 * Grid1_NeedDataSource. Both paths build the same range from the pickers. GetAuthResult maps a
 * type value to the same names the chart uses.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;
using System.Drawing;
using Telerik.Charting;
using Telerik.Charting.Styles;

public partial class MailServer_Report_SmtprReport3 : System.Web.UI.Page
{
    // IP 인증 유형 값 별 명칭
    private string[] _authName = new string[4];
    

    /// <summary>
    /// Both thread cultures come from the current user's UI language and are set before controls
    /// load, so resource lookups and the percent format in chart labels follow that language.
    /// </summary>
    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // This runs on postbacks too, because the array is a per-request instance field that the
        // chart labels and GetAuthResult read later.
        _authName[0] = GetLocalResourceObject("AuthName1").ToString();
        _authName[1] = GetLocalResourceObject("AuthName2").ToString();
        _authName[2] = GetLocalResourceObject("AuthName3").ToString();
        _authName[3] = GetLocalResourceObject("AuthName4").ToString();

        if (!IsPostBack)
        {
            // The default range covers the last seven days through today, for example the 3rd
            // through the 10th when today is the 10th.
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;

            DrawChart1();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        DrawChart1();

        Grid1.Rebind();
    }

    protected void Grid1_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // An empty picker falls back to the current date and time, not midnight.
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The end date moves one day later, so the range passed to the query reaches past the
        // whole selected end day.
        DataSet ds = McspReport.McSmtprLogSelectAuthSum2(conn, beginDate, endDate.AddDays(1));

        Grid1.DataSource = ds;
    }

    private void DrawChart1()
    {
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspReport.McSmtprLogSelectAuthSum(conn, beginDate, endDate.AddDays(1));

        // 전체 IP 인증 건수
        int totalAuth = 0;
        // IP 인증 유형 값 별 건수
        int[] authCount = new int[4];
        for(int i = 0; i < 4; i++)
        {
            authCount[i] = 0;
        }
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            // Each row fills the slot for its sl_auth value, so a value outside 0 to 3 throws.
            int auth = (int)row["sl_auth"];
            authCount[auth] = (int)row["authcount"];
            totalAuth += authCount[auth];
        }
        
        Chart1.Clear();
        Chart1.Series.Clear();

        ChartSeries series1 = Chart1.CreateSeries("s1",Color.Blue, Color.BlueViolet, ChartSeriesType.Pie);
        series1.Appearance.FillStyle.MainColor = Color.Blue;
        series1.Appearance.FillStyle.SecondColor = Color.Red;
        series1.Appearance.LegendDisplayMode = ChartSeriesLegendDisplayMode.ItemLabels;
        Chart1.IntelligentLabelsEnabled = true;
        series1.Appearance.Shadow.Blur = 10;
        series1.Appearance.Shadow.Distance = 3;

        // The loop below reads only indices 1 to 3 of these color arrays.
        Color[] color1 = { Color.Black, Color.Blue, Color.Red, Color.DeepPink, Color.DarkOrchid, Color.Gold, Color.DeepPink, Color.Brown };
        Color[] color2 = { Color.Black, Color.LightBlue, Color.Tomato, Color.LightPink, Color.Violet, Color.LemonChiffon, Color.LightPink, Color.IndianRed };
        // The loop starts at 1, so type 0 gets no slice, yet its rows still count in totalAuth.
        // With counts 2, 3, 5, 0 the total is 10, and the slice for type 1 reads 30%.
        for (int i = 1; i < 4; i++)
        {
            // When the total is zero the ratio is set to 0, which avoids a division by zero and
            // shows 0%.
            string items = String.Format("{0}: {1} ({2:p})", _authName[i], authCount[i], totalAuth > 0 ? (double)authCount[i] / totalAuth : 0);
            ChartSeriesItem item = new ChartSeriesItem(authCount[i], items);
            item.Name = _authName[i];
            item.Appearance.FillStyle.MainColor = color1[i];
            item.Appearance.FillStyle.SecondColor = color2[i];
            item.Appearance.FillStyle.FillSettings.GradientMode = GradientFillStyle.RightToLeft;
            series1.Items.Add(item);
        }
    }

    /// <summary>
    /// This returns the localized name for a type value from 0 to 3; any other value throws.
    /// </summary>
    protected string GetAuthResult(int auth)
    {
        return _authName[auth];
    }
}
