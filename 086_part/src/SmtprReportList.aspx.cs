/*
 * Sets each request's thread cultures from the current web user's UI language; the page holds only
 * declared controls and an empty load handler.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;


public class MailServer_Report_SmtprReportList : System.Web.UI.Page
{
	protected Image Image2;
	protected Localize Localize1;
	protected Image Image1;
	protected Localize Localize2;
	protected Localize Localize3;
	protected Image Image3;
	protected Localize Localize4;
	protected Localize Localize5;
	protected Image Image4;
	protected Localize Localize6;
	protected Localize Localize7;
	protected HtmlForm form1;

	/// <summary>
	/// Casts the context's profile to the default profile type.
	/// </summary>
	protected System.Web.Profile.DefaultProfile Profile
	{
		get { return (System.Web.Profile.DefaultProfile) Context.Profile; }
	}
	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax) Context.ApplicationInstance; }
	}


	protected override void InitializeCulture()
	{
		string language = WebUser.CurrentUser.UiLanguage;
		// CreateSpecificCulture turns a neutral name such as "de" into a region culture for
		// formatting; the UI culture keeps the name as given, and an unknown name throws.
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{

	}
}
