/*
 * Shows the mailbox users of one domain in a Telerik RadGrid and lets an administrator filter and
 * delete them. Page_Load reads the domain id and start page from request parameters, and keeps the
 * password-encryption setting in ViewState across postbacks. UserGrid_NeedDataSource loads every
 * user of the domain and adds derived columns. It narrows the rows by one text filter and then by
 * each checked box in turn, binds the resulting row array, and records the filter state in
 * Session. The delete command removes a user from LDAP and then from the database, logging the
 * deletion.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.WebSDK;
using TABS.MailCarrier.WebSDK.User;
using TABS.MailCarrier.Crypt;
using TABS.MailCarrier.AuxLib;

public class Domain_User_UserList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize1;
    protected System.Web.UI.WebControls.Image Image2;
    protected Localize Localize2;
    protected System.Web.UI.WebControls.Image Image3;
    protected Localize Localize3;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Localize Localize4;
    protected TextBox UserIdTextBox;
    protected Localize Localize5;
    protected TextBox UserNameTextBox;
    protected CheckBox NoComplexCheckBox;
    protected CheckBox FullMailboxCheckBox;
    protected CheckBox BlockSendingCheckBox;
    protected CheckBox RetireeCheckBox;
    protected Button ApplyButton;
    protected Telerik.Web.UI.RadGrid UserGrid;
    protected Button NewButton;
    protected HtmlForm form1;

    /// <summary>
    /// Re-read from the "value" request parameter on every request, postbacks included, so the
    /// grid, delete and LDAP calls all target the same domain.
    /// </summary>
    protected Guid _domainId;
    protected int _page;
    /// <summary>
    /// Decides whether stored passwords are decrypted before the policy checks; set from config on
    /// first load and restored from ViewState afterwards.
    /// </summary>
    protected bool _useEncPasswd;
    /// <summary>
    /// Created lazily by the four-argument GetPasswordPolicyCode and reused for every row checked
    /// during one request.
    /// </summary>
    protected PasswordPolicy _pp;

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        // CurrentCulture is given a specific culture because it drives number and date formatting,
        // while the UI culture may stay neutral for resource lookup.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
        _page = WebParam.GetIntParamValue("page", 0);

        if (IsPostBack == false)
        {
            // The requested page is applied only on the first load; after that the grid keeps its
            // own page index.
            UserGrid.CurrentPageIndex = _page;
            _useEncPasswd = (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true");
            this.ViewState["UseEncryptPassword"] = _useEncPasswd;

            if (AppSetting.EltedexRetiree == true)
            {
                RetireeCheckBox.Visible = true;
            }
        }
        else
        {
            // Relies on the value stored on the first load, so the ViewState entry must be written
            // before any postback.
            _useEncPasswd = (bool)this.ViewState["UseEncryptPassword"];
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Rebind makes the grid raise NeedDataSource again, which re-reads the text boxes and
        // check boxes.
        UserGrid.Rebind();
    }

    protected void UserGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;

        // A domain administrator may only list their own domain; for any other domain no data
        // source is assigned.
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != _domainId)
            return;

        DataSet ds = null;
        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        ds = Mcsp.McDomainUserSelectAllEx(cn, _domainId);

        DataTable dt = ds.Tables[0];

        // 새로운 정보를 수집하기 위한 컬럼들을 추가한다.
        try
        {
            // 변경 전 계정 상태[1]
            dt.Columns.Add("du_origin_status", Type.GetType("System.Int32"));
            // 접근 제어: [0] 접근제어 없음 / [1] 접근제어, IP 주소 블럭
            dt.Columns.Add("du_blockip", Type.GetType("System.Int32"));
            // MFA 정보
            dt.Columns.Add("du_otpSecret");
            foreach (DataRow dr in dt.Rows)
            {
                dr["du_otpSecret"] = "";
            }
        }
        catch { }

        DataRow[] drs = null;

        string filter = "";

        // Only one text filter applies: the user id wins when both boxes are filled, and the
        // filter stays empty when neither is.
        if (UserIdTextBox.Text != "")
        {
            filter = string.Format("du_userId LIKE '%{0}%'", EscapeFilterValue(UserIdTextBox.Text));
            drs = dt.Select(filter);
        }
        else if (UserNameTextBox.Text != "")
        {
            filter = string.Format("du_name LIKE '%{0}%'", EscapeFilterValue(UserNameTextBox.Text));
            drs = dt.Select(filter);
        }
        else
        {
            // Select with no expression returns every row of the table.
            drs = dt.Select();
        }

        // 뷰에 보여지는 정보를 변경한다. [네트웍 트래픽 축소를 위해 쿼리 단계에서 변경하지 않고 비연결형 모드에서 처리]
        foreach (DataRow dr in drs)
        {
            // 메일 포워딩 (0|1) -> (비활성화|활성화)
            int f = (int)dr["du_forward"];
            // Only the lowest bit is kept, so 3 becomes 1 and 2 becomes 0.
            dr["du_forward"] = (f & 1) > 0 ? 1 : 0;

            // 계정 상태
            int flag = (int)dr["du_status"];
            dr["du_status"] = (flag & 1) > 0 ? 1 : 0;
            // The full flag value is saved before du_status is reduced to 0 or 1, because the
            // password check and the retiree filter need the other bits.
            dr["du_origin_status"] = flag;

            int permitProtocol = (int)dr["du_permitProtocol"];
            // Keeps the low four bits for GetPermitService; for example 0x0100000B gives 0xB here
            // and 1 for du_blockip below.
            dr["du_permitProtocol"] = (permitProtocol & 0xf);

            // 접근 제어 (0|1)
            dr["du_blockip"] = (permitProtocol & 0x01000000) > 0 ? 1 : 0;
        }

        // OTP, UserId 3rd party ID 값을 가져온다.
        if (GlobalConfig.SchemaVersion >= 730)
        {
            foreach (DataRow dr in drs)
            {
                string otp = McspUtil.IsNull(dr["du_otpSecret"], "");
                // The grid only sees whether a secret exists, as "o" or an empty string, not the
                // secret itself.
                dr["du_otpSecret"] = (otp.Length > 0) ? "o" : "";

                string secondId = McspUtil.IsNull(dr["du_2ndUserId"], "");
                if (secondId.Length > 0)
                {
                    // For example "user1" with second id "u1" becomes "user1 (u1)"; this altered
                    // id is what the password check below receives as the account.
                    dr["du_userId"] = (string)dr["du_userId"] + " (" + secondId + ")";
                }
            }
        }

        // 비밀번호 보안성 검사
        if (NoComplexCheckBox.Checked == true)
        {
            int n = 0;
            // Each filter copies matching rows into an array as long as its input and then trims
            // it to n. Filters run on the previous result, so checked boxes combine.
            DataRow[] drsForComplex = new DataRow[drs.GetLength(0)];

            if (GlobalConfig.SchemaVersion >= 715)
            {
                foreach (DataRow dr in drs)
                {
                    string code = GetPasswordPolicyCode((string)dr["du_userId"], (string)dr["du_pwd"], dr["du_pwdSetDate"], (int)dr["du_origin_status"]);
                    // Keeps only the rows whose policy status is anything other than "ACDL".
                    if (code != "ACDL")
                        drsForComplex[n++] = dr;
                }
            }
            else
            {
                foreach (DataRow dr in drs)
                {
                    // Older schemas use the password-only check, which returns "-" for a weak
                    // password.
                    string code = GetPasswordPolicyCode((string)dr["du_pwd"]);
                    if (code == "-")
                        drsForComplex[n++] = dr;
                }
            }

            // 조건에 맞는 배열 크기를 맞춘다.
            Array.Resize<DataRow>(ref drsForComplex, n);
            // 필터링된 결과를 넘긴다.
            drs = drsForComplex;
        }

        // 메일박스 공간 점유율
        if (FullMailboxCheckBox.Checked == true)
        {
            int n = 0;
            DataRow[] drsForSize = new DataRow[drs.GetLength(0)];
            foreach (DataRow dr in drs)
            {
                long used = (long)dr["du_usedMboxSize"];
                long permit = (long)dr["du_permitMboxSize"];
                // The permit > 0 test avoids dividing by zero, and the integer percentage
                // truncates: 800 of 1000 gives 80 and is kept, 799 gives 79 and is dropped.
                if (permit > 0 && used * 100 / permit >= 80)
                    drsForSize[n++] = dr;
            }

            // 조건에 맞는 배열 크기를 맞춘다.
            Array.Resize<DataRow>(ref drsForSize, n);
            // 필터링된 결과를 넘긴다.
            drs = drsForSize;
        }

        // 발송 금지 상태
        if (BlockSendingCheckBox.Checked == true)
        {
            int n = 0;
            DataRow[] drsForSize = new DataRow[drs.GetLength(0)];
            foreach (DataRow dr in drs)
            {
                if (IsBlockSending(dr["du_etcflag"]) == true)
                    drsForSize[n++] = dr;
            }

            // 조건에 맞는 배열 크기를 맞춘다.
            Array.Resize<DataRow>(ref drsForSize, n);
            // 필터링된 결과를 넘긴다.
            drs = drsForSize;
        }

        // 퇴직자
        if (RetireeCheckBox.Checked == true)
        {
            int n = 0;
            DataRow[] drsForSize = new DataRow[drs.GetLength(0)];
            foreach (DataRow dr in drs)
            {
                // Uses the saved original status, because du_status now holds only 0 or 1.
                var flag = (Mcsp.UserStatusFlag)dr["du_origin_status"];
                if ((flag & Mcsp.UserStatusFlag.Retired) > 0)
                    drsForSize[n++] = dr;
            }

            // 조건에 맞는 배열 크기를 맞춘다.
            Array.Resize<DataRow>(ref drsForSize, n);
            // 필터링된 결과를 넘긴다.
            drs = drsForSize;
        }

        // A plain DataRow array is bound, and the grid pages through it itself.
        UserGrid.DataSource = drs;

        // Records the domain, the text filter expression and three checkbox states in Session
        // after every bind.
        Session["userlist_domainId"] = _domainId;
        Session["userlist_filter"] = filter;
        Session["userlist_nocomplex"] = NoComplexCheckBox.Checked;
        Session["userlist_fullmailbox"] = FullMailboxCheckBox.Checked;
        Session["userlist_blocksending"] = BlockSendingCheckBox.Checked;
    }

    /// <summary>
    /// Escapes a value for a DataTable LIKE expression: "*", "%", "[" and "]" are wrapped in
    /// brackets and quotes doubled, so "a%b'c" becomes "a[%]b''c".
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
        foreach (char ch in value)
        {
            if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                sb.Append('[').Append(ch).Append(']');
            else if (ch == '\'')
                sb.Append("''");
            else
                sb.Append(ch);
        }
        return sb.ToString();
    }

    protected string GetConfirmText(string userId)
    {
        // Returns client script for a confirm dialog; choosing cancel returns false, which stops
        // the delete postback.
        return string.Format("return confirm('메일 계정을 삭제하면 포함된 모든 메일 및 주소록 데이터가 함께 삭제됩니다. [{0}] 계정을 삭제하시겠습니까?');", userId);
    }

    protected string GetPermitService(int flag)
    {
        var uf = (Mcsp.UserServiceFlag)flag;
        string ret = "";

        if ((uf & Mcsp.UserServiceFlag.Smtp) > 0)
        {
            ret += "SMTP/";
        }
        if ((uf & Mcsp.UserServiceFlag.Pop3) > 0)
        {
            ret += "POP3/";
        }
        if ((uf & Mcsp.UserServiceFlag.Imap) > 0)
        {
            ret += "IMAP/";
        }
        if ((uf & Mcsp.UserServiceFlag.Web) > 0)
        {
            ret += "WEB/";
        }
        return ret.TrimEnd(' ', '/');
    }

    protected void UserGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
    {
        int i = e.Item.ItemIndex;
        // The row key is looked up by the clicked item's index in the owning table view's
        // DataKeyValues.
        Guid duId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[i])["du_id"];

        LdapConnector ldap = new LdapConnector(GlobalConfig.ConnString, _domainId);
        // The LDAP entry is deleted before the database row is read.
        ldap.DeleteUser(duId);

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            cn.Open();

            DataSet ds = Mcsp.McDomainUserSelectById2(cn, duId);
            // The database delete and the access log run only when the user row is still found;
            // the connection is closed in finally even if a call throws.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow item = ds.Tables[0].Rows[0];
                Mcsp.McDomainUserDelete(cn, duId);
                Mcsp.McAdminAccessLogInsert(cn, null, WebUtil.GetClientIP(),
                    WebUser.CurrentUser.UserId,
                    9, string.Format("계정 삭제: {0}@{1}({2})", item["du_userId"], item["dm_name"], duId));
            }
        }
        finally
        {
            cn.Close();
        }
    }

    protected string GetUsageString(long permitSize)
    {
        // Bytes to megabytes with one decimal, e.g. 52428800 gives "50.0 MB".
        return string.Format("{0:F1} MB", permitSize / 1048576.0);
    }

    protected string GetUsageString(long usedSize, long permitSize)
    {
        double usage = (double)usedSize * 100 / permitSize;

        // Red markup only above 80 percent, so exactly 80.0 shows plain even though the
        // full-mailbox filter includes it; e.g. 85 of 100 bytes gives red "0.0/0.0 GB (85.0%)".
        if (usage > 80)
            return string.Format("<font color='red'>{0:F1}/{1:F1} GB ({2:F1}%)</font>", usedSize / 1073741824.0, permitSize / 1073741824.0, usage);

        return string.Format("{0:F1}/{1:F1} GB ({2:F1}%)", usedSize / 1073741824.0, permitSize / 1073741824.0, usage);
    }

    protected bool IsBlockSending(object etcFlag)
    {
        // A null or DBNull flag counts as not blocked.
        if (McspUtil.IsNull(etcFlag)) return false;
        return ((Mcsp.UserEtcFlag)etcFlag & Mcsp.UserEtcFlag.Block) > 0;
    }

    // [not using column du_pwdSetDate] 암호화된 비밀번호 정보만 사용하여 보안등급 분석
    protected string GetPasswordPolicyCode(string passwd)
    {
        if (_useEncPasswd == true)
            passwd = CryptPassword.Decrypt(passwd);

        // Shorter than six characters is weak regardless of its content.
        if (passwd.Length < 6)
            return "-";

        string specials = "`~!@#$%^&*()-_=+\\|[{]};:'\",<.>/?";

        bool upper = false;
        bool lower = false;
        bool number = false;
        bool symbol = false;

        foreach (char ch in passwd)
        {
            if (ch >= 'A' && ch <= 'Z')
                upper = true;

            if (ch >= 'a' && ch <= 'z')
                lower = true;

            if (ch >= '0' && ch <= '9')
                number = true;

            if (specials.IndexOf(ch) != -1)
                symbol = true;
        }

        int n = 0;
        if (upper) n++;
        if (lower) n++;
        if (number) n++;
        if (symbol) n++;

        // Needs at least two of the four ASCII character classes: "abc123" gives "O", "abcdefg"
        // gives "-". Characters outside these classes count toward none.
        if (n < 2)
            return "-";

        return "O";
    }

    // [using column du_pwdSetDate] 계정, 비밀번호 변경 날짜 정보를 통해 보안등급 분석
    // [CheckBox NoComplexCheckBox] 수행 시간이 많이 소요될 수 있다.
    protected string GetPasswordPolicyCode(string account, string passwd, object pwdSetDateField, int userStatus)
    {
        if (_useEncPasswd == true)
            passwd = CryptPassword.Decrypt(passwd);

        if (_pp == null)
            _pp = new PasswordPolicy();

        // Bit value 4 of the unreduced status is passed to the policy check as the login flag.
        bool isValidLogin = (userStatus & 4) > 0;
        // A missing set date is treated as the current UTC time.
        DateTime pwdSetDate = McspUtil.IsNull(pwdSetDateField, DateTime.UtcNow);

        string status;
        if (OnewayPassword.Applied == true)
        {
            // In one-way password mode only the account is checked; the password and set date are
            // ignored.
            _pp.Check4OnewayPassword(account, DateTime.UtcNow, false, out status);
        }
        else
        {
            _pp.Check(account, passwd, pwdSetDate, isValidLogin, out status);
        }
        return status;
    }
}
