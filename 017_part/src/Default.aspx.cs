/*
 * Sets up the main page from the current user: culture from their UI language, a menu file chosen
 * by access group and language, a landing page for non-admins, and a help link.
 */
using System;
using System.Globalization;
using System.Threading;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Profile;

using TABS.MailCarrier.StgBase;
using static TABS.MailCarrier.StgBase.Mcsp;

public partial class _Default : System.Web.UI.Page
{

    protected string _helpUrl;

    #region [ Property ]
    protected new DefaultProfile Profile
    {
        get { return this.Context.Profile as DefaultProfile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return this.Context.ApplicationInstance as ASP.global_asax; }
    }
    #endregion

    #region [ set culture ]
    /// <summary>
    /// Runs before controls are built, so formatting and resource lookup both use the user's
    /// language; CreateSpecificCulture turns a neutral name such as "ko" into "ko-KR".
    /// </summary>
    protected override void InitializeCulture()
    {
        string userCulture = WebUser.CurrentUser.UiLanguage;

        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(userCulture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(userCulture);

        base.InitializeCulture();
    }
    #endregion

    #region [ event ]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Menu and landing page are set only on the first request, not on postbacks.
        if (!this.IsPostBack)
        {
            string xml = "";

            if (WebUser.CurrentUser.GroupType == AccessGroupType.SystemAdmin)
            {
                // A language of "en" gives "~/App_Data/MainMenuAdmin.en.xml".
                xml = string.Format("~/App_Data/MainMenuAdmin.{0}.xml", WebUser.CurrentUser.UiLanguage);
            }
            else
            {
                xml = string.Format("~/App_Data/MainMenuDomain.{0}.xml", WebUser.CurrentUser.UiLanguage);
            }

            this.MainMenu.LoadContentFile(xml);

            // 랜딩 페이지
            if (WebUser.CurrentUser.GroupType != AccessGroupType.SystemAdmin)
            {
                // System admins keep the right pane's ContentUrl from the markup.
                this.RightPane.ContentUrl = "Etc/About2.aspx";
            }
        }

        // Built on every request, postbacks included.
        this._helpUrl = string.Format("http://docs.example/ko/mailcarrier/manual.asp?ver={0}", GlobalConfig.HelpVersion);
    }
    #endregion
}
