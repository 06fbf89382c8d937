/*
 * Backs an admin page that creates or edits a shared board in a domain. Page_Load reads the query
 * parameters into fields on every request. On first load it checks permission, then either
 * disables the access tab for a new board or fills the form from the database. Apply checks
 * permission again, then creates or updates the board inside one SQL transaction, writes an admin
 * log entry after the commit and redirects to the list. Schema version 744 or higher selects the
 * stored procedures that also take a folder name, and an update also drops subscriptions of users
 * who lost List access.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Threading;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TABS.MailCarrier.WebSDK.Board;
using TABS.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class Domain_Board_BoardConfig : System.Web.UI.Page
{
    #region protected methods
    /// <summary>
    /// Takes both cultures from the signed-in admin's UI language before controls initialize.
    /// CreateSpecificCulture turns a neutral name such as "ko" into a specific culture, which
    /// CurrentCulture requires.
    /// </summary>
    protected override void InitializeCulture()
	{
        string lang = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
        base.InitializeCulture();
	}
    #endregion

    #region private members
    /// <summary>
    /// These four fields are refilled from the query string on every request, postbacks included,
    /// so the click handlers can use them.
    /// </summary>
    private bool _new;
    private Guid _boardId;
    private Guid _domainId;
    private string _page;
    #endregion

    #region Event Handlers
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact string "true" means create; any other value, or no parameter, means edit.
        _new = WebParam.GetStrParamValue("new") == "true";
        _boardId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");

        if (!IsPostBack)
        {
			// Returning here leaves the form empty and the apply button disabled for an admin
			// without rights.
			if (!CanManageDomain())
			{
				ApplyButton.Enabled = false;
				return;
			}

            // The folder box is enabled only when the schema has the folder column that the
            // Insert2/Update2 procedures write.
            if (TABS.MailCarrier.WebSDK.GlobalConfig.SchemaVersion >= 744)
            {
                FolderTextBox.Enabled = true;
            }

            if (_new)
            {
                SetNewBoardConfig();
            }
            else
            {
                LoadBoardConfig();
            }
        }
    }

    protected void ApplyButton_Click(object sender, System.EventArgs e)
    {
        if (!CanManageDomain())
        {
            ApplyButton.Enabled = false;
            return;
        }

        if (_new)
        {
            CreateBoardConfig();
        }
        else
        {
            UpdateBoardConfig();
        }
    }

    protected void GoListButton_Click(object sender, System.EventArgs e)
    {
        GotoListPage();
    }
    #endregion

    #region private methods
    private bool CanManageDomain()
    {
        WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
        // Only domain admins are restricted; any other group type passes. A domain admin passes
        // only for their own domain, and only when McDomainOwnsObject reports that the domain owns
        // the board.
        return !(adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin
            && (adminInfo.DmId != _domainId || !Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, _boardId)));
    }

    private void SetNewBoardConfig()
    {
        // A new board has no access entries to edit yet; CreateBoardConfig writes default ones for
        // it.
        RadTabStrip1.Tabs[1].Enabled = false;
    }

    private void LoadBoardConfig()
    {
        // The access control receives the domain and board ids before its flag definitions are set
        // below.
        ResAccess.DomainId = _domainId;
        ResAccess.ResourceId = _boardId;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McRsBoardSelectById(conn, _boardId);
        // When no row matches the id, every field stays blank.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];
            IDLabel.Text = _boardId.ToString();
            NameTextBox.Text = (string)dr["b_name"];
            DescTextBox.Text = (string)dr["b_desc"];
            ShowOrder.Text = dr["b_order"].ToString();
            // Tests the PushRss bit of the stored flag word; other bits do not affect the
            // checkbox.
            PushCheckBox.Checked = (((int)dr["b_flag"] & (int)Mcsp.BoardFlag.PushRss) > 0);
            // A null folder name is shown as an empty box.
            FolderTextBox.Text = McspUtil.IsNull(dr["b_foldername"], "");

            // 권한 설정 구성
            Board.BoardType type = (Board.BoardType)dr["b_boardType"];
            // Any board type other than these two leaves the combo box and the access definitions
            // at their defaults.
            switch (type)
            {
                case Board.BoardType.Board:
                    ResAccess.AccessFlagXml = Resources.McRes.BoardAccessFlag;
                    ResAccess.DefaultAccessFlag = (int)Board.RsAccessFlag.List;
                    TypeComboBox.SelectedIndex = 0;
                    break;
                case Board.BoardType.One2One:
                    ResAccess.AccessFlagXml = Resources.McRes.BoardOne2oneAccessFlag;
                    ResAccess.DefaultAccessFlag = (int)Board.RsAccessFlag.List;
                    TypeComboBox.SelectedIndex = 1;
                    break;
            }
            // The type is fixed once the board exists; UpdateBoardConfig never sends it.
            TypeComboBox.Enabled = false;
        }
    }

    private void CreateBoardConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        try
        {
            conn.Open();
            trans = conn.BeginTransaction();

            // A non-numeric value throws here. The catch below rolls back and shows the
            // create-failure message.
            Board.BoardType type = (Board.BoardType)int.Parse(TypeComboBox.SelectedValue);
            string folder = FolderTextBox.Text.Trim();
            string name = NameTextBox.Text.Trim();
            Mcsp.BoardFlag flag = PushCheckBox.Checked ? Mcsp.BoardFlag.PushRss : 0;

            // The insert returns the new board id, which the access rows below need.
            Guid boardId = TABS.MailCarrier.WebSDK.GlobalConfig.SchemaVersion >= 744 ?
                Mcsp.McRsBoardInsert2(conn,
                        trans,
                        _domainId,
                        folder,
                        name,
                        DescTextBox.Text,
                        (int)Mcsp.ResourceType.Board,
                        (int)type,
                        (int)flag,
                        int.Parse(ShowOrder.Text)) :
                Mcsp.McRsBoardInsert(conn,
                        trans,
                        _domainId,
                        name,
                        DescTextBox.Text,
                        (int)Mcsp.ResourceType.Board,
                        (int)type,
                        (int)flag,
                        int.Parse(ShowOrder.Text));

            // create default resource access
            Board.RsAccessFlag subadminAccess = 0;
            // Default rights: the domain admin group gets ManageGroup, and the domain user group
            // gets WriteCommentList on a normal board or List on a one-to-one board. Any other
            // type gets 0 for both groups.
            Board.RsAccessFlag userAccess = 0;
            switch (type)
            {
                case Board.BoardType.Board:
                    subadminAccess = Board.RsAccessFlag.ManageGroup;
                    userAccess = Board.RsAccessFlag.WriteCommentList;
                    break;
                case Board.BoardType.One2One:
                    subadminAccess = Board.RsAccessFlag.ManageGroup;
                    userAccess = Board.RsAccessFlag.List;
                    break;
            }

            // GetAccessGroupId runs on its own connection, outside this transaction. It returns
            // Guid.Empty when the domain has no group of that type.
            Mcsp.McResourceAccessGroupInsert(conn, trans, 
                GetAccessGroupId(_domainId, Mcsp.AccessGroupType.DomainAdmin),
                boardId, (int)subadminAccess);
            Mcsp.McResourceAccessGroupInsert(conn, trans,
                GetAccessGroupId(_domainId, Mcsp.AccessGroupType.DomainUser),
                boardId, (int)userAccess);

            // The log entry is written after the commit with a null transaction, so it is not part
            // of the board change.
            trans.Commit();

            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)Mcsp.AdminLogType.ResourceChange, (SqlString)string.Format("공유 게시판 생성: {0}/{1}({2})", name, WebUtil.GetDomainName(_domainId), boardId));

            GotoListPage();
        }
        catch (Exception)
        {
            // After a commit, SqlTransaction.Connection is null. A failure while logging or
            // redirecting therefore skips the rollback, and the board stays created.
            if (trans != null && trans.Connection != null)
                trans.Rollback();
            // The exception itself is not shown, only the generic create-failure text.
            SetErrorLabel(Resources.ErrorMsg.BoardCreateFail);
        }
        finally
        {
            conn.Close();
        }
    }

    private void UpdateBoardConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        try
        {
            conn.Open();
            trans = conn.BeginTransaction();

            // The folder is read in every case but only sent on the 744+ path.
            string folder = FolderTextBox.Text.Trim();
            string name = NameTextBox.Text.Trim();
            Mcsp.BoardFlag flag = PushCheckBox.Checked ? Mcsp.BoardFlag.PushRss : 0;

            if (TABS.MailCarrier.WebSDK.GlobalConfig.SchemaVersion >= 744)
            {
                Mcsp.McRsBoardUpdate2(conn, trans, _boardId,
                        folder,
                        name,
                        DescTextBox.Text,
                        (int)flag,
                        int.Parse(ShowOrder.Text));
            }
            else
            {
                Mcsp.McRsBoardUpdate(conn, trans, _boardId, 
                        name,
                        DescTextBox.Text,
                        (int)flag,
                        int.Parse(ShowOrder.Text));
            }

            // Rows the user removed in the access control are deleted first. Then every entry
            // still listed is inserted, all inside the same transaction.
            foreach (ResourceAccess ra in ResAccess.DeletedResourceAccessList)
            {
                // Any owner that is not a group is handled as a single domain user.
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.Group)
                {
                    Mcsp.McResourceAccessGroupDelete(conn, trans, ra.OwnerId, _boardId);
                }
                else
                {
                    Mcsp.McResourceDomainUserDelete(conn, trans, ra.OwnerId, _boardId);
                }
            }
            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
            {
                if (ra.OwnerType == ResourceAccess.EnumOwnerType.Group)
                {
                    Mcsp.McResourceAccessGroupInsert(conn, trans, ra.OwnerId, _boardId, ra.AccessFlag);
                }
                else
                {
                    Mcsp.McResourceDomainUserInsert(conn, trans, ra.OwnerId, _boardId, ra.AccessFlag);
                }
            }

            trans.Commit();

            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)Mcsp.AdminLogType.ResourceChange, (SqlString)string.Format("공유 게시판 수정: {0}/{1}({2})", name, WebUtil.GetDomainName(_domainId), _boardId));

            // This runs after the commit, so the access flags it reads already reflect the new
            // rights. An exception here reaches the catch, which shows its message but cannot undo
            // the update.
            RemoveInvalidSubscription();

            GotoListPage();
        }
        catch (Exception ex)
        {
            if (trans != null && trans.Connection != null)
                trans.Rollback();
            // The raw exception message is shown to the admin, unlike the create path.
            SetErrorLabel(ex.Message);
        }
        finally
        {
            conn.Close();
        }
    }

    private void GotoListPage()
    {
        // Not ending the request here: the callers redirect inside a try whose catch would take the
        // abort for a failure (and roll back a committed transaction).
        Response.Redirect("BoardList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
    }

    private void SetErrorLabel(string text)
    {
        // The label lives on the first tab, so both the tab strip and the multipage switch back to
        // index 0 to make it visible.
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }

    private Guid GetAccessGroupId(Guid domainId, Mcsp.AccessGroupType groupType)
    {
        Guid agId = Guid.Empty;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            DataSet ds = Mcsp.McAccessGroupSelectByDomain(conn, domainId);
            // DataTable.Select filters the domain's groups by numeric type. For example, the
            // filter string becomes "ag_type=" followed by the enum's integer value.
            DataRow[] drs = ds.Tables[0].Select(string.Format("ag_type={0}", (int)groupType));
            // Only the first match is used. When nothing matches, or any exception occurs above,
            // the method returns Guid.Empty.
            foreach (DataRow dr in drs)
            {
                agId = (Guid)dr["ag_id"];
                break;
            }
        }
        catch (Exception) { }

        return agId;
    }

    private void RemoveInvalidSubscription()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The flag is passed by ref and overwritten for each subscriber in turn.
        int flag = 0;
        try
        {
            conn.Open();

            DataSet ds = Mcsp.McBoardSubscribeSelectByBoard(conn, _boardId);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                Guid userId = (Guid)dr["du_id"];
                Mcsp.McspGetAccessFlag(conn, userId, _boardId, ref flag);
                Board.RsAccessFlag rsFlag = (Board.RsAccessFlag)flag;

                // A subscriber whose effective flags lack the List bit can no longer see the
                // board, so the subscription is removed.
                if (((int)rsFlag & (int)Board.RsAccessFlag.List) == 0)
                {
                    // Each delete runs on its own with no transaction. Rows removed before an
                    // exception stay removed.
                    Mcsp.McBoardSubscribeDelete(conn, null, _boardId, userId);
                }
            }
        }
        finally
        {
            conn.Close();
        }
    }
    #endregion
}
