/*
 * Shows a live log in a Telerik grid that the refresh button, the timer tick and a change of the
 * service filter all refresh by asking the grid to rebind. Each rebind raises NeedDataSource,
 * which rebuilds a three-column table from RtLog and keeps only the items whose server name
 * matches the selected service, or every item when "ALL" is selected. The thread culture comes
 * from the current user's language and is set before the page handles its controls.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TABS;
using TABS.MailCarrier.AuxLib;

public partial class MailServer_RealTimeLogView : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        string ui = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral language such as "de" into a specific culture,
        // which formatting of dates and numbers needs; the UI culture may stay neutral.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(ui);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(ui);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        // Rebind makes the grid raise NeedDataSource again, so the table is rebuilt from the log
        // on every refresh.
        RealTimeLogGrid.Rebind();
    }

    protected void Timer1_Tick(object sender, EventArgs e)
    {
        RealTimeLogGrid.Rebind();
    }

    protected void ServiceList_SelectedIndexChanged(object sender, EventArgs e)
    {
        RealTimeLogGrid.Rebind();
    }

    protected void RealTimeLogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        // use datatable as source
        DataTable Table = new DataTable("rtlog");
        DataColumn column;
        DataRow row;

        column = new DataColumn();
        column.DataType = System.Type.GetType("System.DateTime");
        column.ColumnName = "Date";
        Table.Columns.Add(column);

        column = new DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "ServerType";
        Table.Columns.Add(column);

        column = new DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "Message";
        Table.Columns.Add(column);

        // get rt log data
        RtLog _RtLog;
        _RtLog = new RtLog();
        // If Open fails, the grid still gets the table with its columns but no rows.
        if (_RtLog.Open())
        {
            RtLog.RtLogPos pos;
            RtLog.RtLogItem lgitem;
            pos = new RtLog.RtLogPos();
            lgitem = new RtLog.RtLogItem();

            // Lock and Unlock bracket the whole first/next walk, and pos carries the walk position
            // between calls by ref.
            _RtLog.Lock();
            if (_RtLog.GetFirstLogItem(ref pos, ref lgitem))
            {
                bool noError;
                do
                {
                    const string cFtp = "FTP";
                    const string cSmtp = "SMTP";
                    const string cPop3 = "POP3";
                    const string cHttp = "HTTP";
                    const string cTime = "TIME";
                    const string cRadius = "RADIUS";
                    const string cOpenVpn = "OPENVPN";
                    const string cCanFd = "FD";

                    string Server = "";
                    // A ServerType with no case here leaves Server empty; such an item passes
                    // under "ALL", and otherwise only if the selected value is also empty.
                    switch (lgitem.ServerType)
                    {
                        case (int)RtLog.ServerTypes.stFtp: Server = cFtp; break;
                        case (int)RtLog.ServerTypes.stSmtp: Server = cSmtp; break;
                        case (int)RtLog.ServerTypes.stPop3: Server = cPop3; break;
                        case (int)RtLog.ServerTypes.stHttp: Server = cHttp; break;
                        case (int)RtLog.ServerTypes.stTime: Server = cTime; break;
                        case (int)RtLog.ServerTypes.stRadius: Server = cRadius; break;
                        case (int)RtLog.ServerTypes.stOpenVpn: Server = cOpenVpn; break;
                        case (int)RtLog.ServerTypes.stCanFD: Server = cCanFd; break;
                    }

                    // For example, selecting "SMTP" keeps only stSmtp items, and selecting "FD"
                    // keeps only stCanFD items.
                    if (ServiceList.SelectedValue == "ALL")
                        noError = true;
                    else
                        noError = (ServiceList.SelectedValue == Server);

                    if (noError)
                    {
                        row = Table.NewRow();
                        row["Date"] = lgitem.Date;
                        row["ServerType"] = Server;
                        row["Message"] = lgitem.Message;
                        Table.Rows.Add(row);
                    }
                }
                while (_RtLog.GetNextLogItem(ref pos, ref lgitem));
            }
            _RtLog.Unlock();
            _RtLog.Close();
        }
        // Rows keep the order in which the log walk returned them.
        RealTimeLogGrid.DataSource = Table;

    }

}
