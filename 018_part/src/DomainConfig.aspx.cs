/*
 * Loads one domain's settings into a form and writes edits back in a single database transaction;
 * the domain is identified by the GUID in the "value" request parameter. Page_Load parses that id
 * on every request, on first load checks the admin's scope, disables quota and alias controls for
 * domain admins, fills the form through LoadDomain, and starts an empty list of pending alias
 * deletions in ViewState. The alias buttons change only the list box and that pending list.
 * ApplyButton_Click then applies the alias changes and all other settings together, commits, and
 * writes an access log entry.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Globalization;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;
using McspUtil = TABS.MailCarrier.StgBase.McspUtil;

public partial class Domain_DomainConfig : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Not persisted between requests; Page_Load rebuilds it from the request parameter each time.
    /// </summary>
    private Guid _domainId;
    /// <summary>
    /// Alias names removed from the list box but not yet deleted in the database; kept in ViewState
    /// so they survive postbacks until Apply runs.
    /// </summary>
    private List<string> _delAliases;

    protected DefaultProfile Profile 
    {
        get { return (DefaultProfile) Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax) Context.ApplicationInstance; }
    }

    /// <summary>
    /// Runs before controls are processed, so formatting and resources follow the admin's language;
    /// CreateSpecificCulture turns a neutral name into a specific culture for number and date
    /// formats.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Parsed on postbacks too, because fields are not kept between requests; the Guid
        // constructor throws if the parameter is missing or malformed.
        _domainId = new Guid(WebParam.GetStrParamValue("value"));

        if (!IsPostBack)
        {
            WebUser.AdminInfo adminInfo = WebUser.CurrentUser;

            // A domain admin opening another domain gets Apply disabled and the method returns
            // before LoadDomain, so the form stays empty and no alias list is stored in ViewState.
            if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && adminInfo.DmId != _domainId)
            {
                ApplyButton.Enabled = false;
                return;
            }

            // Domain admins of their own domain may still edit name, description, password policy,
            // calendar and notification settings, but not the default flag, aliases or quotas.
            if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin)
            {
                DefaultCheckBox.Enabled = false;
                AliasAddButton.Enabled = false;
                AliasDelButton.Enabled = false;

                UnlimitUserButton.Enabled = false;
                LimitUserButton.Enabled = false;
                MaxUserTextBox.Enabled = false;

                UnlimitMaxRelayButton.Enabled = false;
                LimitMaxRelayButton.Enabled = false;
                MaxRelayTextBox.Enabled = false;

                UnlimitMboxButton.Enabled = false;
                LimitMboxButton.Enabled = false;
                MaxMboxTextBox.Enabled = false;

                UnlimitFboxButton.Enabled = false;
                LimitFboxButton.Enabled = false;
                MaxFboxTextBox.Enabled = false;

                UnlimitBoardButton.Enabled = false;
                LimitBoardButton.Enabled = false;
                MaxBoardTextBox.Enabled = false;
            }

            LoadDomain();

            _delAliases = new List<string>();
            ViewState["_delAliases"] = _delAliases;
        }
        else
        {
            _delAliases = (List<string>) ViewState["_delAliases"];
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo adminInfo = WebUser.CurrentUser;

        // Repeats the scope check on the postback itself, so a click cannot update a domain
        // outside the admin's scope.
        if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && adminInfo.DmId != _domainId)
        {
            return;
        }

        string dmName = DomainTextBox.Text;
        string dmDesc = DescTextBox.Text;
        // Starts from the flag value LoadDomain stored, so every bit except PasswordPolicy is
        // written back unchanged.
        Mcsp.DomainFlag dmFlag = (Mcsp.DomainFlag) ViewState["dm_flag"];

        if (GlobalConfig.SchemaVersion >= 715)
        {
            if (PasswordPolicyCheckBox.Checked)
            {
                dmFlag |= Mcsp.DomainFlag.PasswordPolicy;
            }
            else
            {
                dmFlag &= ~Mcsp.DomainFlag.PasswordPolicy;
            }
        }

        int useAutoDel = UseAutoDelCheckBox.Checked ? 1 : 0;
        int autoDelDay = int.Parse(DelDayTextBox.Text);

        DateTime time = WorkBeginTimePicker.SelectedDate ?? DateTime.Now;
        // Stored as minutes since midnight, e.g. 09:30 gives 9 * 60 + 30 = 570; an empty picker
        // falls back to the current time.
        int workBegin = time.Hour * 60 + time.Minute;
        time = WorkEndTimePicker.SelectedDate ?? DateTime.Now;
        int workEnd = time.Hour * 60 + time.Minute;

        // -1 means unlimited, the same value LoadDomain tests for; sizes are entered in megabytes
        // and stored in bytes, e.g. 500 becomes 524,288,000.
        int max_user = UnlimitUserButton.Checked ? -1 : int.Parse(MaxUserTextBox.Text);
        int max_send_daily = UnlimitMaxRelayButton.Checked ? -1 : int.Parse(MaxRelayTextBox.Text);
        long max_mbox = UnlimitMboxButton.Checked ? -1 : long.Parse(MaxMboxTextBox.Text) * 1024 * 1024;
        long max_fbox = UnlimitFboxButton.Checked ? -1 : long.Parse(MaxFboxTextBox.Text) * 1024 * 1024;
        long max_board = UnlimitBoardButton.Checked ? -1 : long.Parse(MaxBoardTextBox.Text) * 1024 * 1024;

        // Bit 1 is the full-box notice, bit 2 the limit notice, bit 4 the 90 percent notice;
        // LoadDomain decodes the same bits.
        int notifyflag = 0;

        if (NotifyFullCheckBox.Checked) notifyflag |= 1;
        if (NotifyLimitCheckBox.Checked) notifyflag |= 2;
        if (Notify90pCheckBox.Checked) notifyflag |= 4;

        string notifyaddr = NotifyAddrsTextBox.Text.Trim();

        // Always writes 0xFF as the menu value, whatever the domain had before.
        Mcsp.WebAccessTopMenu menu = (Mcsp.WebAccessTopMenu) 0xFF;

        SqlTransaction trans = null;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            trans = conn.BeginTransaction();

            Mcsp.McDomainUpdate(conn, trans, _domainId, dmName, dmDesc, DefaultCheckBox.Checked ? 1 : 0);

            // Deletions run before inserts, so an alias removed and then added again in the same
            // edit ends up present.
            foreach (string alias in _delAliases)
            {
                Mcsp.McDomainAliasDelete(conn, trans, _domainId, alias);
            }

            foreach (ListItem li in AliasListBox.Items)
            {
                // Aliases loaded from the database have value equal to their text, so only items
                // added on this page carry "new" and get inserted.
                if (li.Value != "new") continue;

                Mcsp.McDomainAliasInsert(conn, trans, _domainId, li.Text);
            }

            Mcsp.McDomainUpdate2(conn, trans, _domainId, max_user, max_mbox, max_fbox, max_board, (int) menu, max_send_daily, (int) dmFlag);
            Mcsp.McDomainCalendarUpdate(conn, trans, _domainId, useAutoDel, autoDelDay, workBegin, workEnd);
            Mcsp.McDomainManageUpdate(conn, trans, _domainId, notifyflag, notifyaddr);

            // The access log is written after commit and outside the transaction, so it records
            // only a committed change.
            trans.Commit();

            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                                        9, string.Format("도메인 수정: {0}", DomainTextBox.Text));

            // Calls the client-side OptionChangeApplied function after the postback; ScriptManager
            // registration also works for partial postbacks.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            // Runs on failure as well; closing a connection with an uncommitted transaction rolls
            // that transaction back.
            conn.Close();
        }
    }

    protected void AliasAddButton_Click(object sender, EventArgs e)
    {
        if (AliasTextBox.Text != "")
        {
            // Lowercased before the duplicate check because FindByText is case-sensitive, so "ABC"
            // and "abc" count as the same alias.
            string aliasName = AliasTextBox.Text.ToLower();
            
            if (AliasListBox.Items.FindByText(aliasName) == null)
            {
                AliasListBox.Items.Add(new ListItem(aliasName, "new"));
                AliasTextBox.Text = "";
            }
        }
    }

    protected void AliasDelButton_Click(object sender, EventArgs e)
    {
        // With no selection nothing is queued or removed.
        if (AliasListBox.SelectedIndex == -1) return;

        // Queues the name even if it was added on this page and never saved; such an item is also
        // gone from the list, so Apply never inserts it.
        _delAliases.Add(AliasListBox.SelectedItem.Text);
        ViewState["_delAliases"] = _delAliases;
        AliasListBox.Items.RemoveAt(AliasListBox.SelectedIndex);
    }

    protected void LoadDomain()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow r = ds.Tables[0].Rows[0];
            TitleLabel.Text = (string)r["dm_name"];

            DomainTextBox.Text = (string)r["dm_name"];
            DescTextBox.Text = (string)r["dm_desc"];
            DefaultCheckBox.Checked = (int)r["dm_default"] == 1;

            // Kept in ViewState for ApplyButton_Click, which changes only the password-policy bit.
            Mcsp.DomainFlag flag = (Mcsp.DomainFlag) McspUtil.IsNull(r["dm_flag"], 0);

            if (GlobalConfig.SchemaVersion >= 715)
            {
                PasswordPolicyCheckBox.Checked = (flag & Mcsp.DomainFlag.PasswordPolicy) > 0;
            }
            else
            {
                PasswordPolicyCheckBox.Enabled = false;
            }

            ViewState["dm_flag"] = flag;

            License license = new License(GlobalConfig.ConnString);
            // The licensed user count caps the max-user validator and is the value shown when the
            // domain has no user limit.
            int max_license_count = license.GetLicenseSummary()["User"];
            MaxUserLabel.Text = max_license_count.ToString();
            RangeValidator2.MaximumValue = max_license_count.ToString();
            int max_user = (int)r["dm_maxuser"];
            // For unlimited values the text box gets a default so switching to limited starts with
            // a number.
            if (max_user == -1)
            {
                UnlimitUserButton.Checked = true;
                MaxUserTextBox.Text = max_license_count.ToString();
            }
            else
            {
                LimitUserButton.Checked = true;
                MaxUserTextBox.Text = max_user.ToString();
            }

            int max_relay = (int)r["dm_maxsenddaily"];
            if (max_relay == -1)
            {
                UnlimitMaxRelayButton.Checked = true;
                MaxRelayTextBox.Text = "1000";
            }
            else
            {
                LimitMaxRelayButton.Checked = true;
                MaxRelayTextBox.Text = max_relay.ToString();
            }

            long max_mbox = (long)r["dm_maxmbox"];
            if (max_mbox == -1)
            {
                UnlimitMboxButton.Checked = true;
                MaxMboxTextBox.Text = "500";
            }
            else
            {
                LimitMboxButton.Checked = true;
                // Bytes back to megabytes with integer division, e.g. 524,288,000 gives 500; a
                // part megabyte is dropped.
                MaxMboxTextBox.Text = string.Format("{0}", max_mbox / 1024 / 1024);
            }

            long max_fbox = (long)r["dm_maxfbox"];
            if (max_fbox == -1)
            {
                UnlimitFboxButton.Checked = true;
                MaxFboxTextBox.Text = "500";
            }
            else
            {
                LimitFboxButton.Checked = true;
                MaxFboxTextBox.Text = string.Format("{0}", max_fbox / 1024 / 1024);
            }

            long max_board = (long)r["dm_maxboard"];
            if (max_board == -1)
            {
                UnlimitBoardButton.Checked = true;
                MaxBoardTextBox.Text = "500";
            }
            else
            {
                LimitBoardButton.Checked = true;
                MaxBoardTextBox.Text = string.Format("{0}", max_board / 1024 / 1024);
            }

            ds = Mcsp.McDomainAliasSelectById(conn, _domainId);

            string aliasName;
            foreach (DataRow ar in ds.Tables[0].Rows)
            {
                aliasName = (string)ar["da_name"];
                // ListItem(text) sets the value equal to the text, which keeps these items apart
                // from the "new" ones.
                AliasListBox.Items.Add(new ListItem(aliasName));
            }
        }

        ds = Mcsp.McDomainCalendarSelectById(conn, _domainId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow r = ds.Tables[0].Rows[0];

            UseAutoDelCheckBox.Checked = (int)r["dc_auto_del"] == 1;
            DelDayTextBox.Text = r["dc_auto_delday"].ToString();

            // Inverse of the minutes encoding in ApplyButton_Click: 570 gives 570 / 60 = 9 hours
            // and 570 % 60 = 30 minutes.
            int workBegin = (int)r["dc_work_begin"];
            DateTime workBeginTime = DateTime.Today;
            workBeginTime = workBeginTime.AddHours(workBegin / 60);
            workBeginTime = workBeginTime.AddMinutes(workBegin % 60);
            WorkBeginTimePicker.SelectedDate = workBeginTime;

            int workEnd = (int)r["dc_work_end"];
            DateTime workEndTime = DateTime.Today;
            workEndTime = workEndTime.AddHours(workEnd / 60);
            workEndTime = workEndTime.AddMinutes(workEnd % 60);
            WorkEndTimePicker.SelectedDate = workEndTime;
        }
        else
        {
            // Without a calendar row the form shows 09:00 to 18:00; ApplyButton_Click uses only
            // the hour and minute of these values.
            UseAutoDelCheckBox.Checked = false;
            WorkBeginTimePicker.SelectedDate = new DateTime(2007, 1, 1, 9, 0, 0);
            WorkEndTimePicker.SelectedDate = new DateTime(2007, 1, 1, 18, 0, 0);
        }

        ds = Mcsp.McDomainManageSelectById(conn, _domainId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow r = ds.Tables[0].Rows[0];

            int notifyflag = (int)r["dmm_notifyfull"];

            NotifyFullCheckBox.Checked = (notifyflag & 1) > 0;
            NotifyLimitCheckBox.Checked = (notifyflag & 2) > 0;
            Notify90pCheckBox.Checked = (notifyflag & 4) > 0;
            NotifyAddrsTextBox.Text = (string)r["dmm_notifyaddr"];
        }
        else
        {
            // Without a manage row the 90 percent box and address field keep their markup
            // defaults.
            NotifyFullCheckBox.Checked = false;
            NotifyLimitCheckBox.Checked = false;
        }

        // Older schemas do not offer the limit notice, so its checkbox cannot be changed there.
        if (GlobalConfig.SchemaVersion <= 714)
        {
            NotifyLimitCheckBox.Enabled = false;
        }
    }
}
