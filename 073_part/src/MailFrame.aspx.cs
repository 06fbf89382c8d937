/*
 * Shows a mail inside a pane and lets the user reload it in another character set. On first load
 * the pane points at MailView.aspx with this page's query string, and an .eml file name is built
 * from the mailbox and mail id and kept in ViewState so postbacks restore it. Toolbar buttons
 * reload the pane.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_Archive_MailFrame : System.Web.UI.Page
{
	#region initialize culture
	protected override void InitializeCulture()
	{
		string sCult = WebUser.CurrentUser.UiLanguage;
		// CreateSpecificCulture maps a neutral name such as "de" to a specific culture for
		// formatting, while the UI culture uses the name as given.
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(sCult);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sCult);
		base.InitializeCulture();
	}
	#endregion

	#region global propery
	protected string _emlFile = "";
	#endregion

	#region - event -
	/// <summary>
	/// Page Load
	/// </summary>
	protected void Page_Load(object sender, System.EventArgs e)
	{
		if (!IsPostBack)
		{
			MainPane.ContentUrl = "MailView.aspx?" + Request.QueryString.ToString();

			Guid guidMail = WebParam.GetGuidParamValue("mid");
			string sMailBox = WebParam.GetStrParamValue("mbox");
			if (guidMail != Guid.Empty)
			{
				// Format "D" writes the GUID with hyphens, so a mailbox "Inbox" gives
				// "Inbox_<guid>.eml". Without a valid mid the name stays empty.
				_emlFile = String.Format("{0}_{1}.eml", sMailBox, guidMail.ToString("D"));
				ViewState["_emlFile"] = _emlFile;
			}
		}
		else
		{
			// The field resets on every request, so the name saved on first load is read back
			// here.
			_emlFile = (String)ViewState["_emlFile"];
		}
	}
	/// <summary>
	/// ToolBar Buttons Click Event
	/// </summary>
	protected void RadToolBar1_ButtonClick(object sender, Telerik.Web.UI.RadToolBarEventArgs e)
	{
		if (e.Item.Value.IndexOf("Enc_") == 0)
		{
			// "Enc_" is four characters long, so a value of "Enc_utf-8" yields "utf-8".
			string sCharset = e.Item.Value.Substring(4);
			MainPane.ContentUrl = "MailView.aspx?" + Request.QueryString.ToString() + "&charset=" + sCharset;
		}
	}
	#endregion
}
