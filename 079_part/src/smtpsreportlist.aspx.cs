/*
 * Sets the request thread's formatting and UI cultures from the signed-in user's language, sending
 * unauthenticated visitors to the logon page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_Report_SmtpsReportList : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        if (!Request.IsAuthenticated)
        {
            // Redirect ends the response, so the user lookup below runs only for authenticated
            // requests.
            Response.Redirect("../../Logon.aspx");
        }

        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture maps a neutral language name to a specific culture, which
        // formatting needs.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
