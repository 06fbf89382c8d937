/*
 * Sets each request's formatting and resource-lookup cultures from the current web user's UI
 * language before the page builds its controls.
 */
using System;
using System.Threading;
using System.Globalization;

public partial class Navigator_Navigator : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        string UiLanguage = WebUser.CurrentUser.UiLanguage;

        // CreateSpecificCulture turns a neutral name into a specific culture, which number and
        // date formatting need.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(UiLanguage);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(UiLanguage);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
