/*
 * Sets the request thread's formatting and UI cultures from the current web user's language; the
 * page has no load logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class MailServer_Report_ImapReportList : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected override void InitializeCulture()
    {
        string uiLanguage=WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture maps a neutral name such as "fr" to a specific culture like fr-FR,
        // so dates and numbers get concrete formatting.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(uiLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(uiLanguage);
        base.InitializeCulture();
    }
}
