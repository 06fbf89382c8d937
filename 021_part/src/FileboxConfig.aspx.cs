/*
 * Creates or edits a shared filebox for a domain. Page_Load reads the new, id, domain and page
 * query values into fields and checks that the current admin may manage the domain. On first load
 * it then either fills in defaults or loads the stored row. ApplyButton_Click checks permission
 * again, then inserts or updates the filebox and its access list in one transaction, logs the
 * action after commit and redirects to the list page. CheckDomainResriction reads the domain quota
 * and caps the size field and its validator in whole megabytes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using TABS;
using TABS.MailCarrier.StgBase;

public partial class Domain_Filebox_FileboxConfig : Page
{
    /// <summary>
    /// True only when the query value new is exactly "true"; any other value, or no value, means an
    /// existing filebox is being edited.
    /// </summary>
    private bool _new;
    private Guid _docboxId;
    private Guid _domainId;
    /// <summary>
    /// List page number handed back to the list page by GotoListPage, with "0" passed as the
    /// default.
    /// </summary>
    private string _page;

    /// <summary>
    /// Sets both thread cultures from the admin's UI language before the controls are built, so
    /// resource strings and number formatting follow that language.
    /// </summary>
    protected override void InitializeCulture()
    {
        var culture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture
            = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture
            = new System.Globalization.CultureInfo(culture);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // These are parsed on every request, postbacks included, because the click handlers read
        // the fields and they do not persist between requests.
        _new = (WebParam.GetStrParamValue("new") == "true");
        _docboxId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");

        // Without permission the form stays empty and Apply is disabled; ApplyButton_Click checks
        // again, since a disabled button alone does not stop a posted click.
        if (!CanManageDomain())
        {
            ApplyButton.Enabled = false;
            return;
        }

        // Runs only on the first request; on postback the controls keep their posted values, and
        // reloading here would overwrite the admin's edits.
        if (!IsPostBack)
        {
            if (_new)
            {
                SetNewFileboxConfig();
            }
            else
            {
                LoadFileboxConfig();
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (!CanManageDomain())
            return;

        if (_new)
        {
            CreateFileboxConfig();
        }
        else
        {
            UpdateFileboxConfig();
        }
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    /// <summary>
    /// Only domain admins are restricted: one passes only when the page's domain is their own and
    /// the domain owns the filebox id. Every other group type passes.
    /// </summary>
    private bool CanManageDomain()
    {
        var admInfo = WebUser.CurrentUser;
        return !(admInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && (admInfo.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _docboxId)));
    }

    /// <summary>
    /// Returns true when exactly one permit row exists. When dm_maxfbox is not -1, it shows the
    /// remaining quota in MB and sets that as the validator maximum. When editing, the box's own
    /// size is added back because dm_sumfbox already counts it. Example: max 10 GB, used 8 GB and
    /// existing box 1 GB leave 3 GB free, shown as 3072 MB.
    /// </summary>
    private bool CheckDomainResriction(bool newFilebox, long fboxSize)
    {
        bool result = false;

        var cn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainGetPermitInfo(cn, _domainId);
        if (ds.Tables[0].Rows.Count == 1)
        {
            result = true;

            var dr = ds.Tables[0].Rows[0];
            long maxFbox = (long)dr["dm_maxfbox"];
            long sumFbox = (long)dr["dm_sumfbox"];

            if (maxFbox != -1L)
            {
                long freeSize = maxFbox - sumFbox;
                if (newFilebox == false)
                    freeSize += fboxSize;
                // Clamped so that an over-used domain shows 0 MB instead of a negative figure.
                if (freeSize < 0)
                    freeSize = 0;
                // Integer division truncates to whole MB, so 1.5 MB free becomes 1.
                long leftFboxMB = freeSize / 1048576L;
                MaxFileboxLabel.Text = string.Format("{0} MB", leftFboxMB);
                RangeValidator1.MaximumValue = leftFboxMB.ToString();

                // Only a new filebox's default size is lowered to fit. When leftFboxMB is 0, the
                // field is left as it is.
                if (newFilebox)
                {
                    var inMB = long.Parse(MaxSizeTextBox.Text);
                    if (inMB > leftFboxMB && leftFboxMB > 0)
                        MaxSizeTextBox.Text = leftFboxMB.ToString();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// With no existing box, nothing is added back to the free space, so false-free zero is passed
    /// to the quota check.
    /// </summary>
    private void SetNewFileboxConfig()
    {
        ResAccess.DomainId = _domainId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.FileboxAccessFlag;
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainAdmin, 25);
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainUser, 1);

        CheckDomainResriction(true, 0);

        // For schema versions below 715 the order field is disabled, and Create and Update then
        // call the overload without an order argument.
        if (GlobalConfig.SchemaVersion < 715)
        {
            ShowOrder.Enabled = false;
        }
    }

    /// <summary>
    /// If no row matches the id, every field except the access settings stays empty.
    /// </summary>
    private void LoadFileboxConfig()
    {
        ResAccess.DomainId = _domainId;
        ResAccess.ResourceId = _docboxId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.FileboxAccessFlag;

        var cn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McRsFileboxSelectById(cn, _docboxId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            var dr = ds.Tables[0].Rows[0];
            IDLabel.Text = _docboxId.ToString();
            NameTextBox.Text = (string)dr["fb_name"];
            DescTextBox.Text = (string)dr["fb_desc"];
            // The stored size is in bytes and is shown truncated to MB; for example, 5,767,168
            // bytes shows as 5.
            MaxSizeTextBox.Text = ((long)dr["fb_maxSize"] / 1048576L).ToString();
            // The exact byte size is passed, not the truncated MB, so the add-back in
            // CheckDomainResriction is precise.
            CheckDomainResriction(false, (long)dr["fb_maxSize"]);

            if (GlobalConfig.SchemaVersion >= 715)
            {
                ShowOrder.Text = dr["fb_order"].ToString();
            }
            else
            {
                ShowOrder.Enabled = false;
            }
        }
    }

    /// <summary>
    /// The filebox and every access row go through one transaction, so a failed grant removes the
    /// new box too. The committed flag separates two cases: failures before Commit roll back and
    /// show an error, while failures in logging or the redirect after Commit are ignored because
    /// the data is already saved.
    /// </summary>
    private void CreateFileboxConfig()
    {
        var cn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        bool committed = false;
        try
        {
            cn.Open();
            tran = cn.BeginTransaction();

            // Form MB are converted to bytes, so 100 gives 104,857,600. Non-numeric text makes
            // long.Parse throw inside the try, which rolls back.
            long maxSize = long.Parse(MaxSizeTextBox.Text) * 1024L * 1024L;

            Guid docBoxId;
            if (GlobalConfig.SchemaVersion >= 715)
            {
                docBoxId = Mcsp.McRsFileboxInsert(cn, tran, _domainId, NameTextBox.Text, DescTextBox.Text,
                    2, maxSize, 0, "",
                    0, int.Parse(ShowOrder.Text));
            }
            else
            {
                docBoxId = Mcsp.McRsFileboxInsert(cn, tran, _domainId, NameTextBox.Text, DescTextBox.Text,
                    2, maxSize, 0, "",
                    0);
            }

            // Group entries and domain-user entries go to separate insert procedures keyed by
            // OwnerId.
            foreach (ResourceAccess row in ResAccess.ResourceAccessList)
            {
                if (row.OwnerType == ResourceAccess.EnumOwnerType.Group)
                {
                    Mcsp.McResourceAccessGroupInsert(cn, tran, row.OwnerId, docBoxId, row.AccessFlag);
                }
                else
                {
                    Mcsp.McResourceDomainUserInsert(cn, tran, row.OwnerId, docBoxId, row.AccessFlag);
                }
            }

            tran.Commit();
            committed = true;

            // Logged after Commit and with no transaction, so the log entry is not part of the
            // rollback.
            Mcsp.McAdminAccessLogInsert(cn, null, WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId, 9,
                string.Format("공유 파일함 생성: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), docBoxId.ToString()));

            GotoListPage();
        }
        catch (Exception)
        {
            if (committed)
                return;
            if (tran != null)
                tran.Rollback();
            SetErrorLabel(Resources.ErrorMsg.FileboxCreateFail);
        }
        finally
        {
            cn.Close();
        }
    }

    /// <summary>
    /// Follows the same transaction and committed-flag pattern as CreateFileboxConfig, but the
    /// error label shows the exception message.
    /// </summary>
    private void UpdateFileboxConfig()
    {
        var cn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        bool committed = false;
        try
        {
            cn.Open();
            tran = cn.BeginTransaction();

            long maxSize = long.Parse(MaxSizeTextBox.Text) * 1024L * 1024L;

            if (GlobalConfig.SchemaVersion >= 715)
            {
                Mcsp.McRsFileboxUpdate(cn, tran, _docboxId, NameTextBox.Text, DescTextBox.Text,
                    maxSize, 0, "", 0, int.Parse(ShowOrder.Text));
            }
            else
            {
                Mcsp.McRsFileboxUpdate(cn, tran, _docboxId, NameTextBox.Text, DescTextBox.Text,
                    maxSize, 0, "", 0);
            }

            // Removed grants are deleted before the current list is inserted, all within the
            // transaction, so a failed insert also restores the deleted grants.
            foreach (ResourceAccess row in ResAccess.DeletedResourceAccessList)
            {
                if (row.OwnerType == ResourceAccess.EnumOwnerType.Group)
                {
                    Mcsp.McResourceAccessGroupDelete(cn, tran, row.OwnerId, _docboxId);
                }
                else
                {
                    Mcsp.McResourceDomainUserDelete(cn, tran, row.OwnerId, _docboxId);
                }
            }

            foreach (ResourceAccess row in ResAccess.ResourceAccessList)
            {
                if (row.OwnerType == ResourceAccess.EnumOwnerType.Group)
                {
                    Mcsp.McResourceAccessGroupInsert(cn, tran, row.OwnerId, _docboxId, row.AccessFlag);
                }
                else
                {
                    Mcsp.McResourceDomainUserInsert(cn, tran, row.OwnerId, _docboxId, row.AccessFlag);
                }
            }

            tran.Commit();
            committed = true;

            Mcsp.McAdminAccessLogInsert(cn, null, WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId, 9,
                string.Format("공유 파일함 수정: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), _docboxId.ToString()));

            GotoListPage();
        }
        catch (Exception ex)
        {
            if (committed)
                return;
            if (tran != null)
                tran.Rollback();
            SetErrorLabel(ex.Message);
        }
        finally
        {
            cn.Close();
        }
    }

    private void GotoListPage()
    {
        // Not ending the request here: the callers redirect inside a try whose catch would take the
        // abort for a failure (and roll back a committed transaction).
        Response.Redirect("FileboxList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
    }

    /// <summary>
    /// Switches the tab strip and multipage to their first tab so that the message is in view even
    /// when another tab was open.
    /// </summary>
    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
}
