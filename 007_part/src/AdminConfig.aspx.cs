/*
 * Code-behind for a page that creates or edits a system administrator account. Page_Load reads the
 * "new" and "id" query values and decides whether the caller is the built-in "sa" system
 * administrator. On a first request it shows either the new-account panel or the edit panel, and
 * the edit panel is filled from the database. ApplyButton_Click then inserts or updates the
 * account, writes an access-log entry and redirects to AdminList.aspx. The mode and caller checks
 * are kept in fields that Page_Load recomputes on every request, postbacks included.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using TABS.MailCarrier.Crypt;
using TABS.MailCarrier.StgBase;

public class SysAdmin_AdminConfig : System.Web.UI.Page, IRequiresSessionState
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Telerik.Web.UI.RadTab Tab1;
    protected Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected Localize Localize2;
    protected Localize Localize3;
    protected Panel Panel4New;
    protected Localize Localize4;
    protected Localize Localize5;
    protected Panel Panel4Edit;
    protected Localize Localize6;
    protected TextBox AdminIdTextBox;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RegularExpressionValidator RegularExpressionValidator1;
    protected Localize Localize7;
    protected TextBox PwdTextBox1;
    protected CompareValidator CompareValidator1;
    protected Localize Localize8;
    protected TextBox PwdTextBox2;
    protected Localize Localize9;
    protected TextBox DescTextBox;
    protected Label ErrorLabel;
    protected Telerik.Web.UI.RadPageView PageView1;
    protected Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected Button GoListButton;
    protected HtmlForm form1;

    /// <summary>
    /// True when the "new" query value is exactly "true"; any other value, or none, selects edit
    /// mode.
    /// </summary>
    bool _new;
    string _adminId;
    /// <summary>
    /// Set only when the caller is in the SystemAdmin group and has the user id "sa"; a SystemAdmin
    /// with any other id is treated as not allowed.
    /// </summary>
    bool _isSa;

    /// <summary>
    /// Runs early in the page lifecycle, so controls and resource strings later pick up the current
    /// user's language.
    /// </summary>
    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;

        // Formatting uses a specific culture built from the language, while the UI culture takes
        // the language as given for resource lookup.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _new = WebParam.GetStrParamValue("new") == "true" ? true : false;
        _adminId = WebParam.GetStrParamValue("id");
        WebUser.AdminInfo userInfo = WebUser.CurrentUser;
        // Recomputed on postbacks too, because ApplyButton_Click runs after Page_Load and relies
        // on this value.
        _isSa = userInfo.GroupType == Mcsp.AccessGroupType.SystemAdmin && userInfo.UserId == "sa" ? true : false;

        if(!this.IsPostBack)
        {
            if (_isSa)
            {
                if(_new)
                {
                    Panel4New.Visible = true;
                    SetNewAdminConfig();
                }
                else
                {
                    Panel4Edit.Visible = true;
                    LoadAdminConfig();
                }
            }
            else
            {
                // Callers other than "sa" see neither panel nor the action buttons, and
                // ApplyButton_Click checks _isSa again.
                ApplyButton.Visible = false;
                GoListButton.Visible = false;
            }    
        }  
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (!_isSa)
        {
            return;
        }

        if(_new)
        {
            CreateAdminConfig();
        }
        else
        {
            UpdateAdminConfig();
        }        
    }   

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }


    void SetNewAdminConfig()
    {
    }

    void LoadAdminConfig()
    {
        // The id is the key being edited, so it is shown read-only.
        AdminIdTextBox.Enabled = false;
       
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McSystemAdminSelectById(conn, _adminId);
        // The form is filled only when exactly one row matches; with zero rows it stays blank.
        if(ds.Tables[0].Rows.Count == 1)
        {
            DataRow row = ds.Tables[0].Rows[0];
            AdminIdTextBox.Text = (string)row["sa_id"];
            DescTextBox.Text = (string)row["sa_desc"];    
        }
    }

    void CreateAdminConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            string userPassword = "";
            string userId = AdminIdTextBox.Text.Trim();
            // The password form depends on configuration: a SHA-256 hash salted with the user id
            // when OnewayPassword.Applied is set, else reversible encryption when
            // UseEncryptPassword is "true", else the text as typed.
            if (OnewayPassword.Applied)
            {
                userPassword = OnewayPassword.GetSha256Hash(userId, PwdTextBox1.Text);
            }
            else if (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
            {
                userPassword = CryptPassword.Encrypt(PwdTextBox1.Text);
            }
            else
            {
                userPassword = PwdTextBox1.Text;
            }

            Mcsp.McSystemAdminInsert(conn, userId, userPassword, DescTextBox.Text);
            // The access log records the acting user and client IP along with the new account id.
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (short)WebUtil.ActionType.McspAdmin, string.Format("시스템 관리 계정 생성: {0}", userId));
            GotoListPage();
        }
        catch (Exception)
        {
            // Any failure in the insert or the log write shows the create-failure message on the
            // first tab.
            SetErrorLabel(Resources.ErrorMsg.AdminCreateFail);
        }
        finally
        {
            conn.Close();
        }        
    }

    void UpdateAdminConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            string userPassword = "";
            // userPassword stays empty when the box is blank. For example, a blank box under
            // hashing passes SqlString.Null, while "abc" passes the hash of "abc" salted with
            // _adminId.
            if (OnewayPassword.Applied)
            {
                if (PwdTextBox1.Text != "")
                {
                    userPassword = OnewayPassword.GetSha256Hash(_adminId, PwdTextBox1.Text);
                }
            }
            else
            {
                if (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
                {
                    if (PwdTextBox1.Text != "")
                    {
                        userPassword = CryptPassword.Encrypt(PwdTextBox1.Text);
                    }
                }
                else
                {
                    // In plain mode a blank box also yields "", so SqlString.Null is passed here
                    // as well.
                    userPassword = PwdTextBox1.Text;
                }
            }

            Mcsp.McSystemAdminUpdate(conn, _adminId, (userPassword != "") ? (SqlString)userPassword : SqlString.Null, DescTextBox.Text, SqlDateTime.Null);
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (short)WebUtil.ActionType.McspAdmin, string.Format("시스템 관리 계정 정보 변경: {0}", _adminId));

            GotoListPage();
        }
        catch (Exception)
        {
        }
        finally
        {
            conn.Close();
        }
    }

    void GotoListPage()
    {
        Response.Redirect("AdminList.aspx");
    }

    void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        // Both the tab strip and the multipage go back to the first tab, so the error label is on
        // the visible view.
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
}
