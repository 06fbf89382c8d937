/*
 * Loads and saves one mail domain's spam-filter settings through a web form. On the first request,
 * Page_Load reads the domain's filter flags, recipient limit, RBL servers, exception IPs and
 * domains, and notification schedule into the controls, and ApplyButton_Click writes them back.
 * Between those two steps the add and delete handlers change only the controls. Removed exception
 * entries are queued in two lists kept in ViewState so they survive postbacks. On Apply, the main
 * row is updated, queued exceptions are deleted, entries marked new are inserted, and notification
 * settings are saved, all on one connection.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using Resources;
using Telerik.Web.UI;
using TABS.MailCarrier.StgBase;

public partial class Domain_SpamConfig : System.Web.UI.Page
{
    /// <summary>
    /// Each value is a single bit, so several days combine into one integer mask. For example,
    /// Monday and Wednesday give 2 | 8 = 10; dmn_week is stored and read in this form.
    /// </summary>
    protected enum DayOfWeek
    {
        Sun = 1,
        Mon = 2,
        Tue = 4,
        Wed = 8,
        Thu = 16,
        Fri = 32,
        Sat = 64
    }
    
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Parsed from the "value" request parameter on every request, postbacks included, so the click
    /// handlers act on the same domain the page was opened for.
    /// </summary>
    private Guid _domainId;
    /// <summary>
    /// Holds the IPs of exception entries removed in the browser; they are turned into database
    /// deletes on Apply. The list lives in ViewState because page fields do not survive between
    /// requests.
    /// </summary>
    private List<string> _delSpam;
    /// <summary>
    /// Works like _delSpam but for exception domains, holding each domain's text.
    /// </summary>
    private List<string> _delDomainSpam;


    /// <summary>
    /// Culture is set here, before controls are built, so number formatting, date formatting and
    /// resource strings follow the user's UI language.
    /// </summary>
    protected override void InitializeCulture()
    {
        string uiLanguage = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLanguage);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // new Guid throws FormatException when the parameter is not a GUID, so the page cannot
        // load without a valid domain id.
        _domainId = new Guid(WebParam.GetStrParamValue("value"));

        if (!IsPostBack)
        {
            WebUser.AdminInfo webUser = WebUser.CurrentUser;
            // A domain administrator opening another domain gets a page with Apply disabled and no
            // settings loaded.
            if (webUser.GroupType == Mcsp.AccessGroupType.DomainAdmin && webUser.DmId != _domainId)
            {
                ApplyButton.Enabled = false;
                return;
            }

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Mcsp.McDomainSpamSelectById(conn, _domainId);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                TitleLabel.Text = GetDomainName(conn);

                // Each checkbox below mirrors one bit of the stored flag value.
                Mcsp.SpamFilterFlag flag = (Mcsp.SpamFilterFlag)row["dms_flag"];
                RcptToCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.RcptCountLimited) > 0);
                RcptToTextBox.Text = ((int)row["dms_maxRcpt"]).ToString();
                SPFCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.SpfChecked) > 0);
                spf2CheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.Spf2Checked) > 0);
                SpamoutCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.SpamOutChecked) > 0);
                DkCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.DkChecked) > 0);
                FromCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.AdminList) > 0);
                ContactCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.ContactList) > 0);
                ScriptAttCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.AttScriptChecked) > 0);
                PeattCheckBox.Checked = ((flag & Mcsp.SpamFilterFlag.AttPeChecked) > 0);

                // The stored format is "server,T;server,F;", where T or F marks whether that
                // server is enabled.
                string rbls = (string)row["dms_Rbls"];
                string[] rblArray = rbls.Split(';');
                foreach (string rblElement in rblArray)
                {
                    // The trailing semicolon leaves an empty last element after Split, and that
                    // element is skipped here.
                    if (rblElement != "")
                    {
                        // Splits at the first comma: the text before it is the server name and the
                        // text after it is the marker. Any marker other than "T" loads as
                        // unchecked.
                        string text = rblElement.Substring(0, rblElement.IndexOf(','));
                        string enable = rblElement.Substring(rblElement.IndexOf(',') + 1);
                        RadTreeNode node = new RadTreeNode(text);
                        node.Checked = (enable == "T");
                        RblServerTree.Nodes.Add(node);
                    }
                }

                // Spam recv ip 차단 예외
                ds = Mcsp.McDomainSpamExceptSelectById(conn, _domainId);
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    string ip = (string)r["ex_ip"];
                    string tag = McspUtil.IsNull(r["ex_tag"], "");
                    // The value has two parts, "ip|tag", while items added in the browser carry a
                    // third "new" part. ApplyButton_Click relies on that difference to insert only
                    // new items.
                    ListItem newItem = new ListItem(string.Format("{0} [{1}]", ip, tag), string.Format("{0}|{1}", ip, tag));
                    newItem.Attributes["new"] = "false";
                    SpamExListBox.Items.Add(newItem);
                }

                // Spam recv 차단 예외 도메인
                if (GlobalConfig.SchemaVersion > 671)
                {
                    ds = Mcsp.McDomainSpamExcept2SelectById(conn, _domainId);
                    foreach (DataRow r in ds.Tables[0].Rows)
                    {
                        string domain = (string)r["ex_domain"];
                        // Items loaded here get a Value equal to their text, so on Apply only
                        // items added later with the Value "new" are inserted.
                        SpamExDomainListBox.Items.Add(new ListItem(domain));
                    }
                }

                // Notification settings are only loaded and saved from this schema version onward.
                if (GlobalConfig.SchemaVersion >= 730)
                {
                    ds = Mcsp.McDomainSpamNotifySelectById(conn, _domainId);
                    if (ds.Tables[0].Rows.Count == 1)
                    {
                        DataRow r = ds.Tables[0].Rows[0];
                        SnApplyCheckBox.Checked = ((int)r["dmn_apply"] == 1);

                        int state = (int)r["dmn_week"];
                        WeekCheckBox1.Checked = ((state & (int)DayOfWeek.Sun) > 0);
                        WeekCheckBox2.Checked = ((state & (int)DayOfWeek.Mon) > 0);
                        WeekCheckBox3.Checked = ((state & (int)DayOfWeek.Tue) > 0);
                        WeekCheckBox4.Checked = ((state & (int)DayOfWeek.Wed) > 0);
                        WeekCheckBox5.Checked = ((state & (int)DayOfWeek.Thu) > 0);
                        WeekCheckBox6.Checked = ((state & (int)DayOfWeek.Fri) > 0);
                        WeekCheckBox7.Checked = ((state & (int)DayOfWeek.Sat) > 0);

                        TimeListTextBox.Text = (string)r["dmn_timelist"];                        
                        FromAddrTextBox.Text = (string)r["dmn_fromaddr"];
                        FromNameTextBox.Text = (string)r["dmn_fromname"];
                        SubjectTextBox.Text = (string)r["dmn_subject"];
                        BodyTextBox.Text = (string)r["dmn_bodyhtml"];
                        // The value is stored in hours and shown in days: 168 hours shows as 7.
                        LinkValidDayTextBox.Text = ((int)r["dmn_linkvalidhour"]/24).ToString();
                    }
                    else
                    {
                        // When no notification row exists yet, the form is seeded with defaults,
                        // including a body template read from App_Data.
                        FromAddrTextBox.Text = "postmaster";
                        FromNameTextBox.Text = "스팸알리미";
                        SubjectTextBox.Text = "스팸 메일 요약입니다.";
                        BodyTextBox.Text = File.ReadAllText(Request.MapPath("~/App_Data/spam_notify.htm"));
                        LinkValidDayTextBox.Text = "7";
                    }

                    ds = Mcsp.McDomainSelectById(conn, _domainId);
                    if (ds.Tables[0].Rows.Count == 1)
                    {
                        DomainLabel.Text = (string)ds.Tables[0].Rows[0]["dm_name"];
                    }
                }
            }

            // Delete List
            _delSpam = new List<string>();
            // Empty queues are created only on the first request; on postbacks they are restored
            // from ViewState below.
            ViewState["_delSpam"] = _delSpam;
            _delDomainSpam = new List<string>();
            ViewState["_delDomainSpam"] = _delDomainSpam;
        }
        else
        {
            _delSpam = (List<string>)ViewState["_delSpam"];
            _delDomainSpam = (List<string>)ViewState["_delDomainSpam"];
        }
    }

    /// <summary>
    /// Returns the empty string when no domain row exists.
    /// </summary>
    protected string GetDomainName(SqlConnection conn)
    {
        string name = "";
        DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            name = (string)row["dm_name"];
        }
        return name;
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo webUser = WebUser.CurrentUser;
        // The ownership check from Page_Load is repeated here so that a postback cannot save
        // another domain's settings.
        if (webUser.GroupType == Mcsp.AccessGroupType.DomainAdmin && webUser.DmId != _domainId)
        {
            return;
        }
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainSpamSelectById(conn, _domainId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            // Starts from the stored flags and sets or clears only the bits that have checkboxes,
            // so any other bits in dms_flag stay unchanged.
            Mcsp.SpamFilterFlag flag = (Mcsp.SpamFilterFlag)row["dms_flag"];
            if (RcptToCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.RcptCountLimited; } else { flag &= ~Mcsp.SpamFilterFlag.RcptCountLimited; }
            if (SPFCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.SpfChecked; } else { flag &= ~Mcsp.SpamFilterFlag.SpfChecked; }
            if (spf2CheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.Spf2Checked; } else { flag &= ~Mcsp.SpamFilterFlag.Spf2Checked; }
            if (SpamoutCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.SpamOutChecked; } else { flag &= ~Mcsp.SpamFilterFlag.SpamOutChecked; }
            if (DkCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.DkChecked; } else { flag &= ~Mcsp.SpamFilterFlag.DkChecked; }
            if (FromCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.AdminList; } else { flag &= ~Mcsp.SpamFilterFlag.AdminList; }
            if (ContactCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.ContactList; } else { flag &= ~Mcsp.SpamFilterFlag.ContactList; }
            if (ScriptAttCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.AttScriptChecked; } else { flag &= ~Mcsp.SpamFilterFlag.AttScriptChecked; }
            if (PeattCheckBox.Checked) { flag |= Mcsp.SpamFilterFlag.AttPeChecked; } else { flag &= ~Mcsp.SpamFilterFlag.AttPeChecked; }

            // int.Parse throws on non-numeric input, which happens before anything is written.
            int maxRcpt = int.Parse(RcptToTextBox.Text);
            string rbls = "";
            // Rebuilds the "name,T;" or "name,F;" string from the tree in node order, which is the
            // format Page_Load parses.
            foreach (RadTreeNode node in RblServerTree.Nodes)
            {
                rbls += node.Text;
                rbls += (node.Checked == true) ? ",T;" : ",F;";
            }

            // These columns are not edited on this page. They are read from the current row and
            // passed back unchanged so the update keeps their values.
            int maxMailSize = (int)row["dms_maxMailSize"];
            string fromFilter = (string)row["dms_fromFilter"];
            string subjectFilter = (string)row["dms_subjectFilter"];
            string bodyFilter = (string)row["dms_bodyFilter"];
            string attachFilter = (string)row["dms_attachFilter"];
            string domains = (string)row["dms_blockDomains"];

            SqlTransaction tran = null;
            try
            {
                conn.Open();

                // This update runs outside any transaction, before the exception deletes and
                // inserts.
                Mcsp.McDomainSpamUpdate(conn, _domainId, (int)flag, maxRcpt, rbls, maxMailSize,
                    fromFilter, subjectFilter, bodyFilter, attachFilter, domains);

                // Delete 처리
                tran = conn.BeginTransaction();
                // Deletes are committed before inserts. As a result, an IP removed and then
                // re-added in the same session is deleted first and then inserted again.
                foreach (string item in _delSpam)
                {
                    Mcsp.McDomainSpamExceptDelete(conn, tran, _domainId, item);
                }
                tran.Commit();

                // Insert 처리
                tran = conn.BeginTransaction();
                foreach (ListItem item in SpamExListBox.Items)
                {
                    string[] str = item.Value.Split('|');
                    // Only items added through SpamExAddButton_Click have three parts
                    // ("ip|tag|new"). Items loaded from the database have two parts and are
                    // skipped because they are already stored.
                    if (str.Length == 3)
                    {
                        Mcsp.McDomainSpamExceptInsert(conn, tran, _domainId, str[0], str[1]);
                    }
                }
                tran.Commit();

                if (GlobalConfig.SchemaVersion > 671)
                {
                    tran = conn.BeginTransaction();
                    foreach (string item in _delDomainSpam)
                    {
                        Mcsp.McDomainSpamExcept2Delete(conn, tran, _domainId, item);
                    }
                    tran.Commit();

                    tran = conn.BeginTransaction();
                    foreach (ListItem item in SpamExDomainListBox.Items)
                    {
                        // Only entries added in this session carry the value "new".
                        if (item.Value == "new")
                        {
                            Mcsp.McDomainSpamExcept2Insert(conn, tran, _domainId, item.Text);
                        }
                    }
                    tran.Commit();
                }

                if (GlobalConfig.SchemaVersion >= 730)
                {
                    int apply = SnApplyCheckBox.Checked ? 1 : 0;

                    int week = 0;
                    if (WeekCheckBox1.Checked) week |= (int)DayOfWeek.Sun;
                    if (WeekCheckBox2.Checked) week |= (int)DayOfWeek.Mon;
                    if (WeekCheckBox3.Checked) week |= (int)DayOfWeek.Tue;
                    if (WeekCheckBox4.Checked) week |= (int)DayOfWeek.Wed;
                    if (WeekCheckBox5.Checked) week |= (int)DayOfWeek.Thu;
                    if (WeekCheckBox6.Checked) week |= (int)DayOfWeek.Fri;
                    if (WeekCheckBox7.Checked) week |= (int)DayOfWeek.Sat;

                    // Normalises whatever was typed into the time list into a sorted,
                    // semicolon-separated list of HH:mm tokens.
                    string timelist = GetValidTimeListString(TimeListTextBox.Text, "");
                    int hour = 7 * 24;
                    // The text box holds days, and the value is multiplied by 24 when passed
                    // below, so 7 days is stored as 168 hours.
                    int.TryParse(LinkValidDayTextBox.Text.Trim(), out hour);

                    Mcsp.McDomainSpamNotifyUpdate
                    (
                        conn, _domainId, apply, week, timelist,
                        FromAddrTextBox.Text.Trim(), FromNameTextBox.Text,
                        SubjectTextBox.Text, BodyTextBox.Text, hour * 24
                    );
                }

                // Records the change in the admin access log with the client IP, the user and the
                // domain name.
                Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                    WebUser.CurrentUser.UserId, Mcsp.AdminAccessLogType.ConfigSpamFilter,
                    string.Format("도메인 스팸 설정 수정: {0}", DomainLabel.Text));
                // Calls the client-side OptionChangeApplied function once the postback returns.
                ScriptManager.RegisterClientScriptBlock(this, GetType(),
                "OptionChangeApplied", "OptionChangeApplied();", true);
            }
            catch (SqlException )
            {
                // Rolls back the transaction that is currently open, if any. The main update and
                // any steps already committed stay in the database. The exception is then
                // rethrown.
                if (tran != null && tran.Connection != null)
                {
                    tran.Rollback();
                }
                throw;
            }
            finally
            {
                // The connection is closed whether the save succeeds or fails.
                conn.Close();
            }
        }
    }

    // RBL 서버 추가
    protected void RblAddButton_Click(object sender, EventArgs e)
    {
        if (RblTextBox.Text != "")
        {
            // Names are lower-cased before comparison and storage, so names differing only in case
            // count as the same server. A name that is already listed is ignored without a
            // message.
            string newServer = RblTextBox.Text.ToLower();

            foreach (RadTreeNode node in RblServerTree.Nodes)
            {
                string name = node.Text;
                if (name == newServer)
                {
                    return;
                }
            }

            RadTreeNode newNode = new RadTreeNode(newServer);
            // New servers start out enabled.
            newNode.Checked = true;
            RblServerTree.Nodes.Add(newNode);
            RblTextBox.Text = "";
        }
    }

    // RBL 서버 삭제
    protected void RblDelButton_Click(object sender, EventArgs e)
    {
        // Removing a node only changes the tree. The server leaves storage when Apply rebuilds the
        // RBL string.
        if (RblServerTree.SelectedNode != null)
            RblServerTree.SelectedNode.Remove();
    }
            
    // 차단 예외 IP 주소  
    protected void SpamExAddButton_Click(object sender, EventArgs e)
    {
        if (SpamExTextBox.Text.Length > 0)
        {
            string addIp = SpamExTextBox.Text.Trim();
            string tag = SpamExTagTextBox.Text;

            // 중복 체크
            bool isDup = false;
            foreach (ListItem item in SpamExListBox.Items)
            {
                if (item.Text.IndexOf(addIp) == 0)
                {
                    isDup = true;
                    break;
                }
            }

            if (!isDup)
            {
                ListItem newItem = new ListItem(
                    string.Format("{0} [{1}]", addIp, tag),
                    string.Format("{0}|{1}|new", addIp, tag));
                // The value's third part, "new", marks the item for insertion on Apply.
                newItem.Attributes["new"] = "true";
                SpamExListBox.Items.Add(newItem);

                SpamExTextBox.Text = "";
                SpamExTagTextBox.Text = "";
            }
        }
    }

    // 차단 예외 IP 주소 삭제
    protected void SpamExDelButton_Click(object sender, EventArgs e)
    {
        if (SpamExListBox.SelectedIndex != -1)
        {
            string ip = SpamExListBox.SelectedItem.Value;

            string[] str = ip.Split('|');
            // Queues only the IP part for deletion. The database delete itself happens in
            // ApplyButton_Click.
            _delSpam.Add(str[0]);
            ViewState["_delSpam"] = _delSpam;
            SpamExListBox.Items.RemoveAt(SpamExListBox.SelectedIndex);
        }
    }

    // 차단 예외 도메인 목록 추가
    protected void SpamExDomainAddButton_Click(object sender, EventArgs e)
    {
        SpamExDomainWarningLabel.Text = "";

        if (SpamExDomainTextBox.Text.Length > 0)
        {
            string addIp = SpamExDomainTextBox.Text.Trim().ToLower();

            // 위험 경고, 예외 처리는 한다.
            if (IsPortalDomain(addIp))
            {
                // Portal and local domains only produce a warning; the domain is still added
                // below.
                SpamExDomainWarningLabel.Text = InfoMsg.SpamExceptPortalDomain;
            }
            else if (IsLocalDomain(addIp))
            {
                SpamExDomainWarningLabel.Text = InfoMsg.SpamExceptLocalDomain;
            }

            // The duplicate check is an exact match on the lower-cased text.
            if (SpamExDomainListBox.Items.FindByText(addIp) == null)
            {
                SpamExDomainListBox.Items.Add(new ListItem(addIp, "new"));
                SpamExDomainTextBox.Text = "";
            }
        }
    }

    // 차단 예외 도메인 목록 삭제
    protected void SpamExDomainDelButton_Click(object sender, EventArgs e)
    {
        if (SpamExDomainListBox.SelectedIndex != -1)
        {
            // The domain is queued by its text for deletion on Apply.
            _delDomainSpam.Add(SpamExDomainListBox.SelectedItem.Text);
            ViewState["_delDomainSpam"] = _delDomainSpam;
            SpamExDomainListBox.Items.RemoveAt(SpamExDomainListBox.SelectedIndex);
        }
    }

    // 차단보고서 발송시각 목록 추가
    protected void TimeAddButton_Click(object sender, EventArgs e)
    {
        string addTime;

        // Appends the picked time, formatted as HH:mm, and re-normalises the whole list.
        if (NotifyTimePicker.SelectedDate != null)
        {
            addTime = NotifyTimePicker.SelectedDate.Value.ToString("HH:mm");
            TimeListTextBox.Text = GetValidTimeListString(TimeListTextBox.Text, addTime);
        }
    }

    /// <summary>
    /// Joins the existing text and the new value with ";" and collects every match of two digits, a
    /// colon and two digits, so stray text is dropped. The matches are sorted as strings, which
    /// puts zero-padded times in chronological order, then rejoined with ";". For example, "09:00;
    /// 7:30x" plus "12:00" gives "09:00;12:00". Duplicates are kept, and input with no matches
    /// yields "".
    /// </summary>
    private string GetValidTimeListString(string textVal, string addVal)
    {
        string pattern = @"[0-9]{2}:[0-9]{2}";
        Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);        
        Match matchTime = reg.Match(textVal + ";" + addVal);

        List<string> list = new List<string>();
        while (matchTime.Success)
        {
            list.Add(matchTime.Value);
            matchTime = matchTime.NextMatch();
        }

        list.Sort();

        string ret = "";
        foreach (string token in list)
        {
            ret += (ret.Length > 0) ? (";" + token) : token;
        }

        return ret;
    }
    
    /// <summary>
    /// Wrapping the candidate in semicolons, as the list entries are, means only whole entries
    /// match. An empty domain returns false.
    /// </summary>
    private bool IsPortalDomain(string domain)
    {
        string portalDomains = ";naver.com;gmail.com;daum.net;hanmail.net;hotmail.com;nate.com;yahoo.co.kr;yahoo.com;";
        return (domain.Length > 0 && (portalDomains.IndexOf(";" + domain + ";") >= 0));
    }

    /// <summary>
    /// Returns true when a domain row with this name exists. The connection is closed in the
    /// finally block whether the lookup succeeds or throws.
    /// </summary>
    private bool IsLocalDomain(string domain)
    {
        bool ret = false;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            DataSet ds = Mcsp.McDomainSelectByDomain(conn, domain);
            ret = (ds.Tables[0].Rows.Count > 0);
        }
        finally
        {
            conn.Close();
        }

        return ret;
    }
}
