/*
 * Applies the current web user's UI language to the request thread and, on the first request only,
 * puts input focus on the caption text box.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Domain_Approval_CaptionDialog : System.Web.UI.Page
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected TextBox CaptionTextBox;
    protected Button OKButton;
    protected Button CancelButton;
    protected HtmlForm form1;

    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture maps a neutral language such as "de" to a specific culture such as
        // "de-DE", which formatting needs, while the UI culture keeps the language as given for
        // resource lookup.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        // Postbacks skip this, so focus is not reset when the OK or Cancel buttons submit.
        if (!IsPostBack)
        {
            this.SetFocus(CaptionTextBox);
        }
    }
}
