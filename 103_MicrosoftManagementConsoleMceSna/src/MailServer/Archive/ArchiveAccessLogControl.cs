/*
 * Shows one page of archive access-log entries at a time, or writes the whole log to a CSV file.
 * Both paths get the archive server's address and port from ArchiveUtil.GetConnInfo on a SQL
 * connection and fetch XML pages with ArchiveClient.GetLogList. They then turn each page into
 * LogItem rows with GetLogItems, which uses the same connection to look up message owners. The
 * page spinner drives RefreshData through its ValueChanged handler, and each refresh resets the
 * spinner's maximum from the server's total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ManagementConsole.MceSnapin.Common;
using TABS.MailCarrier;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;

namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
    public partial class ArchiveAccessLogControl : UserControl, IFormViewControl
    {
        private ArchiveAccessLogFormView _formView;

        /// <summary>
        /// One log entry held as display strings; every field starts empty, so an entry missing
        /// some XML child still fills a whole grid row.
        /// </summary>
        private class LogItem
        {
            public string No;
            public string AccessTime;
            public string AgentIP;
            public string AdminID;
            public string Operation;
            public string DomainUser;
            public string MsgID;

            public LogItem()
            {
                No = AccessTime = AgentIP = AdminID = Operation = DomainUser = MsgID = "";
            }
        }

        public ArchiveAccessLogControl()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
        }

        void IFormViewControl.Initialize(FormView parentSelectionFormView)
        {
            _formView = (ArchiveAccessLogFormView)parentSelectionFormView;
        }

        public void RefreshData()
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            ArchiveUtil util = new ArchiveUtil();
            string ip;
            int port;
            util.GetConnInfo(conn, out ip, out port);

            // Rows are cleared before fetching, so a failed request or an unparsable reply leaves
            // the grid empty rather than showing the previous page.
            logGrid.Rows.Clear();
            ArchiveClient archiveClient = new ArchiveClient(ip, port);
            string accessLogList;
            // The spinner counts from one while GetLogList takes a zero-based page index, so
            // spinner value 1 requests page 0.
            int page = (int)(pageUpDown.Value - 1);
            int limit = 50;
            if (!archiveClient.GetLogList(page, limit, out accessLogList))
            {
                return;
            }

            XmlDocument docXmlLogList = new XmlDocument();
            try
            {
                docXmlLogList.LoadXml(accessLogList);
            }
            catch (XmlException)
            {
                return;
            }

            // The page count rounds up: a total of 120 with limit 50 gives 2 full pages plus a
            // remainder, so 3. A total of 0 gives 0, which Math.Max raises to 1 to match the
            // spinner's minimum.
            int total = Int32.Parse(docXmlLogList.DocumentElement.GetAttribute("total"));
            int maxPage = total / limit;
            if (total % limit > 0)
                ++maxPage;
            // If the current value is above the new maximum, NumericUpDown lowers it, which raises
            // ValueChanged and runs RefreshData again for the last page.
            pageUpDown.Maximum = Math.Max(maxPage, 1);

            foreach (LogItem logItem in GetLogItems(conn, docXmlLogList))
            {
                logGrid.Rows.Add(logItem.AccessTime, logItem.AgentIP, logItem.AdminID,
                    logItem.Operation, logItem.DomainUser, logItem.MsgID);
            }
        }

        public void ExportToCsv(string csvFile)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            ArchiveUtil util = new ArchiveUtil();
            string ip;
            int port;
            util.GetConnInfo(conn, out ip, out port);

            string accessLogList;
            // Every entry is gathered in memory before the output file is opened, so the file is
            // written only after fetching ends.
            List<LogItem> logItems = new List<LogItem>(1000);

            ArchiveClient archiveClient = new ArchiveClient(ip, port);
            // Pages of 1000 are requested from index 0 until GetLogList fails or a page yields no
            // entries; a page whose XML does not parse is skipped and the next index is tried.
            for (int page = 0, limit = 1000;
                archiveClient.GetLogList(page, limit, out accessLogList);
                ++page)
            {
                XmlDocument docXmlLogList = new XmlDocument();
                try
                {
                    docXmlLogList.LoadXml(accessLogList);
                    XmlElement elemLogList = docXmlLogList.DocumentElement;
                }
                catch (XmlException)
                {
                    continue;
                }
                List<LogItem> items = GetLogItems(conn, docXmlLogList);
                if (items.Count > 0)
                {
                    logItems.AddRange(items);
                }
                else
                {
                    break;
                }
            }

            // The file is overwritten, and UTF8Encoding(true) writes a byte order mark ahead of
            // the text.
            using (StreamWriter sw = new StreamWriter(
                csvFile, false, new UTF8Encoding(true)))
            {
                CsvWriter csvWriter = new CsvWriter(sw);
                csvWriter.WriteHeader(
                    "접속날짜,접속 IP,접속 계정,처리 명령,메시지 소유자,메시지 ID");
                foreach (LogItem logItem in logItems)
                {
                    // Each row begins with WriteNewLine, so the header needs no trailing break;
                    // the flag passed to WriteField is true for every field except the last.
                    csvWriter.WriteNewLine();
                    csvWriter.WriteField(logItem.AccessTime, true);
                    csvWriter.WriteField(logItem.AgentIP, true);
                    csvWriter.WriteField(logItem.AdminID, true);
                    csvWriter.WriteField(logItem.Operation, true);
                    csvWriter.WriteField(logItem.DomainUser, true);
                    csvWriter.WriteField(logItem.MsgID, false);
                }
                sw.Close();
            }
        }

        /// <summary>
        /// Builds one LogItem per child of the document element by matching each grandchild's
        /// element name; names not listed in the switch are ignored.
        /// </summary>
        private List<LogItem> GetLogItems(SqlConnection conn, XmlDocument xmlDoc)
        {
            List<LogItem> result = new List<LogItem>();
            XmlElement elemLogList = xmlDoc.DocumentElement;
            foreach (XmlElement elemLogItem in elemLogList.ChildNodes)
            {
                LogItem logItem = new LogItem();
                foreach (XmlElement elem in elemLogItem.ChildNodes)
                {
                    switch (elem.Name)
                    {
                        case "sno":
                            logItem.No = elem.InnerText;
                            break;
                        case "actime":
                            // Text with no offset is read as unspecified and treated as UTC by
                            // ToLocalTime, then formatted as yyyy-MM-ddTHH:mm:ss.
                            DateTime time = DateTime.Parse(elem.InnerText);
                            logItem.AccessTime = time.ToLocalTime().ToString("s");
                            break;
                        case "adminid":
                            logItem.AdminID = elem.InnerText;
                            break;
                        case "browserip4":
                            logItem.AgentIP = elem.InnerText;
                            break;
                        case "command":
                            logItem.Operation = elem.InnerText;
                            break;
                        case "msgownerid":
                            // The owner id must be GUID text, or the Guid constructor throws out
                            // of GetLogItems. A matching row is shown as user@domain from
                            // du_userId and dm_name; otherwise the raw id is kept.
                            DataSet ds = Mcsp.McDomainUserSelectById2(conn,
                                new Guid(elem.InnerText));
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                DataRow row = ds.Tables[0].Rows[0];
                                logItem.DomainUser = string.Format(
                                    "{0}@{1}", row["du_userId"], row["dm_name"]);
                            }
                            else
                            {
                                logItem.DomainUser = elem.InnerText;
                            }
                            break;
                        case "msgid":
                            logItem.MsgID = elem.InnerText;
                            break;
                    }
                }
                result.Add(logItem);
            }
            return result;
        }

        private void pageUpDown_ValueChanged(object sender, EventArgs e)
        {
            RefreshData();
        }
    }
}
