/*
 * Shows and saves the settings of one shared address book in a domain: its name, description,
 * LDAP-sync flag, display order and per-group or per-user access rights. Every request re-reads
 * the query string into fields. The first GET checks the admin's rights and then either fills
 * defaults or loads the stored row. The Apply postback checks rights again and creates or updates
 * the book inside one SQL transaction. After commit it logs the action, creates or removes the
 * LDAP copy by comparing the checkbox with the state saved in ViewState at load time, and
 * redirects to the list page.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Globalization;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;

/// <summary>
/// 설명 : 주소록 상세화면
/// </summary>
public partial class Domain_Addrbook_AddrbookConfig : System.Web.UI.Page
{
    /// <summary>
    /// These fields are not kept between requests; Page_Load fills them from the query string on
    /// every request, postbacks included, so the click handlers that run after it can read them.
    /// </summary>
    private bool _new;
    private Guid _addrbookId;
    private Guid _domainId;
    private string _page;

    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral name such as "ko" into a specific culture for
        // number and date formatting, while the UI culture keeps the plain name for resource
        // lookup.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _new = WebParam.GetStrParamValue("new") == "true";
        _addrbookId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        // The list page number defaults to "0" and is only carried back into the list URL.
        _page = WebParam.GetStrParamValue("page", "0");

        if (!IsPostBack)
        {
            // If the check fails on first load, the form stays empty and Apply is disabled, so
            // ViewState never gets a sync value.
            if (!CanManageDomain())
            {                
                ApplyButton.Enabled = false;
                return;
            }

            // Starting from false means a new book saved with LDAP checked is created in LDAP;
            // LoadAddrbookConfig replaces this with the stored flag.
            ViewState["prevSyncLdap"] = false;

            if (_new)
            {
                SetNewAddrbookConfig();
            }
            else
            {
                LoadAddrbookConfig();
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // The check runs again on every Apply, because the first-load check only disabled the
        // button.
        if (!CanManageDomain())
        {
            ApplyButton.Enabled = false;
            return;
        }

        if (_new)
        {
            CreateAddrbookConfig();
        }
        else
        {
            UpdateAddrbookConfig();
        }
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    private bool CanManageDomain()
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        // Only a DomainAdmin is limited; it passes only when its own domain equals the requested
        // domain and that domain owns the address book. Any other group type always passes.
        return !(admin.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && (admin.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _addrbookId)));
    }

    /// <summary>
    /// 新規の場合、主ソロくのデフォルト設定します。
    /// </summary>
    private void SetNewAddrbookConfig()
    {
        ResAccess.DomainId = _domainId;
        ResAccess.DefaultAccessFlag = 0x01;
        ResAccess.AccessFlagXml = Resources.McRes.AddrbookAccessFlag;
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainAdmin, 0x19);    // 主ソロクアドミニストレイター
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainUser, 0x09);    // 一般位相データ操作

        // The display-order field is disabled below schema 715, matching the save branches that
        // pass an order only from 715 on.
        if (GlobalConfig.SchemaVersion < 715)
        {
            ShowOrder.Enabled = false;
        }
    }

    /// <summary>
    /// 修正の場合、主ソロクデーター読み込んます。
    /// </summary>

    private void LoadAddrbookConfig()
    {
        ResAccess.DomainId = _domainId;
        ResAccess.ResourceId = _addrbookId;
        ResAccess.DefaultAccessFlag = 0x01;
        ResAccess.AccessFlagXml = Resources.McRes.AddrbookAccessFlag;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McRsAddressBookSelectById(conn, _addrbookId);
        // If no row comes back, the fields stay blank and the previous sync state stays false.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            IDLabel.Text = _addrbookId.ToString();
            NameTextBox.Text = (string)row["ab_name"];
            DescTextBox.Text = (string)row["ab_desc"];
            // A null flag column falls back to 0 here, which reads as not synced.
            Mcsp.RsAddressBookFlag abFlag = (Mcsp.RsAddressBookFlag)McspUtil.IsNull(row["ab_flag"], 0);
            if (GlobalConfig.SchemaVersion >= 715)
            {
                ShowOrder.Text = row["ab_order"].ToString();
            }
            else
            {
                ShowOrder.Enabled = false;
            }
            // This is a bitwise test; the book counts as synced when the IsSyncLdap bit is set,
            // whatever other bits are set.
            LdapCheckBox.Checked = (abFlag & Mcsp.RsAddressBookFlag.IsSyncLdap) > 0;
            ViewState["prevSyncLdap"] = LdapCheckBox.Checked;
        }
    }

    /// <summary>
    /// 主ソロク作成者。
    /// </summary>
    private void CreateAddrbookConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tx = null;

        try
        {
            conn.Open();
            tx = conn.BeginTransaction();

            Guid abId;
            // There are three schema ranges: up to 700 the insert gets no flag, from 715 it gets
            // both flag and order, and 701 to 714 gets the flag only. For example, schema 710
            // takes the last branch.
            if (GlobalConfig.SchemaVersion <= 700)
            {
                // 主ソロクデーター入力
                // DB改正前
                abId = Mcsp.McRsAddressBookInsert(conn, tx,
                    _domainId, NameTextBox.Text, DescTextBox.Text, 2);
            }
            else if (GlobalConfig.SchemaVersion >= 715)
            {
                // MC5.1 対応
                // 主ソロクデーター入力
                Mcsp.RsAddressBookFlag abFlag = LdapCheckBox.Checked ? Mcsp.RsAddressBookFlag.IsSyncLdap : 0;
                // int.Parse throws on an empty or non-numeric order. That exception lands in the
                // catch, which rolls back and shows the create-failure message.
                abId = Mcsp.McRsAddressBookInsert(conn, tx,
                    _domainId, NameTextBox.Text, DescTextBox.Text,
                    2, (int)abFlag, int.Parse(ShowOrder.Text));
            }
            else
            {
                // MC5.1 対応
                // 主ソロクデーター入力
                Mcsp.RsAddressBookFlag abFlag = LdapCheckBox.Checked ? Mcsp.RsAddressBookFlag.IsSyncLdap : 0;
                abId = Mcsp.McRsAddressBookInsert(conn, tx,
                    _domainId, NameTextBox.Text, DescTextBox.Text,
                    2, (int)abFlag);
            }

            // Each access entry is inserted against the new id in the same transaction. The owner
            // type picks the access-group insert or the domain-user insert.
            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
            {
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.AccessGroup)
                {
                    Mcsp.McResourceAccessGroupInsert(conn, tx, ra.OwnerId, abId, ra.AccessFlag);
                }
                else
                {
                    Mcsp.McResourceDomainUserInsert(conn, tx, ra.OwnerId, abId, ra.AccessFlag);
                }
            }

            // After Commit, SqlTransaction.Connection returns null, and the catch relies on this
            // to tell a failure after commit from one before it.
            tx.Commit();

            // 活動ワクのインサート
            Mcsp.McAdminAccessLogInsert(
                conn, null, WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId,
                9,
                string.Format("공유 주소록 생성: {0}/{1}({2})", NameTextBox.Text,
                WebUtil.GetDomainName(_domainId), abId));

            // LDAP is touched only after the database commit succeeds.
            SyncLdap(abId, LdapCheckBox.Checked);

            GotoListPage();
        }
        catch (Exception ex)
        {
            // A failure after commit, for example in logging or LDAP sync, is swallowed here with
            // no rollback and no message.
            bool committed = tx != null && tx.Connection == null;
            if (!committed)
            {
                if (tx != null) tx.Rollback();

                // Create shows a fixed resource message, while update shows the exception text.
                SetErrorLabel(Resources.ErrorMsg.AddrbookCreateFail);
            }
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// 主ソロク編集者。
    /// </summary>
    private void UpdateAddrbookConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tx = null;

        try
        {
            conn.Open();
            tx = conn.BeginTransaction();

            if (GlobalConfig.SchemaVersion <= 700)
            {
                // 主ソロク情報のアップデート
                // DB改正前
                Mcsp.McRsAddressBookUpdate(conn, tx, _addrbookId, NameTextBox.Text, DescTextBox.Text);
            }
            else if(GlobalConfig.SchemaVersion >= 715)
            {
                // MC5.1 対応
                // 主ソロク情報のアップデート
                Mcsp.RsAddressBookFlag abFlag = LdapCheckBox.Checked ? Mcsp.RsAddressBookFlag.IsSyncLdap : 0;
                Mcsp.McRsAddressBookUpdate(conn, tx, _addrbookId, NameTextBox.Text, DescTextBox.Text, 
                    (int)abFlag, int.Parse(ShowOrder.Text));
            }
            else
            {
                // MC5.1 対応
                // 主ソロク情報のアップデート
                Mcsp.RsAddressBookFlag abFlag = LdapCheckBox.Checked ? Mcsp.RsAddressBookFlag.IsSyncLdap : 0;
                Mcsp.McRsAddressBookUpdate(conn, tx, _addrbookId, NameTextBox.Text, DescTextBox.Text,
                    (int)abFlag);
            }

            // 既存レコードは削除、新規レコードは作成する方式で処理
            foreach (ResourceAccess ra in ResAccess.DeletedResourceAccessList)
            {
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.AccessGroup)
                {
                    Mcsp.McResourceAccessGroupDelete(conn, tx, ra.OwnerId, _addrbookId);
                }
                else
                {
                    Mcsp.McResourceDomainUserDelete(conn, tx, ra.OwnerId, _addrbookId);
                }
            }

            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
            {
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.AccessGroup)
                {
                    Mcsp.McResourceAccessGroupInsert(conn, tx, ra.OwnerId, _addrbookId, ra.AccessFlag);
                }
                else
                {
                    Mcsp.McResourceDomainUserInsert(conn, tx, ra.OwnerId, _addrbookId, ra.AccessFlag);
                }
            }

            tx.Commit();

            // 活動ワクのインサート
            Mcsp.McAdminAccessLogInsert(
                conn, null, WebUtil.GetClientIP(), 
                WebUser.CurrentUser.UserId, 
                9,
                string.Format("공유 주소록 수정: {0}/{1}({2})", NameTextBox.Text, 
                WebUtil.GetDomainName(_domainId), _addrbookId));

            SyncLdap(_addrbookId, LdapCheckBox.Checked);

            GotoListPage();
        }
        catch (Exception ex)
        {
            bool committed = tx != null && tx.Connection == null;
            if (!committed)
            {
                if (tx != null) tx.Rollback();

                // 失敗　
                SetErrorLabel(ex.Message);
            }
        }
        finally
        {
            conn.Close();
        }
    }

    private void SyncLdap(Guid addrbookId, bool syncLdap)
    {
        // The cast expects the value seeded on first load. Only a change creates or deletes: false
        // to true creates the LDAP book, true to false deletes it, and no change does nothing.
        bool prevSyncLdap = (bool)ViewState["prevSyncLdap"];
        if (prevSyncLdap == false && syncLdap)
        {
            LdapConnector ldapc = new LdapConnector(GlobalConfig.ConnString, _domainId);
            ldapc.CreateShareAddressBook(addrbookId);
        }
        else if (prevSyncLdap == true && !syncLdap)
        {
            LdapConnector ldapc = new LdapConnector(GlobalConfig.ConnString, _domainId);
            ldapc.DeleteShareAddressBook(addrbookId);
        }
    }

    private void GotoListPage()
    {
        // Not ending the request here: the callers redirect inside a try whose catch would take the
        // abort for a failure (and roll back a committed transaction).
        Response.Redirect("AddrbookList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
    }

    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        // Both the tab strip and the multipage go back to index 0 so that they stay in step.
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
}
