/*
 * Shows one archived mail message in read-only form. On the first request it takes an id from
 * session and a message id and mailbox from the query string, and looks up the archive server's
 * address in the database configuration. It fetches the raw message bytes from that server, writes
 * them to a .eml file under WebTemp, then parses that file to fill the header labels, the
 * attachment links and the body. Attachments and embedded images are saved next to the .eml and
 * served through Download.ashx links. When the archive server reports a license or network error,
 * a client-side script is started instead.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using TABS.MailCarrier.AuxNet;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;

public class MailServer_Archive_MailView : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Caps how many To and Cc recipients are listed; any beyond this count are replaced by a
    /// single "; ......" suffix.
    /// </summary>
    const int MAX_RECIPIENTS = 5;

    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected Literal Literal1;
    protected Label FromAddrLabel;
    protected Literal Literal2;
    protected Label RecvDateLabel;
    protected Literal Literal3;
    protected Label ToAddrLabel;
    protected Literal Literal4;
    protected Label CcAddrLabel;
    protected Literal Literal5;
    protected Label SubjectLabel;
    protected Literal Literal6;
    protected Panel AttachPane;
    protected PlaceHolder MsgBodyHolder;
    protected Panel MsgViewPanel;
    protected HtmlForm form1;

    /// <summary>
    /// Physical path of ~/WebTemp, set in Page_Load before LoadMailMessage runs; both the .eml file
    /// and the saved attachments go here.
    /// </summary>
    private string _webTemp;
  
    //
    // Properties
    //
    protected new DefaultProfile Profile {
        get {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected new ASP.global_asax ApplicationInstance {
		get {
			return (ASP.global_asax)Context.ApplicationInstance;
		}
	}
    /// <summary>
    /// Runs before Page_Load. The user's language drives number and date formatting through a
    /// specific culture (for example "en" gives "en-US") and drives resource lookup through the UI
    /// culture.
    /// </summary>
    protected override void InitializeCulture()
    {
        String culture = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        base.InitializeCulture();
    }
    //
    // Event Handlers
    //
    protected void Page_Load(Object sender, EventArgs e)
    {
        _webTemp = Server.MapPath("~/WebTemp");
        // Postbacks do not fetch or parse the message again.
        if (!IsPostBack) {
            LoadMailMessage();
        }
    }

    private void LoadMailMessage()
    {
        object duidValue = Session["archive-duid"];
        // Without the archive id in session nothing is loaded, and the labels keep their markup
        // defaults.
        if (duidValue == null) {
            return;
        }
        Guid duid = (Guid)duidValue;
        Guid mid = WebParam.GetGuidParamValue("mid");
        string mbox = WebParam.GetStrParamValue("mbox");
        // Only "inbox" and "sent" pass; mbox also becomes part of the saved file name below.
        if (mid == Guid.Empty || (mbox != "inbox" && mbox != "sent")) {
            return;
        }
        string serverIp;
        int port;
        byte[] emlBytes;

        string userHostAddress = Request.UserHostAddress;
        string userName = Context.User.Identity.Name;

        // GetConnInfo opens and closes this connection itself; the finally block closes it again
        // on every path.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try {
            GetConnInfo(conn, out serverIp, out port);

            ArchiveClient client = new ArchiveClient(serverIp, port);
            // On success emlBytes holds the raw message; on failure it returns false and
            // LastErrorCode says why. "view" is sent with the caller's address and user name.
            if (client.GetMessage(duid, mbox, mid, userHostAddress, userName, "view", out emlBytes)) {
                // For example, mbox "inbox" and a mid gives "inbox_" followed by the hyphenated
                // GUID, so the file is inbox_<guid>.eml, and this prefix is reused for the
                // attachment files.
                string fileName = String.Format("{0}_{1}", mbox, mid.ToString("D"));
                string emlPath = String.Format("{0}\\{1}.eml", _webTemp, fileName);                
                // FileMode.Create overwrites the file left by an earlier view of the same message.
                using (FileStream fs = new FileStream(emlPath, FileMode.Create)) {
                    using (BinaryWriter w = new BinaryWriter(fs)) {
                        w.Write(emlBytes);
                        w.Close();
                    }
                }
                LoadMailMessageFromEml(emlPath, fileName);
            }
            else {
                // Other error codes start no script, so the page shows empty fields.
                switch (client.LastErrorCode) {
                    case ArchiveClient.ReturnCode.ErrorLicense:
                        ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowLicenseError", "ShowLicenseError();", true);
                        break;
                    case ArchiveClient.ReturnCode.ErrorNetwork:
                        ScriptManager.RegisterStartupScript(this, this.Page.GetType(), "ShowNetworkError", "ShowNetworkError();", true);
                        break;
                }
            }
        }
        catch {
        }
        finally {
            conn.Close();
        }
    }

    private void LoadMailMessageFromEml(string emlPath, String attachPrefix)
    {
        AuxMailParser mailParser = new AuxMailParser();
        // An optional charset query value is applied to headers, HTML and text alike; it defaults
        // to an empty string.
        string charset = WebParam.GetStrParamValue("charset", "");
        mailParser.HeaderCharset = charset;
        mailParser.HtmlCharset = charset;
        mailParser.TextCharset = charset;
        mailParser.ParseAll(emlPath, _webTemp, attachPrefix, AuxMailParser.AttachFlag.ATTACH_SAVE);

        FromAddrLabel.Text = HttpUtility.HtmlEncode(GetMailFromString(mailParser.FromName.Trim(), mailParser.FromAddress));
        ToAddrLabel.Text = HttpUtility.HtmlEncode(GetRecipientsString(mailParser.To, MAX_RECIPIENTS));
        CcAddrLabel.Text = HttpUtility.HtmlEncode(GetRecipientsString(mailParser.Cc, MAX_RECIPIENTS));
        // A dash stands in when the message has no Cc recipients.
        if (CcAddrLabel.Text.Length == 0) {
            CcAddrLabel.Text = "-";
        }
        RecvDateLabel.Text = HttpUtility.HtmlEncode(mailParser.FindFieldValue("Date:"));
        string rawSubject = WebUtil.GetFormattedPlainText(mailParser.Subject, false);
        // Falls back to the localized NoSubject resource when the formatted subject is empty.
        rawSubject = rawSubject != "" ? rawSubject : GetLocalResourceObject("NoSubject").ToString();
        SubjectLabel.Text = rawSubject;

        // Set when any attachment carries a Content-ID; it decides whether cid: references in the
        // HTML body are rewritten.
        bool embeded = false;
        if (mailParser.Attachments.Count > 0) {
            foreach (AuxAttachContent ac in mailParser.Attachments) {
                // Inline attachments with a Content-ID appear only inside the body. Every other
                // attachment gets a download link, and one that has a Content-ID still triggers
                // rewriting.
                if (ac.ContentId != "" && ac.Type == AuxAttachContent.AttachType.ATTACH_INLINE) {
                    embeded = true;
                }
                else {
                    if (ac.ContentId != "") {
                        embeded = true;
                    }
                    string ahref = string.Format("<img src='../../Images/Archive/attach.gif' style='vertical-align: middle' /><a" +
                        " href=\"Download.ashx?file={0}&name={1}\">{2}({3})</a>&nbsp;&nbsp;",
                        HttpUtility.HtmlAttributeEncode(ac.SaveFileName), Server.UrlEncode(ac.FileName), HttpUtility.HtmlEncode(ac.FileName), WebUtil.GetFormattedFileSize(ac.FileSize));
                    AttachPane.Controls.Add(new LiteralControl(ahref));
                }
            }
        }
        else {
            // Reached only when there are no attachments at all; if every attachment is inline,
            // the pane stays empty.
            AttachPane.Controls.Add(new LiteralControl(GetLocalResourceObject("NoAttach").ToString()));
        }

        if (mailParser.HtmlText != "") {
            HtmlStripper stripper = new HtmlStripper();
            string content = stripper.StripBodyTag(mailParser.HtmlText);

            if (embeded) {
                AuxAttachContent[] sorted = mailParser.Attachments.ToArray();
                // Sorts by Content-ID in descending order, so a longer ID is replaced before a
                // shorter ID that is its prefix. For example, "img10" is handled before "img1"; in
                // the other order "cid:img10" would become the img1 link followed by "0".
                Array.Sort(sorted, delegate(AuxAttachContent i1, AuxAttachContent i2) {
                    return i2.ContentId.CompareTo(i1.ContentId);
                });
                foreach (AuxAttachContent ac in sorted) {
                    if (ac.ContentId != "") {
                        string oldValue = "cid:" + ac.ContentId;
                        string dnValue = "Download.ashx?content=" + ac.SaveFileName;
                        content = content.Replace(oldValue, dnValue);
                    }
                }
            }
            // The body is HTML-encoded into srcdoc. The sandbox omits allow-scripts, so scripts in
            // the mail do not run.
            MsgBodyHolder.Controls.Add(new LiteralControl("<iframe sandbox=\"allow-same-origin\" style=\"width:100%;height:600px;border:0\" srcdoc=\"" + HttpUtility.HtmlEncode(content) + "\"></iframe>"));
        }
        else {
            // Used when the message has no HTML part.
            string content = WebUtil.GetFormattedPlainText(mailParser.Text, true);
            MsgBodyHolder.Controls.Add(new LiteralControl(content));
        }

    }

    /// <summary>
    /// For example, name "Sales" and address "s@x" give "Sales(s@x)"; an empty name gives just the
    /// address.
    /// </summary>
    private string GetMailFromString(string name, string address)
    {
        if (name != "") {
            return String.Format("{0}({1})", name, address);
        }
        else {
            return address;
        }
    }

    /// <summary>
    /// Gives "name" (address) when both are present, the name alone when there is no address, and
    /// otherwise the address, which may itself be empty.
    /// </summary>
    private string GetRecipientString(string name, string address)
    {
        string recip;
        if (name != "" && address != "") {
            recip = String.Format("\"{0}\" ({1})", name, address);
        }
        else if (name != "") {
            recip = name;
        }
        else {
            recip = address;
        }
        return recip;
    }

    /// <summary>
    /// For example, 7 recipients with max 5 give five entries joined by "; " and then "; ......".
    /// Exactly 5 recipients gives no suffix.
    /// </summary>
    private string GetRecipientsString(List<AuxRecipient> recipients, int maxRecipients) {
        StringBuilder builder = new StringBuilder(1024);
        for (int i = 0; i < recipients.Count && i < maxRecipients; i++) {
            AuxRecipient recip = recipients[i];
            if (i != 0) {
                builder.Append("; ");
            }
            builder.Append(GetRecipientString(recip.Name, recip.Address));
        }
        if (recipients.Count > maxRecipients) {
            builder.Append("; ......");
        }
        return builder.ToString();
    }

    //
    // Get Connection Info
    //
    private void GetConnInfo(SqlConnection conn, out string serverIp, out int port)
    {
        try {
            conn.Open();
            Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
            string str;
            Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out str);
            port = int.Parse(str);
        }
        catch {
            serverIp = "127.0.0.1";
            port = 19997;
        }
        finally {
            conn.Close();
        }
    }
}
