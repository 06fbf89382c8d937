/*
 * Edits a password policy through a web form. On the first request the page copies the current
 * minimum length, maximum age and match-rule count from a PasswordPolicy into the text boxes and
 * drop-down. It disables both apply buttons for any user whose group type is not SystemAdmin.
 * Apply builds a new PasswordPolicy from the form values, calls Update, then has the browser run
 * OptionChangeApplied. Apply All instead opens a SQL connection, passes 4 to
 * Mcsp.McDomainUpdateAllFlag and signals the browser through AllDomainChangeApplied.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;
using System.Data.SqlClient;

using Telerik.Web.UI;

using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.WebSDK.User;

public class Domain_PasswordPolicy : System.Web.UI.Page
{
    protected RadScriptManager RadScriptManager1;
    protected Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected RadTabStrip RadTabStrip1;
    protected Localize Localize2;
    protected Localize Localize3;
    protected Localize Localize4;
    protected TextBox MinLenTextBox;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected RangeValidator RangeValidator2;
    protected Localize Localize5;
    protected TextBox MaxAgeTextBox;
    protected Localize Localize6;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RangeValidator RangeValidator1;
    protected Localize Localize7;
    protected Localize Localize8;
    protected Localize Localize9;
    protected Localize Localize10;
    protected DropDownList MatchCountDropDownList;
    protected Localize Localize11;
    protected Localize Localize12;
    protected Localize Localize13;
    protected Localize Localize14;
    protected Localize Localize15;
    protected Button ApplyAllButton;
    protected RadPageView PageView1;
    protected RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected HtmlForm form1;

    /// <summary>
    /// Runs before the controls load, so the user's UiLanguage governs both number parsing and
    /// formatting and the text shown by the Localize controls; CurrentCulture needs a specific
    /// culture, so CreateSpecificCulture is used there.
    /// </summary>
    protected override void InitializeCulture()
    {
        // Set culture for current language
        string uiCulture = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiCulture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);

        base.InitializeCulture();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only on the first request; on postbacks the form keeps what the user typed, which the
        // click handlers then read.
        if (!IsPostBack)
        {
            LoadPasswordPolicy();

            WebUser.AdminInfo logonAdmin = WebUser.CurrentUser;
            if (logonAdmin.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            {
                ApplyButton.Enabled = false;
                ApplyAllButton.Enabled = false;
            }
        }
    }
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        PasswordPolicy _passwordPolicy = new PasswordPolicy();

        // Parsed under the culture set in InitializeCulture; int.Parse throws if the text is not
        // an integer.
        _passwordPolicy.MinPasswordLen = int.Parse(MinLenTextBox.Text);
        _passwordPolicy.MaxPasswordAge = int.Parse(MaxAgeTextBox.Text);
        // Drop-down positions map to counts starting at 2: index 0 gives 2, index 2 gives 4.
        // LoadPasswordPolicy applies the inverse.
        _passwordPolicy.MatchRuleCount = MatchCountDropDownList.SelectedIndex + 2;

        _passwordPolicy.Update();
        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
    }
    protected void ApplyAllButton_Click(object sender, EventArgs e)
    {
        SqlConnection _conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            _conn.Open();

            Mcsp.McDomainUpdateAllFlag(_conn, null, 4);
            // Registered only after the update call returns, so the browser message appears only
            // when no exception occurred.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "AllDomainChangeApplied", "AllDomainChangeApplied();", true);
        }
        catch
        {
        }
        finally
        {
            // Runs on every path, so the connection is closed even when Open or the update throws.
            _conn.Close();
        }
    }
    private void LoadPasswordPolicy()
    {
        PasswordPolicy _passwordPolicy = new PasswordPolicy();

        MinLenTextBox.Text = _passwordPolicy.MinPasswordLen.ToString();
        MaxAgeTextBox.Text = _passwordPolicy.MaxPasswordAge.ToString();
        // Expects MatchRuleCount of at least 2: a count of 3 selects index 1, and an index outside
        // the list's range makes SelectedIndex throw.
        MatchCountDropDownList.SelectedIndex = _passwordPolicy.MatchRuleCount - 2;
    }
}
