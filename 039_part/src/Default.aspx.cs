/*
 * Searches a mail archive server for one user's archived messages and lets the operator recover
 * the selected ones into the user's mailbox, download them as a zip, or export the result list to
 * CSV. A search resolves the typed address to a domain user id through the database and reads the
 * archive server address from global config. It then sends date and text conditions to
 * ArchiveClient and turns the returned XML into a string table bound to the grid. The search
 * leaves the user id and mailbox name in ViewState, and the recover and download handlers read
 * them back, so those buttons only act after a search has run. CSV export reruns the search by
 * rebinding the grid and writes the rebuilt table to a temporary file.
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
using Telerik.Windows.Zip;
using System.IO;
using System.Text;
using System.Xml;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;

public partial class MailServer_Archive_Search : System.Web.UI.Page
{
    // 페이지 로케일 언어를 설정
    protected override void InitializeCulture()
    {
        //db에서 로케일 정보를 로드해서 페이지 언어를 설정
        string locale = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral name into a specific culture for number and date
        // formatting, while the UI culture takes the name as given.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(locale);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(locale);

        base.InitializeCulture();
    }

    // 첫 페이지 호출 시 수행
    protected void Page_Load(object sender, EventArgs e)
    {
        // Defaults are set only on the first request, so on postback the user's own dates and
        // filters survive.
        if (!IsPostBack)
        {
            // 시작 일자, 끝 일자 초기화
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-3);
            // The default range is the last three days through today, e.g. opened on day 10 it
            // covers day 7 to day 10.
            EndDatePicker.SelectedDate = DateTime.Today;

            // 이메일 주소 텍스트 박스에 자동 완성 사용 안함
            MailAddrTextBox.Attributes["autocomplete"] = "off";

            // 클라이언트에 이메일 주소 자동 완성 정보를 로드
            LoadAutoCompleteData();
        }
    }

    // 적용 버튼 클릭
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Rebind makes the grid raise NeedDataSource, which reruns the whole search with the
        // current filter values.
        MsgGrid.Rebind();
    }

    // 그리드에 데이터를 불러옴
    protected void MsgGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
    {
        // Filled with the XML text of the search result by ArchiveClient.Search.
        string result = null;            // 검색 결과
        // Columns are added without a type, so each value is stored as a string, which the CSV
        // export relies on when it casts every field to string.
        DataTable table = new DataTable();
        table.Columns.Add("MsgID");         // 메시지 ID
        table.Columns.Add("From");          // 보낸 사람
        table.Columns.Add("SentTo");        // 받는 사람
        table.Columns.Add("Subject");       // 제목
        table.Columns.Add("RsTime");        // 수신 시각
        table.Columns.Add("MsgSize");       // 크기
        table.Columns.Add("AttachCount");   // 첨부 개수
        table.Columns.Add("AttachFiles");   // 첨부 파일 이름들
        // Keeps the byte count for CSV export, while MsgSize holds the formatted text for display.
        table.Columns.Add("RawMsgSize");    // 크기(정수)

        // 이메일 주소는 필수이므로 빈 문자열이면 바로 빈 데이터 테이블 설정 후 리턴
        if (MailAddrTextBox.Text.Trim() == "")
        {
            // An empty table, not null, is bound so the grid still renders its columns with no
            // rows.
            MsgGrid.DataSource = table;
            return;
        }

        // Created but not opened here. GetConnInfo opens and closes it on its own.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // 이메일 주소로 도메인 사용자 아이디를 추출
        Guid duId = GetDomainUserId(conn, MailAddrTextBox.Text.Trim());

        // 검색 대상
        ViewState["duId"] = duId;
        // Also kept in session under "archive-duid", so other requests in the same session can
        // read the searched user.
        Session["archive-duid"] = duId;
        // The mailbox is cleared before any early return, so a failed lookup leaves it empty and
        // RecoverButton_Click refuses to run.
        ViewState["mailbox"] = "";

        // Empty means the address was not in login@domain form or did not match exactly one domain
        // user.
        if (duId == Guid.Empty)
        {
            // 이메일 주소가 없으면 빈 데이터 테이블 설정 후 리턴
            MsgGrid.DataSource = table;
            // Registers a client script that calls ShowUserNotFoundError once the page has loaded.
            ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowUserNotFoundError", "ShowUserNotFoundError()", true);
            return;
        }

        string serverIp;
        int port;

        // 보관 서버로 연결을 위해 설정 정보를 추출
        GetConnInfo(conn, out serverIp, out port);

        // 검색할 항목을 구성
        ArchiveClient.SearchQuery queries = new ArchiveClient.SearchQuery();
        // A missing date falls back to the current time.
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;
        // Makes the end bound exclusive. An end date of day 10 becomes day 11 at midnight, so the
        // Less comparison keeps every message from day 10.
        endDate = endDate.AddDays(1);   // 일단위 비교이므로 다음 일로 함.

        // 시작 & 끝 일자는 필수 항목임.
        queries.Add(new ArchiveClient.SearchItem("rstime", beginDate.ToUniversalTime().ToString("s"), ArchiveClient.SearchItem.Compare.Greater));
        queries.Add(new ArchiveClient.SearchItem("rstime", endDate.ToUniversalTime().ToString("s"), ArchiveClient.SearchItem.Compare.Less));

        string fromAddr = FromAddrTextBox.Text.Trim();
        if (fromAddr != "")
        {
            // The same text is matched against both the sender address and the sender display
            // name.
            queries.Add(new ArchiveClient.SearchItem("fromaddr", fromAddr, ArchiveClient.SearchItem.Compare.Contain));
            queries.Add(new ArchiveClient.SearchItem("fromname", fromAddr, ArchiveClient.SearchItem.Compare.Contain));
        }

        string toAddr = ToAddrTextBox.Text.Trim();
        if (toAddr != "")
        {
            queries.Add(new ArchiveClient.SearchItem("sentto", toAddr, ArchiveClient.SearchItem.Compare.Contain));
        }

        string subj = SubjectTextBox.Text.Trim();
        if (subj != "")
        {
            queries.Add(new ArchiveClient.SearchItem("subject", subj, ArchiveClient.SearchItem.Compare.Contain));
        }

        string body = BodyTextBox.Text.Trim();
        if (body != "")
        {
            queries.Add(new ArchiveClient.SearchItem("searchtext", body, ArchiveClient.SearchItem.Compare.Contain));
        }

        // A count of 0 or less adds no condition. Otherwise only messages with more attachments
        // than this number match.
        int attCount = int.Parse(AttachCountTextBox.Text);
        if (attCount > 0)
        {
            queries.Add(new ArchiveClient.SearchItem("attachcount", attCount.ToString(), ArchiveClient.SearchItem.Compare.Greater));
        }

        // 보관 서버에 검색을 요청
        ArchiveClient client = new ArchiveClient(serverIp, port);
        // Passed to Search as the number of results to return.
        int numResult = int.Parse(ResultCountTextBox.Text);

        // 검색 대상
        ViewState["mailbox"] = MboxDropDownList.SelectedValue;

        // On false, LastErrorCode picks a license or network error script. Any other failure
        // leaves the table empty with no message.
        if (client.Search(duId, MboxDropDownList.SelectedValue, numResult, queries, out result))
        {
            XmlDocument doc = new XmlDocument();

            // 검색 결과에서 한 메시지 정보를 추출해서 데이터 테이블 설정
            try
            {
                // If the text is not well-formed XML, LoadXml throws before any row is added, and
                // the catch below leaves the table empty.
                doc.LoadXml(result);

                // Each child of the document element is one message, and its child elements are
                // the fields. Names not listed in the switch are ignored.
                foreach (XmlElement rootElem in doc.DocumentElement.ChildNodes)
                {
                    DataRow row = table.NewRow();

                    // Name and address are gathered separately and combined into the From column
                    // after all fields are read.
                    string fromName = "";
                    string fromAddress = "";
                    foreach (XmlElement elem in rootElem.ChildNodes)
                    {
                        switch (elem.Name)
                        {
                            case "msgid":
                                row["MsgID"] = elem.InnerText;
                                break;
                            case "fromname":
                                fromName = elem.InnerText;
                                break;
                            case "fromaddr":
                                fromAddress = elem.InnerText;
                                break;
                            case "sentto":
                                row["SentTo"] = elem.InnerText;
                                break;
                            case "subject":
                                // An empty subject is shown as a fixed placeholder text instead of
                                // a blank cell.
                                row["Subject"] = elem.InnerText.Length > 0 ? elem.InnerText : "[제목없음]";
                                break;
                            case "rstime":
                                {
                                    DateTime ts = DateTime.Parse(elem.InnerText);
                                    // ToLocalTime treats a value parsed without a zone as UTC. The
                                    // resulting "s" string is also what DownloadButton_Click puts
                                    // into zip entry names.
                                    row["RsTime"] = ts.ToLocalTime().ToString("s");      // UTC를 서버의 로컬 타임으로 변경
                                }
                                break;
                            case "msgsize":
                                {
                                    int msgSize = int.Parse(elem.InnerText);
                                    // The formatted size is for display, and the raw integer is
                                    // kept for CSV.
                                    row["MsgSize"] = WebUtil.GetFormattedFileSize(msgSize);
                                    row["RawMsgSize"] = msgSize;
                                }
                                break;
                            case "attachcount":
                                row["AttachCount"] = elem.InnerText;
                                break;
                            case "attachments":
                                {
                                    string files = "";

                                    foreach (XmlElement attElem in elem.ChildNodes)
                                    {
                                        // The first child of each attachment is its file name and
                                        // the second its size in bytes. Two attachments give
                                        // "a.txt(size), b.pdf(size)".
                                        string attFileName = attElem.ChildNodes[0].InnerText;
                                        int attFileSize = int.Parse(attElem.ChildNodes[1].InnerText);

                                        if (files.Length > 0)
                                        {
                                            files += ", ";
                                        }
                                        files += String.Format("{0}({1})", attFileName, WebUtil.GetFormattedFileSize(attFileSize));
                                    }

                                    row["AttachFiles"] = files;
                                }
                                break;
                        }
                    }
                    // A name "Sales" with address "s@x" becomes "Sales (s@x)". With no name the
                    // result starts with a space.
                    row["From"] = String.Format("{0} ({1})", fromName, fromAddress);

                    table.Rows.Add(row);
                }
            }
            catch (XmlException)
            {
                // do nothing
            }
        }
        else if (client.LastErrorCode == ArchiveClient.ReturnCode.ErrorLicense)
        {
            ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowLicenseError", "ShowLicenseError()", true);
        }
        else if (client.LastErrorCode == ArchiveClient.ReturnCode.ErrorNetwork)
        {
            ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowNetworkError", "ShowNetworkError()", true);
        }

        // The table is bound on every path past the user lookup, so search failures show an empty
        // grid.
        MsgGrid.DataSource = table;
    }

    // 복구 버튼
    protected void RecoverButton_Click(object sender, EventArgs e)
    {
        // 검색 대상
        Guid duId = ViewState["duId"] == null ? Guid.Empty : (Guid)ViewState["duId"];
        // Both values come from the last search. The duId null check covers a postback before any
        // search has run.
        string mailbox = (string)ViewState["mailbox"];

        // Recovery needs selected rows and a search that found a user and recorded a mailbox.
        if (MsgGrid.SelectedItems.Count == 0 || duId == Guid.Empty || mailbox == "")
        {
            return;
        }

        int resCount = 0;       // 결과 개수

        // Set when an error script is registered, so the result popup is not shown on top of it.
        bool isDisconnected = false;

        // The caller's address and login name are passed to every GetMessage call along with the
        // action name "recover".
        string rmip = Request.UserHostAddress;      // 원도어 사용자 IP주소
        string whoami = Context.User.Identity.Name; // 원도어 사용자 ID

        string connString = GlobalConfig.ConnString;
        // One connection serves all steps. GetConnInfo opens and closes it, and it is reopened
        // before the loop and closed in finally.
        SqlConnection conn = new SqlConnection(connString);

        // 전체 try 블럭 예외가 발생하면 전체 작업을 중단하고 db 커넥션을 끊음. (메시지가 하나라도 복구에 실패하면 작업 중단)
        try
        {
            string serverIp;
            int port;

            // 임시 파일을 관리할 그룹을 만듬
            string tempDir = Server.MapPath("~/WebTemp");
            // The group is shared by every MailboxMsg created in the loop below.
            TABS.MailCarrier.AuxLib.FileGroup fileGrp = new TABS.MailCarrier.AuxLib.FileGroup(connString, tempDir);

            // 보관 서버로 연결하기 위한 설정 정보를 추출
            GetConnInfo(conn, out serverIp, out port);

            // 복구할 사용자 메일박스 정보를 추출
            Guid mailboxId;
            Guid folderId;

            // Both ids stay Guid.Empty when the user has no mailbox by that name or no single root
            // folder.
            GetMailboxInfo(conn, duId, mailbox == "inbox" ? "mcInbox" : "mcSent", out mailboxId, out folderId);

            // 보관 서버로 연결을 시도
            ArchiveClient client = new ArchiveClient(serverIp, port);

            // 원도어로 연결
            conn.Open();

            // 선택된 항목을 복구 처리
            foreach (GridDataItem eachItem in MsgGrid.SelectedItems)
            {
                // MsgID is read from the grid's data keys by item index, so the grid must declare
                // MsgID as a data key. Malformed text makes the Guid constructor throw, and the
                // outer catch ends the whole loop.
                Guid msgId = new Guid(eachItem.OwnerTableView.DataKeyValues[eachItem.ItemIndex]["MsgID"].ToString());

                // 보관된 메시지를 얻음
                byte[] content;
                if (client.GetMessage(duId, mailbox, msgId, rmip, whoami, "recover", out content))
                {
                    // 임시 폴더에 보관된 메시지를 저장
                    string tempPath = String.Format("{0}\\{1}.eml", tempDir, msgId);

                    // 보관된 메시지 쓰기
                    FileStream stream = new FileStream(tempPath, FileMode.Create);
                    // Disposing the writer also closes the FileStream it wraps.
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        writer.Write(content);
                        writer.Close();
                    }

                    // 복구를 위해 캐싱 폴더로 메시지를 복사함 (이때 원도어로 Put Mail을 호출해서 해당 메시지의 사용자, 폴더를 정함)
                    Guid cacheMsgId = Guid.NewGuid();
                    MailboxMsg msg = new MailboxMsg(connString, fileGrp);
                    // The message is saved as read into the mailbox root folder. Only a true
                    // return counts as recovered.
                    if (msg.SaveIntoFolder(tempPath, cacheMsgId, folderId, Mcsp.MsgNewFlag.eRead, Mcsp.MsgActionFlag.eNull, ""))
                    {
                        resCount++;     // 복구 성공 카운트
                    }

                    // The temporary file is deleted whether or not the save succeeded.
                    File.Delete(tempPath);
                }
                else
                {
                    // Network and license errors stop the loop. Any other failure skips this
                    // message and continues with the next.
                    if (client.LastErrorCode == ArchiveClient.ReturnCode.ErrorNetwork)
                    {
                        ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowNetworkError", "ShowNetworkError()", true);
                        isDisconnected = true;
                        break;
                    }
                    else if (client.LastErrorCode == ArchiveClient.ReturnCode.ErrorLicense)
                    {
                        ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowLicenseError", "ShowLicenseError()", true);
                        isDisconnected = true;
                        break;
                    }
                }
            }
        }
        catch
        {
            // do nothing
        }
        finally
        {
            // The catch above swallows any exception, so the result popup still reports how many
            // messages were recovered before the failure.
            conn.Close();
        }

        // Example: three selected, two saved, with no network or license error, calls
        // ShowRecoverResult(2).
        if (!isDisconnected)
        {
            // 결과를 보여줌
            ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowRecoverResult", "ShowRecoverResult(" + resCount + ")", true);
        }
    }

    // 다운로드 버튼
    protected void DownloadButton_Click(object sender, EventArgs e)
    {
        // 검색 정보
        Guid duId = (Guid)ViewState["duId"];
        // Read from the last search, so an archive message is fetched from the mailbox that was
        // searched.
        string mailbox = (string)ViewState["mailbox"];

        string rmip = Request.UserHostAddress;      // 원도어 사용자 IP주소
        string whoami = Context.User.Identity.Name; // 원도어 사용자 ID

        int resCount = 0;       // 결과 개수

        bool isDisconnected = false;    // 로그연결 실패여부

        // 압축파일 이름
        string zipFileName = ToFileName(String.Format("{0}-{1}-{2}.zip", MailAddrTextBox.Text.Trim(), mailbox, Guid.NewGuid()));

        // 데이터베이스 접속 문자열
        string connString = GlobalConfig.ConnString;
        SqlConnection conn = new SqlConnection(connString);

        // 전체 try 블럭 예외가 발생하면 전체 작업을 중단하고 db 커넥션을 끊음. (메시지가 하나라도 복구에 실패하면 작업 중단)
        try
        {
            string serverIp;
            int port;

            // 보관 서버로 연결을 위해 설정 정보를 추출
            GetConnInfo(conn, out serverIp, out port);

            // 임시 폴더 정보
            string tempDir = Server.MapPath("~/WebTemp");

            // 다운로드할 파일의 전체 경로
            string zipPath = String.Format("{0}\\{1}", tempDir, zipFileName);

            // Zip 파일 생성
            using (Stream stream = File.Open(zipPath, FileMode.Create))
            {
                // The archive is disposed before the outer file stream, so it finishes writing the
                // zip before the file is closed.
                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, false, null))
                {
                    // 보관 서버로 연결을 시도
                    ArchiveClient client = new ArchiveClient(serverIp, port);

                    // 선택된 항목을 다운로드 처리
                    foreach (GridDataItem eachItem in MsgGrid.SelectedItems)
                    {
                        Guid msgId = new Guid(eachItem.OwnerTableView.DataKeyValues[eachItem.ItemIndex]["MsgID"].ToString());

                        // RsTime must also be a grid data key. It holds the local "s" time set
                        // during the search.
                        string rsTime = eachItem.OwnerTableView.DataKeyValues[eachItem.ItemIndex]["RsTime"].ToString();

                        // 보관된 메시지를 얻음
                        byte[] content;
                        if (client.GetMessage(duId, mailbox, msgId, rmip, whoami, "download", out content))
                        {
                            // Zip 파일에 메시지 파일 생성
                            string entryName = String.Format("{0:D4}-{1}.eml", resCount, rsTime);
                            using (ZipArchiveEntry zipFile = archive.CreateEntry(entryName))
                            {
                                // Flush pushes the buffered bytes into the entry stream before the
                                // entry is disposed at the end of the using block.
                                BinaryWriter writer = new BinaryWriter(zipFile.Open());
                                writer.Write(content);
                                writer.Flush();
                            }
                            // Only successful fetches advance the counter, so entry numbers have
                            // no gaps.
                            resCount++;     // 복구 성공 카운트
                        }
                        else
                        {
                            if (client.LastErrorCode == ArchiveClient.ReturnCode.ErrorNetwork)
                            {
                                ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowNetworkError", "ShowNetworkError()", true);
                                isDisconnected = true;
                                break;
                            }
                            else if (client.LastErrorCode == ArchiveClient.ReturnCode.ErrorLicense)
                            {
                                ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowLicenseError", "ShowLicenseError()", true);
                                isDisconnected = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        catch
        {
            // do nothing
        }
        finally
        {
            conn.Close();
        }

        // The zip is offered even when some messages were skipped. Only a network or license error
        // suppresses it.
        if (!isDisconnected)
        {
            // 클라이언트에서 다운로드를 하도록 한다.
            string url = String.Format("../../WebTemp/{0}", zipFileName);
            // The path climbs two levels from the page to WebTemp and is escaped for use inside a
            // JavaScript string literal.
            ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "DownloadResult", "DownloadResult('" + WebUtil.EncodeJsString2(url) + "')", true);
        }
    }

    // CSV 버튼
    protected void CsvButton_Click(object sender, EventArgs e)
    {
        // Rebinding reruns NeedDataSource, so the export reflects the current filter fields rather
        // than the rows last shown.
        MsgGrid.Rebind();

        DataTable table = MsgGrid.DataSource as DataTable;

        string csvFile = String.Format("{0}.csv", Guid.NewGuid());
        string csvPath = String.Format("{0}\\{1}", Server.MapPath("~/WebTemp"), csvFile);

        // Written in the system's default code page, not UTF-8.
        using (StreamWriter w = new StreamWriter(csvPath, false, Encoding.Default))
        {
            // Seven header columns match the seven fields written per row. MsgID is not exported.
            string header = "보낸 사람,받는 사람,제목,시각,크기,첨부 개수,첨부 파일";
            w.WriteLine(header);

            foreach (DataRow row in table.Rows)
            {
                WriteField(w, (string)row["From"], true);
                WriteField(w, (string)row["SentTo"], true);
                WriteField(w, (string)row["Subject"], true);
                WriteField(w, (string)row["RsTime"], true);
                // The raw byte count is exported instead of the formatted size.
                WriteField(w, (string)row["RawMsgSize"], true);
                WriteField(w, (string)row["AttachCount"], true);
                // AttachFiles is set only when the message had an attachments element. Otherwise
                // the cell is DBNull and the field is skipped.
                if (!(row["AttachFiles"] is DBNull))
                {
                    WriteField(w, (string)row["AttachFiles"], true);
                }

                // Every field is written with a trailing comma, so each line ends with a comma
                // before the newline.
                w.WriteLine();
            }

            w.Close();
        }

        // 클라이언트에서 다운로드를 하도록 한다.
        string url = String.Format("Download.ashx?file={0}&name={0}", csvFile);
        // The same generated name is passed as both the stored file and the download name.
        ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "DownloadResult", "DownloadResult('" + url + "')", true);
    }

    // 보관 서버와 연결 정보를 추출
    private void GetConnInfo(SqlConnection conn, out string serverIp, out int port)
    {
        // Any failure here, such as no connection, a missing value or a non-numeric port, falls
        // back to a fixed local address and port. Finally closes the connection either way.
        try
        {
            conn.Open();

            Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
            string strPort;
            Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out strPort);
            port = int.Parse(strPort);
        }
        catch
        {
            serverIp = "127.0.0.1";
            port = 19997;
        }
        finally
        {
            conn.Close();
        }
    }

    // 이메일 주소에 대한 도메인 사용자 아이디를 추출
    private Guid GetDomainUserId(SqlConnection conn, string mailAddress)
    {
        // 도메인 사용자 아이디
        Guid duId = Guid.Empty;

        // '@'을 기준으로 분할
        string[] role = mailAddress.Split('@');
        // Exactly one '@' is required. "a@b@c" splits into three parts and yields Guid.Empty.
        if (role.Length == 2)
        {
            // 로그인 아이디, 도메인명
            DataSet userDs = Mcsp.McDomainUserSelectByUser(conn, role[0], role[1]);
            // Only a single matching user is accepted. No match or several matches leave
            // Guid.Empty.
            if (userDs.Tables[0].Rows.Count == 1)
            {
                duId = McspUtil.GetScalarGuid(userDs, "du_id");
            }
        }

        return duId;
    }

    // 사용자 메일박스 정보를 추출
    private void GetMailboxInfo(SqlConnection conn, Guid duId, string mboxName, out Guid mailboxId, out Guid folderId)
    {
        // Assigned first so callers get Guid.Empty when no mailbox name matches.
        mailboxId = Guid.Empty;
        folderId = Guid.Empty;

        DataSet mboxDs = Mcsp.McRsMailboxSelectByOwner(conn, duId);
        foreach (DataRow row in mboxDs.Tables[0].Rows)
        {
            string name = (string)row["mb_name"];

            // The comparison is exact and case-sensitive, and the first matching mailbox wins.
            if (name == mboxName)
            {
                mailboxId = (Guid)row["mb_id"];
                folderId = GetMailboxRootFolderId(conn, mailboxId);
                break;
            }
        }
    }

    // 뿌리 폴더 아이디 추출
    private Guid GetMailboxRootFolderId(SqlConnection conn, Guid mailboxId)
    {
        DataSet rootDs = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId);

        // 뿌리 폴더 아이디 찾기
        DataRow[] rootRow = rootDs.Tables[0].Select(string.Format("md_parent='{0}'", Guid.Empty.ToString()));
        // With zero or several root folders, Guid.Empty is returned.
        if (rootRow.Length == 1)
        {
            return (Guid)rootRow[0]["md_id"];
        }

        return Guid.Empty;
    }

    // 파일 이름에 사용할 수 없는 문자를 '_'로 바꿈
    private static string ToFileName(string name)
    {
        // Each invalid character becomes '_', e.g. "a/b:c" becomes "a_b_c" where both are invalid.
        foreach (char c in Path.GetInvalidFileNameChars())
        {
            name = name.Replace(c, '_');
        }
        return name;
    }

    private void WriteField(StreamWriter sw, string value, bool delimeter)
    {
        // A value containing a comma or newline is wrapped in double quotes, e.g. A, B becomes "A,
        // B". Other values are written as they are.
        if (value.IndexOf(',') >= 0 || value.IndexOf('\n') >= 0)
        {
            sw.Write("\"" + value + "\"");
        }
        else
        {
            sw.Write(value);
        }

        if (delimeter)
        {
            sw.Write(",");
        }
    }

    // 이메일 주소 자동 완성 데이터를 로드
    private void LoadAutoCompleteData()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        bool added = false;
        StringBuilder builder = new StringBuilder();

        // Builds one statement such as var autoCmplArray = new Array('a','b'); for the client-side
        // autocomplete.
        builder.Append("var autoCmplArray = new Array(");

        // 도메인 사용자 전체를 검색
        DataSet ds = Mcsp.McDomainUserSelectAll(conn);
        if (ds.Tables[0].Rows.Count > 0)
        {
            // 이메일 주소를 "aaa@bbb.com"형태의 문자열로만듬
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Takes the first column of each domain user row.
                string email = dr[0].ToString();      // 첫번째 필드가 '로그인 아이디'(이메일 주소 앞부분)

                // The flag puts a comma between items but not before the first. With no users the
                // array is empty.
                if (added)
                {
                    builder.Append(",");
                }
                else
                {
                    added = true;
                }

                // Each value is escaped for a single-quoted JavaScript literal.
                builder.Append(string.Format("'{0}'", WebUtil.EncodeJsString2(email)));
            }
        }

        builder.Append(");");

        // 스크립트 블럭을 작성
        if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "autoComplete"))
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "autoComplete", builder.ToString(), true);
        }
    }

    // 빈 이메일 주소 자동 완성 데이터를 로드
    protected void LoadEmptyAutoCompleteData()
    {
        // Declares an empty array under the same script key, giving the client script a defined
        // variable with no suggestions.
        string script = "var autoCmplArray = new Array();";

        // 스크립트 블럭을 작성
        if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "autoComplete"))
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "autoComplete", script, true);
        }
    }
}
