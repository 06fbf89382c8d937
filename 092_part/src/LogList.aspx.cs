/*
 * Fills a paged Telerik grid with archive-server operation logs. When the grid asks for data, the
 * page reads the archive server's address and port from global configuration and asks an
 * ArchiveClient for one page of log records as XML. Each record becomes a row of a fixed-column
 * DataTable. Owner IDs in the records are turned into user@domain strings through a database
 * lookup, and the XML's total attribute drives the grid's virtual paging.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using TABS.MailCarrier;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;

/// <summary>
/// 日志查看页面后台逻辑
/// </summary>
public class MailServer_Archive_LogList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Telerik.Web.UI.RadGrid LogGrid;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile => (System.Web.Profile.DefaultProfile)Context.Profile;
    protected ASP.global_asax ApplicationInstance => (ASP.global_asax)Context.ApplicationInstance;

    /// <summary>
    /// 页面语言多国语言加载
    /// </summary>
    protected override void InitializeCulture()
    {
        string uiLanguage = WebUser.CurrentUser.UiLanguage;
        // CurrentCulture uses CreateSpecificCulture so that a neutral language setting still
        // yields a culture usable for date and number formatting, while the UI culture may stay
        // neutral for resource lookup.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(uiLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(uiLanguage);
        base.InitializeCulture();
    }

    /// <summary>
    /// 页面加载事件
    /// </summary>
    /// <param name="sender">触发事件的对象</param>
    /// <param name="e">事件参数</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack) { }
    }

    /// <summary>
    /// Telerik raises this whenever the grid needs rows, including on each page change, so every
    /// page change sends a new request for just that page.
    /// </summary>
    protected void LogGrid_NeedDataSource(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        string logs = null;

        string serverIp;
        int port;
        SqlConnection sqlconn = new SqlConnection(GlobalConfig.ConnString);
        // Must run before the ArchiveClient is built, because it supplies the endpoint.
        GetConnInfo(sqlconn, out serverIp, out port);

        // Columns are declared up front so the grid gets the same schema even when the call fails
        // or the XML has no records.
        DataTable dt = new DataTable();
        dt.Columns.Add("No");
        dt.Columns.Add("AccessTime");
        dt.Columns.Add("AdminID");
        dt.Columns.Add("AgentIP");
        dt.Columns.Add("Operation");
        dt.Columns.Add("DomainUser");
        dt.Columns.Add("MsgID");

        ArchiveClient ac = new ArchiveClient(serverIp, port);

        // Only the current page is requested: with PageSize 10 and CurrentPageIndex 2, the request
        // covers the third block of ten records.
        if (ac.GetLogList(LogGrid.CurrentPageIndex, LogGrid.PageSize, out logs))
        {
            // 转换 XML
            int total = 0;
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.LoadXml(logs);
                XmlElement root = xml.DocumentElement;
                // The total counts all records on the server, not just the ones on this page.
                total = Int32.Parse(root.GetAttribute("total"));
                foreach (XmlElement rec in root.ChildNodes)
                {
                    DataRow dr = dt.NewRow();
                    foreach (XmlElement item in rec.ChildNodes)
                    {
                        switch (item.Name)
                        {
                            case "sno":
                                dr["No"] = item.InnerText;
                                break;
                            case "actime":
                                // ToLocalTime treats a parsed value that carries no zone as UTC,
                                // and the "s" format yields the sortable yyyy-MM-ddTHH:mm:ss
                                // pattern.
                                DateTime time = DateTime.Parse(item.InnerText);
                                dr["AccessTime"] = time.ToLocalTime().ToString("s");
                                break;
                            case "adminid":
                                dr["AdminID"] = item.InnerText;
                                break;
                            case "browserip4":
                                dr["AgentIP"] = item.InnerText;
                                break;
                            case "command":
                                dr["Operation"] = item.InnerText;
                                break;
                            case "msgownerid":
                                // The owner ID is a GUID, and when no matching domain user is
                                // found, the raw GUID text is shown instead.
                                DataSet ds_du = Mcsp.McDomainUserSelectById2(sqlconn, new Guid(item.InnerText));
                                if (ds_du.Tables[0].Rows.Count > 0)
                                {
                                    DataRow dr_du = ds_du.Tables[0].Rows[0];
                                    dr["DomainUser"] = String.Format("{0}@{1}",
                                        dr_du["du_userId"].ToString(), dr_du["dm_name"].ToString());
                                }
                                else
                                {
                                    dr["DomainUser"] = item.InnerText;
                                }
                                break;
                            case "msgid":
                                dr["MsgID"] = item.InnerText;
                                break;
                            default:
                                //其他忽略
                                break;
                        }
                    }

                    dt.Rows.Add(dr);
                }
            }
            catch (XmlException)
            {
                //转换出错时返回的DataTable结构应该不变
            }
            // This drives virtual paging: with total 45 and PageSize 10 the pager shows five
            // pages, although dt holds at most ten rows. If an XmlException is thrown before the
            // total is read, this stays 0.
            LogGrid.MasterTableView.VirtualItemCount = total;
        }

        LogGrid.DataSource = dt;
    }

    /// <summary>
    /// Reads the archive server endpoint from the MajServerIP and MajListenPort config values,
    /// opening the connection and closing it again in finally.
    /// </summary>
    private void GetConnInfo(SqlConnection conn, out string serverIp, out int port)
    {
        try
        {
            conn.Open();
            Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
            string sPort;
            Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out sPort);
            port = Int32.Parse(sPort);
        }
        catch
        {
            // Any failure, including a non-numeric port, replaces both values with the loopback
            // address and port 19997, even if the IP had already been read.
            serverIp = "127.0.0.1";
            port = 19997;
        }
        finally
        {
            conn.Close();
        }
    }
}
