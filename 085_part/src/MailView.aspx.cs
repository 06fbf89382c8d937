/*
 * Shows one stored mail message chosen by the fgId and msgId query parameters. On the first
 * request it picks a source based on the file-group storage setting, parses the message file, and
 * fills the header labels and the body placeholder. Header values are HTML-encoded.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Data.SqlClient;
using TABS.MailCarrier.AuxNet;

public class Spamout_MailView : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	protected Label FromNameLabel;
	protected Label FromAddrLabel;
	protected Label ToNameLabel;
	protected Label ToAddrLabel;
	protected Label RecvDateLabel;
	protected Label SubjectLabel;
	protected PlaceHolder MsgBodyHolder;
	protected HtmlForm form1;

	protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
	protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

	protected Guid _fgId;
	protected Guid _msgId;

	protected void Page_Load(object sender, EventArgs e)
	{
		_fgId = WebParam.GetGuidParamValue("fgId");
		_msgId = WebParam.GetGuidParamValue("msgId");

		// Parsing runs only on the first request, never on postbacks.
		if (!IsPostBack)
		{
			LoadMailMessage(_fgId, _msgId);
		}
	}

	protected void LoadMailMessage(Guid fgId, Guid msgId)
	{
		if (GlobalConfig.FileGroup.IsStoreMsgDB)
		{
			LoadMailMessageFromDB(msgId);
		}
		else
		{
			LoadMailMessageFromFileSystem(fgId, msgId);
		}
	}

	protected void LoadMailMessageFromDB(Guid msgId)
	{
	}

	protected void LoadMailMessageFromFileSystem(Guid fgId, Guid msgId)
	{
		string msgFilePath = GlobalConfig.FileGroup.GetMsgFilePath(fgId, msgId);
		AuxMailParser mailParser = new AuxMailParser();
		// If parsing fails, nothing is written to the labels or body.
		bool success = mailParser.ParseAll(msgFilePath, null, null, AuxMailParser.AttachFlag.Normal);
		if (success)
		{
			ShowMailMessage(mailParser);
		}
	}

	protected void ShowMailMessage(AuxMailParser mailParser)
	{
		FromNameLabel.Text = HttpUtility.HtmlEncode(mailParser.FromName);
		FromAddrLabel.Text = HttpUtility.HtmlEncode(mailParser.FromAddress);
		// Only the first recipient is shown, and an empty To list blanks both labels.
		if (mailParser.To.Count > 0)
		{
			ToAddrLabel.Text = HttpUtility.HtmlEncode(mailParser.To[0].Address);
			ToNameLabel.Text = HttpUtility.HtmlEncode(mailParser.To[0].Name);
		}
		else
		{
			ToAddrLabel.Text = "";
			ToNameLabel.Text = "";
		}
		// The "F" format is the current culture's full date and long time pattern.
		RecvDateLabel.Text = string.Format("{0:F}", mailParser.SentTime);
		SubjectLabel.Text = HttpUtility.HtmlEncode(mailParser.Subject);

		if (mailParser.HtmlText != "")
		{
			// Encoding the whole HTML body makes it a valid srcdoc attribute value, which the
			// browser decodes back into the frame's document. The empty sandbox attribute applies
			// every sandbox restriction, including blocking scripts.
			MsgBodyHolder.Controls.Add(new LiteralControl("<iframe sandbox=\"\" style=\"width:100%;height:600px;border:0\" srcdoc=\"" + HttpUtility.HtmlEncode(mailParser.HtmlText) + "\"></iframe>"));
		}
		else
		{
			string strEscaped = mailParser.Text;
			// Ampersands are replaced first so the entities added next are not escaped twice,
			// meaning "<" becomes "&lt;" rather than "&amp;lt;".
			strEscaped = strEscaped.Replace("&", "&amp;");
			strEscaped = strEscaped.Replace(">", "&gt;");
			strEscaped = strEscaped.Replace("<", "&lt;");
			// CRLF is replaced before LF so one Windows line break yields a single <br /> instead
			// of two.
			strEscaped = strEscaped.Replace("\r\n", "<br />");
			strEscaped = strEscaped.Replace("\n", "<br />");

			MsgBodyHolder.Controls.Add(new LiteralControl(strEscaped));
		}
	}
}
