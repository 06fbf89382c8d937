/*
 * Lets an administrator create a new user in a mail domain or edit an existing one, and shows the
 * domain's quota and license limits while doing so. On the first request, Page_Load checks that
 * the current admin may manage the domain, then fills the controls through SetNewUserConfig or
 * LoadUserConfig. Both of those end with CheckLicense and CheckDomainResriction, which store the
 * remaining domain quota in ViewState. On Apply, CreateNewUser or UpdateUser turns the control
 * state into flag enums through the Get* helpers and checks sizes against that ViewState quota.
 * They then write inside one SQL transaction, and afterwards log the change and sync LDAP. Group
 * list items carry a one-letter prefix on their value ('N' loaded, 'A' added, 'D' removed), which
 * UpdateUser reads to decide which memberships to insert or delete.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;
using System.Web.UI.WebControls;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.Crypt;
using TABS.MailCarrier.WebSDK.User;
using AccessGroupType = TABS.MailCarrier.StgBase.Mcsp.AccessGroupType;
using UserStatusFlag = TABS.MailCarrier.StgBase.Mcsp.UserStatusFlag;
using UserForwardFlag = TABS.MailCarrier.StgBase.Mcsp.UserForwardFlag;
using UserServiceFlag = TABS.MailCarrier.StgBase.Mcsp.UserServiceFlag;
using UserSpamFlag = TABS.MailCarrier.StgBase.Mcsp.UserSpamFlag;
using UserEtcFlag = TABS.MailCarrier.StgBase.Mcsp.UserEtcFlag;

public partial class Domain_User_UserConfig : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Private Members
    
    /// <summary>
    /// Set from the "newuser" query value on every request, including postbacks, and chooses
    /// between the create path and the update path.
    /// </summary>
    private bool _newUser;
    /// <summary>
    /// Target account id from the "user" query value; CanManageDomain also passes it to the
    /// ownership check.
    /// </summary>
    private Guid _userId;
    private Guid _domainId;
    /// <summary>
    /// List page number, carried back unchanged in the redirect made by GotoListPage.
    /// </summary>
    private string _page;
    /// <summary>
    /// Read from the app setting on every load; when false, Page_Load hides IntranetPanel.
    /// </summary>
    protected bool _intranetZone = false;

    #endregion

    #region Protected Methods

    /// <summary>
    /// Both cultures come from the signed-in admin's UI language. CreateSpecificCulture gives a
    /// specific culture usable for number and date formatting, and the UI culture drives resource
    /// lookup. They are set before base.InitializeCulture so that controls and resources use them.
    /// </summary>
    protected override void InitializeCulture()
    {
        string uiCulture = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(uiCulture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(uiCulture);

        base.InitializeCulture();
    }
    
    #endregion

    #region Event Handler

    protected void Page_Load(object sender, EventArgs e)
    {
        // Fields are not persisted between requests, so every query value is parsed again on each
        // load, postbacks included.
        _newUser = WebParam.GetStrParamValue("newuser") == "true";
        _userId = WebParam.GetGuidParamValue("user");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");
        _intranetZone = GlobalConfig.GetAppValue("IntranetZone", "false") == "true";

        if (!IsPostBack)
        {
            // Seeding both caps with long.MaxValue means CheckDomainPermitSize accepts any size
            // when the domain limit is -1 (unlimited), because CheckDomainResriction only
            // overwrites these entries for limited domains.
            ViewState["permitMboxSize"] = long.MaxValue;
            ViewState["permitFboxSize"] = long.MaxValue;
            
            // Without permission, loading stops before any user data is read, and Apply stays
            // disabled; ApplyButton_Click checks the permission again itself.
            if (!CanManageDomain())
            {
                this.ApplyButton.Enabled = false;
                return;
            }

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);

            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                // The "@domain" text also ends up in the audit log messages written after a save.
                DomainLabel.Text = DomainLabel2.Text = "@" + (string)row["dm_name"];
            }

            if (_newUser)
            {
                SetNewUserConfig();
                RadTabStrip1.Tabs[7].Visible = false;
            }
            else
            {
                LoadUserConfig();
                RadTabStrip1.Tabs[7].Visible = false;
            }

            // Runs on the first request only, in both modes; in edit mode the user box was
            // disabled by LoadUserConfig.
            UserTextBox.Focus();
            if (!this._intranetZone) this.IntranetPanel.Visible = false;
        }
        // Runs on every request, postbacks included, because a client script block registered on
        // one request is not emitted on the next.
        this.LoadAutoCompleteData4Referee();
    }

    /// <summary>
    /// Only admins of group type DomainAdmin are restricted; any other group type gets true. A
    /// DomainAdmin is refused when the target domain is not their own, or when McDomainOwnsObject
    /// reports that the domain does not own _userId. For example, the admin of domain A opening a
    /// user of domain B gets false.
    /// </summary>
    private bool CanManageDomain()
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        return !(user.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && (user.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _userId)));
    }

    /// <summary>
    /// A new account needs CanCreateUser, while an existing one needs IsValidUserLicense. On
    /// failure the error is shown and Apply is disabled, so the postback that saves can no longer
    /// be triggered.
    /// </summary>
    private bool CheckLicense(bool newUser)
    {
        License lc = new License(GlobalConfig.ConnString);

        bool isValid = newUser ? lc.CanCreateUser() : lc.IsValidUserLicense();
        if (!isValid)
        {
            this.SetErrorLabel(Resources.ErrorMsg.InsufficientLicense);
            this.ApplyButton.Enabled = false;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Works from the domain's permit row, where -1 in any limit column means unlimited. It returns
    /// false only when the row count is not exactly one or the user count blocks the change; quota
    /// caps alone never make it false.
    /// </summary>
    private bool CheckDomainResriction(bool newUser, long mboxSize, long fboxSize)
    {
        bool result = false;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainGetPermitInfo(conn, _domainId);

        if (ds.Tables[0].Rows.Count == 1)
        {
            result = true;

            DataRow dr = ds.Tables[0].Rows[0];
            int domainUserLimit = (int)dr["dm_maxuser"];
            int domainUserSize = (int)dr["dm_sumuser"];

            // A new user is blocked as soon as the count reaches the limit, but an existing user
            // only when the count is already over it, because that user is already counted. With a
            // limit of 10 and 10 users, creating is refused while editing is allowed.
            if (newUser)
            {
                if (domainUserLimit != -1 && domainUserSize >= domainUserLimit)
                {
                    SetErrorLabel(Resources.ErrorMsg.InsufficientUser);
                    this.ApplyButton.Enabled = false;
                    result = false;
                }
            }
            else
            {
                if (domainUserLimit != -1 && domainUserSize > domainUserLimit)
                {
                    SetErrorLabel(Resources.ErrorMsg.InsufficientUser);
                    this.ApplyButton.Enabled = false;
                    result = false;
                }
            }

            long domainMboxLimit = (long)dr["dm_maxmbox"];
            long domainMboxSize = (long)dr["dm_summbox"];

            if (domainMboxLimit != -1)
            {
                // Remaining space is the limit minus the sum used. When editing, the user's own
                // allotment is added back because it is part of that sum. For example, a 1000 MB
                // limit with 800 MB used and a user holding 100 MB leaves 300 MB for that user. A
                // negative result is clamped to 0.
                long remainMbox = domainMboxLimit - domainMboxSize;
                if (!newUser) remainMbox += mboxSize;
                if (remainMbox < 0) remainMbox = 0;

                // Kept in bytes so that CheckDomainPermitSize can compare against it on the Apply
                // postback.
                ViewState["permitMboxSize"] = remainMbox;
                
                // Whole megabytes, truncated by integer division; 1048576 is 1024 × 1024.
                long pm = remainMbox / 1048576;
                MaxMboxLabel.Text = string.Format("{0} MB", pm);

                if (newUser)
                {
                    // Only for new users, the default size is lowered to the cap. When the cap
                    // truncates to 0 MB the text is left as it is, and CheckDomainPermitSize then
                    // rejects the save.
                    long mb = long.Parse(SizeTextBox.Text);
                    if (mb > pm)
                    {
                        if (pm > 0) SizeTextBox.Text = pm.ToString();
                    }
                }
            }

            long domainFboxLimit = (long)dr["dm_maxfbox"];
            long domainFboxSize = (long)dr["dm_sumfbox"];

            if (domainFboxLimit != -1)
            {
                long remainFbox = domainFboxLimit - domainFboxSize;
                if (!newUser) remainFbox += fboxSize;
                if (remainFbox < 0) remainFbox = 0;

                ViewState["permitFboxSize"] = remainFbox;

                long pf = remainFbox / 1048576;
                MaxFboxLabel.Text = string.Format("{0} MB", pf);

                if (newUser)
                {
                    long fb = long.Parse(FileboxSizeTextBox.Text);
                    if (fb > pf)
                    {
                        if (pf > 0) FileboxSizeTextBox.Text = pf.ToString();
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Sets the default state for a new account: all basic protocol and web access boxes are
    /// checked, the extended protocol boxes are unchecked, and spam goes to the spambox without
    /// subject marking.
    /// </summary>
    private void SetNewUserConfig()
    {
        PwdLabel.Visible = false;
        
        UseCheckBox.Checked = true;
        SmtpCheckBox.Checked = true;
        Pop3CheckBox.Checked = true;
        ImapCheckBox.Checked = true;
        WebMobileCheckBox.Checked = true;
        WebMailCheckBox.Checked = true;
        IpBlockCheckBox.Checked = true;
        SmtpExCheckBox.Checked = false;
        Pop3ExCheckBox.Checked = false;
        ImapExCheckBox.Checked = false;

        SpamSubjectCheckBox.Checked = false;
        SpamboxCheckBox.Checked = true;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            DataSet ds = Mcsp.McAccessGroupSelectByDomain(conn, _domainId);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string text = (string)row["ag_name"];
                // The 'N' prefix marks an entry as loaded and not yet moved. CreateNewUser strips
                // the first character from every entry it inserts, so it works with any prefix.
                string value = 'N' + row["ag_id"].ToString();
                AccessGroupType type = (AccessGroupType)row["ag_type"];

                // PublicUser groups are never listed. PrivateUser groups start in the new user's
                // own list, so they are joined on creation; all other groups start in the
                // available list.
                if (type != AccessGroupType.PublicUser)
                {
                    if (type == AccessGroupType.PrivateUser)
                        MyGroupListBox.Items.Add(new ListItem(text, value));
                    else
                        GroupListBox.Items.Add(new ListItem(text, value));
                }
            }

            string value2;
            // The global config value is used first, and the app setting (default 100) is used
            // when the stored value is empty. Both are megabyte counts.
            Mcsp.McGlobalConfigGetValue(conn, "UserDefaultMailboxSizeMB", out value2);
            SizeTextBox.Text = value2 != "" ? value2 : GlobalConfig.GetAppIntValue("DefaultMailboxSize", 100).ToString();
            Mcsp.McGlobalConfigGetValue(conn, "UserDefaultFileboxSizeMB", out value2);
            FileboxSizeTextBox.Text = value2 != "" ? value2 : GlobalConfig.GetAppIntValue("DefaultFileboxSize", 100).ToString();
        }
        finally
        {
            if (conn != null) conn.Dispose();
        }

        // With list=false the save ends in ClosePage's script call instead of a redirect, so the
        // list button is swapped for Cancel.
        if (WebParam.GetStrParamValue("list") == "false")
        {
            GoListButton.Visible = false;
            CancelButton.Visible = true;
        }

        // The checks run last so that CheckDomainResriction can cap the default sizes that were
        // just written into the text boxes.
        CheckLicense(true);
        CheckDomainResriction(true, 0, 0);
    }

    private void LoadUserConfig()
    {
        // The login id cannot be edited. UpdateUser reuses UserTextBox.Text for password hashing,
        // LDAP and referee rows.
        UserTextBox.Enabled = false;
        PwdLabel.Visible = true;

        long userMboxSize = 0;
        long userFboxSize = 0;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainUserSelectById(conn, _userId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];

            UserTextBox.Text = (string)row["du_userId"];
            NameTextBox.Text = (string)row["du_name"];
            int userStatus = (int)row["du_status"];
            // Bits 1, 4 and 8 of du_status drive the use, no-password-age and outgoing-only boxes,
            // which UpdateUser turns back into UserStatusFlag values.
            UseCheckBox.Checked = ((int)userStatus & 1) > 0;
            NoPwdAgeCheckBox.Checked = ((int)userStatus & 4) > 0;
            OnlyOutCheckBox.Checked = ((int)userStatus & 8) > 0;
            // These options are hidden on databases whose schema version is below the thresholds.
            if (GlobalConfig.SchemaVersion < 715) NoPwdAgeCheckBox.Visible = false;
            if (GlobalConfig.SchemaVersion < 730) OnlyOutCheckBox.Visible = false;
            this.LoadRetireeConfig((UserStatusFlag)userStatus);

            userMboxSize = (long)row["du_permitMboxSize"];
            userFboxSize = (long)row["du_permitFboxSize"];            
            // Stored sizes are in bytes and are shown as truncated megabytes, e.g. 157286400 shows
            // as 150.
            SizeTextBox.Text = (userMboxSize / 1048576).ToString();
            FileboxSizeTextBox.Text = (userFboxSize / 1048576).ToString();

            long max, value;

            Mcsp.McDomainUserGetMailboxUsage(conn, _userId, out max, out value);
            // Computed in floating point; for example, 52428800 used of 104857600 bytes shows
            // "50.0 MB (50.0%)".
            MBoxUsageLabel.Text = string.Format("{0:F1} MB ({1:F1}%)", value / 1048576.0, value * 100.0 / max);

            Mcsp.McDomainUserGetFileboxUsage(conn, _userId, out max, out value);
            FBoxUsageLabel.Text = string.Format("{0:F1} MB ({1:F1}%)", value / 1048576.0, value * 100.0 / max);

            UserForwardFlag forwardFlag = (UserForwardFlag)row["du_forward"];
            string forwardList = (string)row["du_forwardList"];
            SetForwardInfo(forwardFlag, forwardList);

            UserServiceFlag serviceFlag = (UserServiceFlag)row["du_permitProtocol"];            
            SetServicePermitInfo(serviceFlag);

            UserSpamFlag spamFlag = (UserSpamFlag)row["du_SpamOption"];
            SetSpamInfo(spamFlag);

            // My Group ListBox
            DataSet ds2 = Mcsp.McAccessGroupSelectByUser(conn, _userId);
            foreach (DataRow row2 in ds2.Tables[0].Rows)
            {
                string text2 = (string)row2["ag_name"];
                string value2 = 'N' + row2["ag_id"].ToString();
                AccessGroupType type2 = (AccessGroupType)row2["ag_type"];

                if (type2 != AccessGroupType.PublicUser)
                    MyGroupListBox.Items.Add(new ListItem(text2, value2));
            }

            // Group ListBox
            {
                // The user's own group table is reused as a lookup. Each non-public domain group
                // that has no matching ag_id in it goes to the available list, so no group appears
                // in both lists.
                DataTable accessGroupTable = ds2.Tables[0];
                accessGroupTable.PrimaryKey = new DataColumn[] { accessGroupTable.Columns["ag_id"] };

                ds2 = Mcsp.McAccessGroupSelectByDomain(conn, _domainId);
                foreach (DataRow row2 in ds2.Tables[0].Rows)
                {
                    AccessGroupType type2 = (AccessGroupType)row2["ag_type"];

                    if (type2 == AccessGroupType.PublicUser) continue;

                    DataRow[] rows = accessGroupTable.Select(string.Format("ag_id='{0}'", row2["ag_id"].ToString()));

                    if (rows.GetLength(0) == 0)
                    {
                        string text2 = (string)row2["ag_name"];
                        string value2 = 'N' + row2["ag_id"].ToString();

                        GroupListBox.Items.Add(new ListItem(text2, value2));
                    }
                }
            }

            userMboxSize = (long)row["du_permitMboxSize"];
            ClientDropDownList.SelectedIndex = 0;
            // A null client value counts as 0. The first item whose value matches is selected, and
            // index 0 is kept when none matches.
            string clientIndex = McspUtil.IsNull(row["du_imapclient"], 0).ToString();
            for (int i = 0; i < ClientDropDownList.Items.Count; ++i)
            {
                ListItem item = ClientDropDownList.Items[i];
                if (item.Value == clientIndex)
                {
                    ClientDropDownList.SelectedIndex = i;
                    break;
                }
            }

            // Only bit 1 of du_etcflag is shown here; a null column counts as 0. UpdateUser keeps
            // the other bits.
            BlockCheckBox.Checked = (((int)McspUtil.IsNull(row["du_etcflag"], 0)) & 1) > 0;

            // A null column counts as 100. -1 means unlimited, and in that case the text box still
            // gets 100, so switching to limited has a starting number.
            int maxSentDaily = McspUtil.IsNull(row["du_permitSentDaily"], 100);
            if (maxSentDaily == -1)
            {
                UnlimitMaxRelayButton.Checked = true;
                MaxRelayTextBox.Text = "100";
            }
            else
            {
                LimitMaxRelayButton.Checked = true;
                MaxRelayTextBox.Text = maxSentDaily.ToString();
            }

            // The second account, referee list and OTP controls exist only from schema version 730
            // on.
            if (GlobalConfig.SchemaVersion >= 730)
            {
                this.User2ndTextBox.Enabled = true;
                this.RefereePanel.Visible = true;

                this.RefereeTextBox.Attributes["autocomplete"] = "off";

                this.RadAjaxPanel3.Visible = true;

                // Any non-empty stored secret counts as OTP in use and allows deleting it.
                if (McspUtil.IsNull(row["du_otpSecret"], "").Length > 0)
                {
                    this.OtpUseLabel.Text = global::Resources.McRes.GoogleOtpUse;
                    this.DeleteOtpButton.Enabled = true;
                }
                else
                {
                    this.OtpUseLabel.Text = global::Resources.McRes.GoogleOtpNotUse;
                    this.DeleteOtpButton.Enabled = false;
                }

                // 2차 인증용 계정
                this.ViewState["User2ndTextBox.OringinValue"] = this.User2ndTextBox.Text = McspUtil.IsNull(row["du_2ndUserId"], "");
                // The second id loaded just above is stored in ViewState so that UpdateAccount2
                // writes only when it changes. The referee box is cleared before the loop appends
                // to it.
                this.RefereeTextBox.Text = "";

                // 추천인
                ds2 = Mcsp.McRefereeSelectByOwner(conn, _domainId, this.UserTextBox.Text);
                // Every referee is prefixed with ';' and the first character is then cut off, so
                // rows "a" and "b" give "a;b", and no rows give an empty box.
                foreach (DataRow row2 in ds2.Tables[0].Rows)
                {
                    this.RefereeTextBox.Text += ";" + (string)row2[0];
                }
                if (this.RefereeTextBox.Text.Length > 0) this.RefereeTextBox.Text = this.RefereeTextBox.Text.Substring(1);
            }
        }
        else
        {
            // With no row for _userId there is nothing to edit, so Apply is disabled, but the
            // license and quota checks still run with zero sizes.
            ApplyButton.Enabled = false;
        }


        if (WebParam.GetStrParamValue("list") == "false")
        {
            GoListButton.Visible = false;
            CancelButton.Visible = true;
        }

        CheckLicense(false);
        // Passing the user's current allotments lets the quota check add them back to the
        // remaining space.
        CheckDomainResriction(false, userMboxSize, userFboxSize);
    }
    
    protected void ApplyButton_Click(object sender, System.EventArgs e)
    {
        // The load-time check runs only on the first request, so the permission is tested again
        // before any write.
        if (!CanManageDomain()) return;
        if (_newUser) CreateNewUser();
        else UpdateUser();
    }

    /// <summary>
    /// Compares byte sizes with the caps stored by CheckDomainResriction and shows an error for the
    /// first one exceeded, mailbox before filebox.
    /// </summary>
    private bool CheckDomainPermitSize(long mboxSize, long fboxSize)
    {
        long permitMboxSize = (long)ViewState["permitMboxSize"];
        long permitFboxSize = (long)ViewState["permitFboxSize"];

        if (mboxSize > permitMboxSize)
        {
            SetErrorLabel(Resources.ErrorMsg.InsufficientMboxSize);
            return false;
        }

        if (fboxSize > permitFboxSize)
        {
            SetErrorLabel(Resources.ErrorMsg.InsufficientFboxSize);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Carries a message that is shown as is. UpdateAccount2 throws it when a second account id is
    /// already taken, and the catch blocks focus the second-account box.
    /// </summary>
    private class DuplicateException : Exception
    {
        public DuplicateException(string errMsg)
            : base(errMsg)
        {
        }
    }

    private void CreateNewUser()
    {
        // The length is checked before trimming, so four spaces pass here and then become an empty
        // password.
        if (PwdTextBox1.Text.Length < 4)
        {
            SetErrorLabel(Resources.ErrorMsg.InvalidPassword);
            return;
        }

        // An empty size means 100 MB, the same default UpdateUser uses.
        if (SizeTextBox.Text == "") SizeTextBox.Text = "100";
        if (FileboxSizeTextBox.Text == "") FileboxSizeTextBox.Text = "100";
        
        // The base status is Normal or Suspended, with the optional flags OR-ed on top.
        UserStatusFlag userStatus = UseCheckBox.Checked ? UserStatusFlag.Normal : UserStatusFlag.Suspended;
        if (NoPwdAgeCheckBox.Checked) userStatus |= UserStatusFlag.NoPasswordAge;
        if (OnlyOutCheckBox.Checked) userStatus |= UserStatusFlag.OnlyOutgoingMail;

        UserForwardFlag forwardFlag;
        string forwardList;
        GetForwardInfo(out forwardFlag, out forwardList);

        // Megabytes are converted to bytes before the quota check, e.g. 100 becomes 104857600.
        long perMboxSize = long.Parse(SizeTextBox.Text) * 1024L * 1024L;
        long perFboxSize = long.Parse(FileboxSizeTextBox.Text) * 1024L * 1024L;
        if (!CheckDomainPermitSize(perMboxSize, perFboxSize)) return;

        UserSpamFlag spamFlag = GetSpamInfo();
        UserServiceFlag servicePermitFlag = GetServicePermitInfo();

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;

        try
        {
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                string userId = UserTextBox.Text.Trim();
                string name = NameTextBox.Text.Trim();
                string pwd = PwdTextBox1.Text.Trim();
                // The one-way hash, salted with the user id, takes precedence. Otherwise
                // reversible encryption is applied when the UseEncryptPassword setting is on.
                // Otherwise the trimmed text is passed on unchanged.
                if (OnewayPassword.Applied)
                {
                    pwd = OnewayPassword.GetSha256Hash(userId, pwd);
                }
                else if (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
                {
                    pwd = CryptPassword.Encrypt(pwd);
                }

                // Returns the new account's GUID, which keys every insert that follows in the same
                // transaction.
                Guid userId2 = Mcsp.McDomainUserInsert(conn, tran, _domainId, userId, name, pwd, (int)userStatus,
                                                        (int)forwardFlag, forwardList, perMboxSize, 
                                                        (int)spamFlag, (int)servicePermitFlag, perFboxSize);
                 
                // Every entry's first character is dropped before it is parsed as the group GUID.
                foreach (ListItem item in MyGroupListBox.Items)
                {
                    Mcsp.McAccessGroupUserInsert(conn, tran, new Guid(item.Value.Substring(1)), userId2);
                } 

                {
                    // Creates five mailboxes with fixed names and ordinal arguments 1 to 5, then
                    // an address book, two fileboxes and a calendar. Each resource id is linked to
                    // the user with the same access value, all within the transaction.
                    Guid id = Mcsp.McRsMailboxInsert(conn, tran, userId2, "mcInbox", "", 1, 1);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsMailboxInsert(conn, tran, userId2, "mcSent", "", 1, 2);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsMailboxInsert(conn, tran, userId2, "mcTemp", "", 1, 3);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsMailboxInsert(conn, tran, userId2, "mcSpam", "", 1, 4);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsMailboxInsert(conn, tran, userId2, "mcTrash", "", 1, 5);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsAddressBookInsert(conn, tran, userId2, Resources.McRes.PrivateAddrBook, "", 1);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsFileboxInsert(conn, tran, userId2, Resources.McRes.PrivateFilebox,
                        "", 1, -1, 0, "", 0);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsFileboxInsert(conn, tran, userId2, Resources.McRes.GuestFilebox,
                        "", 1, -1, 0, "", 0);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    id = Mcsp.McRsCalendarInsert(conn, tran, userId2, Resources.McRes.PrivateCalendar, "", 1);
                    Mcsp.McResourceDomainUserInsert(conn, tran, userId2, id, 0x0FFFFFFF);

                    // The etc flag is written by a separate UPDATE on the same transaction because
                    // the insert call takes no such argument.
                    UserEtcFlag etcFlag = BlockCheckBox.Checked ? UserEtcFlag.Block : UserEtcFlag.None;
                    McDomainUserUpdateFlag(conn, tran, userId2, (int)etcFlag);

                    // Commit comes before the audit log and LDAP. Those run outside the
                    // transaction, so the user exists even if a later step fails.
                    tran.Commit();

                    Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9,
                        string.Format("계정 생성: {0}{1}({2})", userId, this.DomainLabel.Text, userId2));

                    LdapConnector ldapConn = new LdapConnector(GlobalConfig.ConnString, _domainId);
                    // LDAP gets the trimmed plain password rather than the hashed or encrypted
                    // value stored in the database.
                    ldapConn.CreateUser(userId, PwdTextBox1.Text.Trim(), name);

                    if(WebParam.GetStrParamValue("list") == "false") ClosePage(userId2);
                    else GotoListPage();
                }
            }
            catch (SqlException)
            {
                // The transaction is rolled back when it exists, and a generic create-failure
                // message is shown.
                if (tran != null) tran.Rollback();
                SetErrorLabel(Resources.ErrorMsg.UserCreateFail);
            }
            catch (DuplicateException x)
            {
                SetErrorLabel(x.Message);
                this.User2ndTextBox.Focus();
            }
        }
        finally
        {
            conn.Close();
        }
    }
    
    private void UpdateUser()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The row is read again so that the stored password and signatures, which this page does
        // not edit, can be passed back unchanged.
        DataSet ds = Mcsp.McDomainUserSelectById(conn, _userId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dbRow = ds.Tables[0].Rows[0];

            string oldPwd, oldPwdOneway;
            // oldPwd ends up as the value written to the database, and oldPwdOneway as the value
            // sent to LDAP. With an empty box both are the stored du_pwd column.
            if (PwdTextBox1.Text.Length == 0)
            {
                oldPwd = (string)dbRow["du_pwd"];
                oldPwdOneway = oldPwd;
            }
            else
            {
                oldPwd = PwdTextBox1.Text.Trim(); ;
                oldPwdOneway = oldPwd;

                if (OnewayPassword.Applied)
                {
                    oldPwd = OnewayPassword.GetSha256Hash(UserTextBox.Text, oldPwd);
                }
                else if (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
                {
                    oldPwd = CryptPassword.Encrypt(oldPwd);
                }
            }

            if (SizeTextBox.Text == "") SizeTextBox.Text = "100";
            if (FileboxSizeTextBox.Text == "") FileboxSizeTextBox.Text = "100";

            UserForwardFlag forwardFlag;
            long permitMboxSize, permitFboxSize;
            string forwardList;
            UserStatusFlag userStatus = UseCheckBox.Checked ? UserStatusFlag.Normal : UserStatusFlag.Suspended;
            if (NoPwdAgeCheckBox.Checked) userStatus |= UserStatusFlag.NoPasswordAge;
            if (OnlyOutCheckBox.Checked) userStatus |= UserStatusFlag.OnlyOutgoingMail;
            // Only an update can set Retired; UpdateRetiree then stores or clears the matching
            // date.
            if (RetireeCheckBox.Checked) userStatus |= UserStatusFlag.Retired;
            
            GetForwardInfo(out forwardFlag, out forwardList);

            permitMboxSize = long.Parse(SizeTextBox.Text) * 1024L * 1024L;
            permitFboxSize = long.Parse(FileboxSizeTextBox.Text) * 1024L * 1024L;
            if (!CheckDomainPermitSize(permitMboxSize, permitFboxSize)) return;

            UserSpamFlag spamFlag = GetSpamInfo();
            UserServiceFlag servicePermitFlag = GetServicePermitInfo();

            int userClient = int.Parse(ClientDropDownList.SelectedItem.Value);
            // Signatures are copied from the row, with DBNull mapped to SqlString.Null, so the
            // full update writes back what was there.
            bool useSignature = (bool)dbRow["du_useSignature"];
            SqlString textSignature = dbRow["du_textSignature"] is DBNull ? 
                                        SqlString.Null : (SqlString)(string)dbRow["du_textSignature"];
            SqlString htmlSignature = dbRow["du_htmlSignature"] is DBNull ?
                                        SqlString.Null : (SqlString)(string)dbRow["du_htmlSignature"];
            
            // Other bits in du_etcflag survive, and only the Block bit follows the checkbox.
            UserEtcFlag etcFlag = (UserEtcFlag)McspUtil.IsNull(dbRow["du_etcflag"], 0);
            if (BlockCheckBox.Checked) etcFlag |= UserEtcFlag.Block;
            else etcFlag &= ~UserEtcFlag.Block;

            // Unlimited is stored as -1, the same value LoadUserConfig treats as unlimited.
            int maxSentDaily = UnlimitMaxRelayButton.Checked ? -1 : int.Parse(MaxRelayTextBox.Text);
            
            SqlTransaction tran = null;

            try
            {
                conn.Open();

                tran = conn.BeginTransaction();

                Mcsp.McDomainUserUpdate(conn, tran, _userId, NameTextBox.Text.Trim(), 
                    oldPwd, (int)userStatus, (int)forwardFlag, forwardList, 
                    useSignature, textSignature, htmlSignature, 
                    permitMboxSize, (int)spamFlag, (int)servicePermitFlag, 
                    permitFboxSize, userClient, (int)etcFlag, maxSentDaily);

                // 'D' entries in the available list are memberships the admin removed, and 'A'
                // entries in the user's list are ones added. 'N' entries are left alone. For
                // example, moving loaded group X out of the user's list makes it "D"+id, which
                // issues a delete.
                foreach (ListItem item in GroupListBox.Items)
                {
                    if (item.Value[0] == 'D')
                        Mcsp.McAccessGroupUserDelete(conn, tran, new Guid(item.Value.Substring(1)), _userId);
                }
                foreach (ListItem item in MyGroupListBox.Items)
                {
                    if (item.Value[0] == 'A')
                        Mcsp.McAccessGroupUserInsert(conn, tran, new Guid(item.Value.Substring(1)), _userId);
                }

                // The log, LDAP and follow-up updates after this point are outside the transaction
                // and use their own connections.
                tran.Commit();
                
                Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 9,
                    string.Format("계정 수정: {0}{1}({2})", (string)dbRow["du_userid"], this.DomainLabel.Text, _userId));

                LdapConnector ldapConn = new LdapConnector(GlobalConfig.ConnString, _domainId);
                // Status bit 1 updates the LDAP entry. Otherwise bit 2 deletes it by GUID. With
                // neither bit set, LDAP is left untouched.
                if (((int)userStatus & 1) > 0) 
                {
                    ldapConn.ModifyUser(UserTextBox.Text.Trim(), oldPwdOneway, NameTextBox.Text.Trim());
                }
                else if (((int)userStatus & 2) > 0)
                {
                    ldapConn.DeleteUser(_userId);
                }

                // A DuplicateException from UpdateAccount2 reaches the catch below after the main
                // update is already committed, so the page stays open with the message instead of
                // navigating away.
                this.UpdateAccount2();
                this.UpdateReferee();
                this.UpdateRetiree();

                if (WebParam.GetStrParamValue("list") == "false") ClosePage(_userId);
                else GotoListPage();
            }
            catch (SqlException)
            {
                if (tran != null) tran.Rollback();
                SetErrorLabel(Resources.ErrorMsg.UserUpdateFail);
            }
            catch (DuplicateException x)
            {
                SetErrorLabel(x.Message);
                this.User2ndTextBox.Focus();
            }
            finally
            {
                conn.Close();
            }
        }
    }

    /// <summary>
    /// Splits on commas, spaces and semicolons and drops empty parts, so "a, b;c" gives a, b and c.
    /// All of the owner's referees are deleted and the list is then inserted again, without a
    /// transaction.
    /// </summary>
    private void UpdateReferee()
    {
        if (GlobalConfig.SchemaVersion >= 730)
        {
            string[] uids = this.RefereeTextBox.Text.Split(new char[] {',', ' ', ';'}, StringSplitOptions.RemoveEmptyEntries);

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                conn.Open();

                Mcsp.McRefereeDelete(conn, null, this._domainId, this.UserTextBox.Text);
                foreach (string s in uids)
                {
                    Mcsp.McRefereeInsert(conn, null, this._domainId, this.UserTextBox.Text, s);
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
        }
    }

    /// <summary>
    /// The comparison with the loaded value ignores case, so changing only the letter case writes
    /// nothing. A non-empty id must not already exist as a domain user or as a mailing list
    /// account, while an empty id clears the column. A SqlException here shows an error but does
    /// not propagate.
    /// </summary>
    private void UpdateAccount2()
    {
        if (GlobalConfig.SchemaVersion >= 730)
        {
            string s = this.User2ndTextBox.Text.Trim();
            if (string.Compare(s, (string)this.ViewState["User2ndTextBox.OringinValue"], true) != 0)
            {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

                try
                {
                    conn.Open();

                    if (s.Length > 0) // 중복 체크
                    {
                        bool exist = Mcsp.McDomainUserExistAccount(conn, this._domainId, s);
                        if (exist) throw new DuplicateException(Resources.ErrorMsg.UserUpdateFail2); // 도메인 사용자
                        exist = Mcsp.McMailingListExistAccount(conn, this._domainId, s);
                        if (exist) throw new DuplicateException(Resources.ErrorMsg.UserUpdateFail3); // 메일링 리스트 계정
                    }

                    Mcsp.McDomainUserUpdate2ndUserId(conn, null, this._userId, s);
                }
                catch (SqlException)
                {
                    SetErrorLabel(Resources.ErrorMsg.UserUpdateFail);
                }
                finally
                {
                    conn.Close();
                }
            }
        }
    }
    
    /// <summary>
    /// Every address is followed by ';', so two entries give "a@x;b@y;". SetForwardInfo skips the
    /// empty piece left after the trailing separator.
    /// </summary>
    private void GetForwardInfo(out UserForwardFlag fwFlag, out string fwList)
    {
        fwFlag = UserForwardFlag.None;

        if (FwApplyCheckBox.Checked) fwFlag |= UserForwardFlag.FwApply;
        if (FwCopyCheckBox.Checked) fwFlag |= UserForwardFlag.FwCopy;

        fwList = "";
        foreach (ListItem item in FwListBox.Items)
            fwList += item.Text + ";";
    }

    /// <summary>
    /// Bits 1 and 2 map to apply and copy. Copy is only enabled while apply is checked, matching
    /// FwApplyCheckBox_CheckedChanged.
    /// </summary>
    private void SetForwardInfo(UserForwardFlag fwFlag, string fwList)
    {
        FwApplyCheckBox.Checked = ((int)fwFlag & 1) > 0;
        FwCopyCheckBox.Checked = ((int)fwFlag & 2) > 0;
        FwCopyCheckBox.Enabled = FwApplyCheckBox.Checked;

        foreach(string text in fwList.Split(';'))
        {
            if (text != "")
                FwListBox.Items.Add(new ListItem(text));
        }
    }

    /// <summary>
    /// Each checked box ORs in its own flag, and unchecked boxes leave their bits clear.
    /// </summary>
    private UserServiceFlag GetServicePermitInfo()
    {
        UserServiceFlag servicePermitFlag = UserServiceFlag.None;
        if (SmtpCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowSmtp;
        if (Pop3CheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowPop3;
        if (ImapCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowImap;
        if (WebMobileCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowWebAccessForMobile;
        if (WebMailCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowWebAccess;
        if (IpBlockCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowIpBlockByUserDefine;
        
        if (SmtpExCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowSmtpEx;
        if (Pop3ExCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowPop3Ex;
        if (ImapExCheckBox.Checked) servicePermitFlag |= UserServiceFlag.AllowImapEx;
        
        return servicePermitFlag;
    }

    /// <summary>
    /// Reads bits with literal masks, which must stay in step with the UserServiceFlag values
    /// GetServicePermitInfo sets; otherwise a saved permission would load unchecked.
    /// </summary>
    private void SetServicePermitInfo(UserServiceFlag flag)
    {
        SmtpCheckBox.Checked = ((int)flag & 1) > 0;
        Pop3CheckBox.Checked = ((int)flag & 2) > 0;
        ImapCheckBox.Checked = ((int)flag & 8) > 0;
        WebMobileCheckBox.Checked = ((int)flag & 32) > 0;
        WebMailCheckBox.Checked = ((int)flag & 4) > 0;
        IpBlockCheckBox.Checked = ((int)flag & 0x1000000) > 0;

        SmtpExCheckBox.Checked = ((int)flag & 65536) > 0;
        Pop3ExCheckBox.Checked = ((int)flag & 131072) > 0;
        ImapExCheckBox.Checked = ((int)flag & 524288) > 0;
    }

    /// <summary>
    /// Builds the spam option flags from the subject, spambox and charset boxes.
    /// </summary>
    private UserSpamFlag GetSpamInfo()
    {
        UserSpamFlag flags = UserSpamFlag.None;

        if (SpamSubjectCheckBox.Checked) flags |= UserSpamFlag.SpamSubjectMark;
        if (SpamboxCheckBox.Checked) flags |= UserSpamFlag.SpamboxCheck;

        if (CharsetEnCheckBox.Checked) flags |= UserSpamFlag.CharsetEngliesh;
        if (CharsetRuCheckBox.Checked) flags |= UserSpamFlag.CharsetRussian;
        if (CharsetCnCheckBox.Checked) flags |= UserSpamFlag.CharsetChinese;
        if (CharsetJpCheckBox.Checked) flags |= UserSpamFlag.CharsetJapanese;
        
        return flags;
    }

    /// <summary>
    /// Like SetServicePermitInfo, uses literal masks that must match the UserSpamFlag values
    /// GetSpamInfo sets.
    /// </summary>
    private void SetSpamInfo(UserSpamFlag flag)
    {
        SpamSubjectCheckBox.Checked = ((int)flag & 1) > 0;
        SpamboxCheckBox.Checked = ((int)flag & 2) > 0;;

        CharsetEnCheckBox.Checked = ((int)flag & 256) > 0;
        CharsetRuCheckBox.Checked = ((int)flag & 2048) > 0;
        CharsetCnCheckBox.Checked = ((int)flag & 1024) > 0;
        CharsetJpCheckBox.Checked = ((int)flag & 512) > 0;
    }
    
    /// <summary>
    /// Switches both the tab strip and the multipage to the first tab, where the label is visible,
    /// whichever tab was open.
    /// </summary>
    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }

    protected void FwApplyCheckBox_CheckedChanged(object sender, System.EventArgs e)
    {
        FwCopyCheckBox.Enabled = FwApplyCheckBox.Checked;
    }

    /// <summary>
    /// Addresses are lowercased before the duplicate lookup, so differently cased copies of an
    /// address are treated as the same one.
    /// </summary>
    protected void FwAddButton_Click(object sender, System.EventArgs e)
    {
        if (FwEmailTextBox.Text != "")
        {
            string str = FwEmailTextBox.Text.ToLower();

            if (FwListBox.Items.FindByText(str) == null)
            {
                int len = 0;
                
                foreach (ListItem item in FwListBox.Items)
                    len += item.Text.Length + 1;

                // Below schema 716 the serialized list, each entry plus ';', must stay under 255
                // characters. With 240 characters already used, a 14-character address gives 240 +
                // 14 + 1 = 255 and is refused.
                if (GlobalConfig.SchemaVersion >= 716 || len + str.Length + 1 < 255)
                {
                    FwListBox.Items.Add(new ListItem(str));
                    FwEmailTextBox.Text = "";
                }
                else 
                {
                    RadAjaxPanel2.Alert(Resources.ErrorMsg.UserForwardFail1);
                }
            }
            else RadAjaxPanel2.Alert(Resources.ErrorMsg.UserForwardFail2);
        }
    }

    protected void FwDelButton_Click(object sender, System.EventArgs e)
    {
        // Removes only the selected entry, and does nothing when nothing is selected.
        if (FwListBox.SelectedIndex != -1)
            FwListBox.Items.RemoveAt(FwListBox.SelectedIndex);
    }

    protected void GoListButton_Click(object sender, System.EventArgs e)
    {
        GotoListPage();
    }

    private void GotoListPage()
    {
        // Returns to the list for this domain at the page the user came from.
        Response.Redirect("UserList.aspx?value=" + _domainId.ToString() + "&page=" + _page);
    }

    /// <summary>
    /// Registers, at most once per request, a script that calls NewUserCreated with the account
    /// GUID, in place of the redirect used for list=false.
    /// </summary>
    private void ClosePage(Guid userId)
    {
        if (!ClientScript.IsClientScriptBlockRegistered(GetType(), "clientScript"))
        {
            ClientScript.RegisterClientScriptBlock(GetType(), "clientScript",
                String.Format("NewUserCreated('{0}');", userId), true);
        }
    }

    /// <summary>
    /// A SystemAdmin may move any group, while everyone else may move only groups of type
    /// DomainUser. The moved entry is re-prefixed 'A' so UpdateUser inserts the membership; on
    /// refusal the entry stays where it was.
    /// </summary>
    protected void GroupAddButton_Click(object sender, EventArgs e)
    {
        if (GroupListBox.SelectedIndex != -1)
        {
            string groupId = GroupListBox.SelectedItem.Value.Substring(1);
            AccessGroupType type = GetGroupType(groupId);

            if ((WebUser.CurrentUser.GroupType == AccessGroupType.SystemAdmin ||
                    type == AccessGroupType.DomainUser))
            {
                string value = 'A' + GroupListBox.SelectedItem.Value.Substring(1);
                ListItem item = new ListItem(GroupListBox.SelectedItem.Text, value);

                MyGroupListBox.Items.Add(item);
                GroupListBox.Items.RemoveAt(GroupListBox.SelectedIndex);
                GroupErrorLabel.Visible = false;
            }
            else
            {
                GroupErrorLabel.Text = Resources.ErrorMsg.AccessGroupNoAuth;
                GroupErrorLabel.Visible = true;
            }
        }
    }

    /// <summary>
    /// Mirrors GroupAddButton_Click. The moved entry gets the 'D' prefix so that UpdateUser deletes
    /// the membership.
    /// </summary>
    protected void GroupDelButton_Click(object sender, EventArgs e)
    {
        if (MyGroupListBox.SelectedIndex != -1)
        {
            string groupId = MyGroupListBox.SelectedItem.Value.Substring(1);
            AccessGroupType type = GetGroupType(groupId);

            if ((WebUser.CurrentUser.GroupType == AccessGroupType.SystemAdmin ||
                type == AccessGroupType.DomainUser))
            {
                string value = 'D' + MyGroupListBox.SelectedItem.Value.Substring(1);
                ListItem item = new ListItem(MyGroupListBox.SelectedItem.Text, value);

                GroupListBox.Items.Add(item);
                MyGroupListBox.Items.RemoveAt(MyGroupListBox.SelectedIndex);
                GroupErrorLabel.Visible = false;
            }
            else
            {
                GroupErrorLabel.Text = Resources.ErrorMsg.AccessGroupNoAuth;
                GroupErrorLabel.Visible = true;
            }
        }
    }

    /// <summary>
    /// Looks up one group's type by its GUID and returns 0 when no row is found.
    /// </summary>
    private AccessGroupType GetGroupType(string groupId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McAccessGroupSelectById(conn, new Guid(groupId));

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];

            return (AccessGroupType)row["ag_type"];
        }

        return 0;
    }

    /// <summary>
    /// Parameterized update of du_etcflag run on the caller's connection and transaction, so the
    /// connection must already be open and the write commits or rolls back with the rest.
    /// </summary>
    private void McDomainUserUpdateFlag(SqlConnection conn, SqlTransaction tran, Guid userId, int flag)
    {
        string sql = @"UPDATE dbo.McDomainUser SET du_etcflag=@flag WHERE du_id=@userid";
        SqlCommand cmd = new SqlCommand(sql, conn);
        cmd.Parameters.Add("@flag", SqlDbType.Int);
        cmd.Parameters.Add("@userid", SqlDbType.UniqueIdentifier);

        cmd.Parameters["@flag"].Value = flag;
        cmd.Parameters["@userid"].Value = userId;

        cmd.Transaction = tran;
        cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Emits a client array of every user id in the domain, each passed through EncodeJsString2 and
    /// wrapped in single quotes. For a domain with no users the script is "var autoCmplArray = new
    /// Array();".
    /// </summary>
    private void LoadAutoCompleteData4Referee()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        bool b = false;
        StringBuilder sb = new StringBuilder();

        sb.Append("var autoCmplArray = new Array(");

        DataSet ds = Mcsp.McDomainUserSelectAll(conn, this._domainId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // The flag puts a comma before every element except the first.
                if (b) sb.Append(",");
                else b = true;

                sb.Append(string.Format("'{0}'", WebUtil.EncodeJsString2(row["du_userId"].ToString())));
            }
        }

        sb.Append(");");

        if (!this.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "autoComplete"))
        {
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "autoComplete", sb.ToString(), true);
        }
    }

    protected void DeleteOtpButton_Click(object sender, EventArgs e)
    {
        // Permission is checked again before the OTP secret is overwritten with an empty string;
        // the label and button then switch to the not-in-use state.
        if (!CanManageDomain()) return;
        DomainUser tur = new DomainUser(this._userId);
        tur.SetOtpSecretKey("", "webmanager");

        this.OtpUseLabel.Text = global::Resources.McRes.GoogleOtpNotUse;
        this.DeleteOtpButton.Enabled = false;
    }

    #endregion

    #region 퇴사자 정책

    /// <summary>
    /// 퇴사자 관련 설정을 로딩함.
    /// </summary>
    private void LoadRetireeConfig(UserStatusFlag usf)
    {
        // Only when AppSetting.EltedexRetiree is on: the checkbox follows the Retired status bit,
        // and the date picker shows the stored rt_time or, without a row, today.
        if(AppSetting.EltedexRetiree)
        {
            this.RetireeCheckBox.Checked = ((int)usf & (int)UserStatusFlag.Retired) > 0;
            this.RetireDatePicker.SelectedDate = DateTime.Today;    // 프로퍼티 기본 값
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataRow row = McspRetiree.SelectByDuId(conn, this._userId);
                if (row != null) this.RetireDatePicker.SelectedDate = (DateTime)row["rt_time"];
            }

            this.RetrieePanel.Visible = true;
        }
    }

    /// <summary>
    /// 퇴사자 관련 설정을 수정함.
    /// </summary>
    private void UpdateRetiree()
    {
        // Runs after the main update commits. When the box is checked it stores the picked date,
        // or today when none is picked; when unchecked it deletes the user's row.
        if (AppSetting.EltedexRetiree)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                if (this.RetireeCheckBox.Checked)
                    McspRetiree.InsertOrUpdate(conn, this._userId, this.RetireDatePicker.SelectedDate.HasValue ? this.RetireDatePicker.SelectedDate.GetValueOrDefault() : DateTime.Today);
                else
                    McspRetiree.Delete(conn, this._userId);
            }
        }
    }
    #endregion
}
