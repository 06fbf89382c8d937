/*
 * Shows a stored mail message for the permit-send confirmation record named by the "clid" query
 * parameter. Page_Load reads the id and, on the first request, loads the message with charset
 * "auto". The charset is kept in ViewState, so an Ajax "SetCharset" request can reload the message
 * with another charset. LoadMailMessage finds the message's filebox path and its list of confirmed
 * recipients, and ShowMailMessage fills the labels, attachment links and body. Listed recipients
 * that appear in neither To nor Cc are shown as Bcc, and the CSS class fields tell the markup
 * which empty rows to hide.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web;
using System.Text.RegularExpressions;
using System.Data;
using Telerik.Web.UI;

using TABS.MailCarrier.WebSDK;
using TABS.MailCarrier.WebSDK.Mail;
using TABS.MailCarrier.WebSDK.Filebox;
using TABS.MailCarrier.AuxLib;

public partial class Mail_PermitSend_View : System.Web.UI.Page
{
    /// <summary>
    /// Limit on the To and Cc names shown; with 7 recipients, the first 5 are shown and then ";
    /// ......".
    /// </summary>
    protected const int MAX_RECIPIENTS = 5;
    
    /// <summary>
    /// A value of Guid.Empty means the parameter was missing or unreadable, and then nothing is
    /// loaded.
    /// </summary>
    protected Guid _clId;
    /// <summary>
    /// Set on Message.Charset before Load; it goes through ViewState because page fields are reset
    /// on every request.
    /// </summary>
    protected string _charset;
    /// <summary>
    /// Each of these class fields is "hide-row" when its section is empty and "" otherwise, so the
    /// markup can hide the row.
    /// </summary>
    protected string _ccCssClass;
    protected string _bccCssClass;
    protected string _bodyHrCssClass;
    protected string _attachCssClass;
    protected string _zipAttachCssClass;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Get param       
        _clId = WebParam.GetGuidParamValue("clid");

        // With no id the page renders empty, and no charset is stored in ViewState.
        if (_clId == Guid.Empty) 
        { 
             return;
        }

        if (!IsPostBack)
        {            
            _charset = "auto";
            LoadMailMessage();            
            ViewState["_charset"] = _charset;
        }
        else
        {
            // On postback the charset is only restored; the message is reloaded only by
            // SetCharset.
            _charset = (string)ViewState["_charset"];
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // The argument has the form "Command|value"; for example, "SetCharset|utf-8" splits into
        // "SetCharset" and "utf-8". Unknown commands are ignored.
        string[] divData = e.Argument.Split('|');
        switch (divData[0])
        {
            case "SetCharset":
                SetCharset(divData[1]);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the new charset for later requests, then reloads so the labels and body are decoded
    /// with it.
    /// </summary>
    protected void SetCharset(string argument)
    {
        _charset = argument;
        ViewState["_charset"] = _charset;
        if (_clId != Guid.Empty)
        {
            LoadMailMessage();
        }
    }

    private void LoadMailMessage()
    {
        string strPath = "";
        var cn = new SqlConnection(GlobalConfig.ConnString);
        var ps = new PermitSend(false);
        var ds = ps.PsConfirmListSelectById(cn, _clId);
        
        // Only a lookup that returns exactly one row gives a path; zero or several rows leave
        // strPath empty and nothing is shown.
        if (ds.Tables[0].Rows.Count == 1)
        {
            var flId = (System.Guid)ds.Tables[0].Rows[0]["cl_fl_id"];
            var fileboxFile = new FileboxFile(flId);
            fileboxFile.Load();
            strPath = fileboxFile.Path;
        }

        if (strPath == "")
        {
            return;
        }

        // The second query reuses the same connection and id to get the recipient rows, read from
        // cm_to.
        ds = ps.PsConfirmListMsgSelect(cn, _clId);

        var toAddrs = new Dictionary<string, int>();
        foreach (System.Data.DataRow row in ds.Tables[0].Rows)
        {
            // Keys are lowercased so matching against the headers ignores case; Dictionary.Add
            // throws on a repeated key, so each cm_to must be unique ignoring case.
            toAddrs.Add((row["cm_to"] as string).ToLower(), 0);  // 0 是初始化表示 未找到该地址
        }

        Message message = new Message(strPath);
        try
        {
            message.Charset = _charset;
            message.Load();

            // The read status is set only after a successful display; a LoadFailException leaves
            // the page blank and the status unchanged.
            ShowMailMessage(message, toAddrs);

            message.SetReadStatus(true);
        }
        catch (LoadFailException)
        {
        }
    }

    private void ShowMailMessage(Message message, Dictionary<string, int> toAddrs)
    {
        // FROM
        FromAddrLabel.Text = GetMailFromString(message.FromName.Trim(), message.FromAddress);

        // TO
        ToAddrLabel.Text = GetRecipientsString(message.To, MAX_RECIPIENTS);

        // CC
        CcAddrLabel.Text = GetRecipientsString(message.Cc, MAX_RECIPIENTS);
        _ccCssClass = (CcAddrLabel.Text == "") ? "hide-row" : "";
             
        // BCC
        foreach(Recipient r in message.To)
        {
            // Marks each listed address that is found in To (and, in the next loop, in Cc) with 1.
            string address = r.Address.ToLower();
            if(toAddrs.ContainsKey(address))
            {
                toAddrs[address] = 1;
            }
        }

        foreach(Recipient r in message.Cc)
        {
            string address = r.Address.ToLower();
            if (toAddrs.ContainsKey(address))
            {
                toAddrs[address] = 1;
            }
        }
        
        BccAddrLabel.Text = "";
        // Entries still at 0 were confirmed but not in the headers. For example, with the list
        // {a@x, b@x} and To "A@x", only b@x is shown as Bcc.
        foreach(KeyValuePair<string, int> kvp in toAddrs)
        {
            if(kvp.Value == 0)
            {
                if(BccAddrLabel.Text.Length == 0)
                {
                    BccAddrLabel.Text += HttpUtility.HtmlEncode(kvp.Key);
                }
                else
                {
                    BccAddrLabel.Text += "; " + HttpUtility.HtmlEncode(kvp.Key);
                }
            }
        }
        _bccCssClass =  (BccAddrLabel.Text == "") ? "hide-row" : "";
        
        // SENT DATE AND TIME
        try
        {
            // "F" is the full date/time pattern of the current culture; if SentTime throws, the
            // raw Date header is shown, HTML-encoded.
            RecvDateLabel.Text = message.SentTime.ToLocalTime().ToString("F");
        }
        catch
        {
            RecvDateLabel.Text = HttpUtility.HtmlEncode(message.GetHeader("Date"));
        }

        // SUBJECT
        string strSubject = WebUtil.GetFormattedPlainText(message.Subject);
        // An empty subject is replaced by the localized "NoSubject" resource.
        strSubject = (strSubject != "") ? strSubject : GetLocalResourceObject("NoSubject").ToString();
        SubjectLabel.Text = strSubject;

        // Attachment
        int nAttachs = 0;
        int nImages = 0;
        bool bInlineImage = false;

        if (message.Attachments.Length > 0)
        {
            foreach (Attachment attach in message.Attachments)
            {
                // Skip inline image(embedded in HTML Body) from attachment list.
                if (attach.ContentID != ""
                    && (attach.Type == Attachment.AttachType.Inline 
                    || message.HtmlBody.IndexOf(attach.ContentID) > 0))
                {
                    bInlineImage = true;
                    continue;
                }
                // An attachment with a ContentID that is still listed sets the flag too, so its
                // cid reference in the body is rewritten.
                if (attach.ContentID != "")
                {
                    bInlineImage = true;
                }
                if (IsImage(attach.FileName))
                {
                    ++nImages;
                }

                // The file name is URL-encoded in the query string and HTML-encoded in the link
                // text; the path is inserted as it is.
                string attachHref = string.Format(
                    "<img src='../../Images/Archive/attach.gif' style='vertical-align: middle' />&nbsp;"
                    + "<a href=\"Download.ashx?file={0}&name={1}\">{2}({3})</a>&nbsp; ",
                    attach.FilePath, Server.UrlEncode(attach.FileName), HttpUtility.HtmlEncode(attach.FileName), WebUtil.GetFormattedFileSize(attach.Size));

                AttachPane.Controls.Add(new LiteralControl(attachHref));

                ++nAttachs;
            }
        }

        // When every attachment was skipped as inline, the attachment row is hidden.
        if (nAttachs > 0)
        {
            _attachCssClass = "";
        }
        else
        {
            _attachCssClass = "hide-row";
        }

        // Body
        if (message.HtmlBody != "")
        {
            HtmlStripper htmlStripper = new HtmlStripper();
            htmlStripper.NoImageTag = "<img src='../../Styles/Images/Mail/noimage.gif'>";
            // Images that the stripper removes are replaced with the noimage placeholder set
            // above.
            string htmlBody = htmlStripper.StripBodyTag(message.HtmlBody);

            // Set user header images to client browser using dummy-MailRead.
            Regex regexDummyUrl = new Regex(@"MailRead\x2eashx\x3fread=[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}", RegexOptions.IgnoreCase);
            // Every MailRead.ashx read id in the body is rewritten to the all-zero GUID text, so
            // none of the message's own ids are requested.
            htmlBody = regexDummyUrl.Replace(htmlBody, "MailRead.ashx?read=00000000-0000-0000-0000-000000000000");

            // Insert embedded image
            if (bInlineImage)
            {
                // Sort by cid in descending order so every inline image is replaced.
                Array.Sort(message.Attachments, delegate(Attachment i1, Attachment i2)
                {
                    // Descending order matters when one id is a prefix of another: with "img1" and
                    // "img10", replacing "cid:img1" first would break "cid:img10", and this order
                    // handles "img10" first.
                    return i2.ContentID.CompareTo(i1.ContentID);
                });

                foreach (Attachment attach in message.Attachments)
                {
                    if (attach.ContentID != "")
                    {
                        string src = string.Format("cid:{0}", attach.ContentID);
                        string dst = string.Format("Download.ashx?content={0}", attach.FilePath);
                        // String.Replace changes every occurrence, so repeated references to one
                        // image are all rewritten.
                        htmlBody = htmlBody.Replace(src, dst);
                    }
                }
            }
            MsgBodyHolder.Controls.Add(new LiteralControl(htmlBody));
        }
        else
        {
            // Used only when there is no HTML body; the second argument true selects WebUtil's
            // alternate formatting of the text.
            string textBody = WebUtil.GetFormattedPlainText(message.TextBody, true);

            MsgBodyHolder.Controls.Add(new LiteralControl(textBody));
        }
    }

    /// <summary>
    /// The extension check ignores case; any exception from GetExtension counts as not an image.
    /// </summary>
    private bool IsImage(string fileName)
    {
        try
        {
            string ext = System.IO.Path.GetExtension(fileName).ToLower();

            if (ext == ".png" || ext == ".jpg" || ext == ".gif" || ext == ".jpeg")
            {
                return true;
            }
        }
        catch
        {
        }
        return false;
    }

    private string GetMailFromString(string name, string address)
    {
        if (name != "")
        {
            // For example, the name Ann with ann@x gives "Ann" (ann@x); both parts are
            // HTML-encoded.
            return String.Format("\"{0}\" ({1})", HttpUtility.HtmlEncode(name), HttpUtility.HtmlEncode(address));
        }
        else
        {
            return HttpUtility.HtmlEncode(address);
        }
    }

    /// <summary>
    /// Falls back to the name alone, or to the address alone, when the other part is empty.
    /// </summary>
    private string GetRecipientString(string name, string address)
    {
        string recipient;

        if (name != "" && address != "")
        {
            recipient = String.Format("\"{0}\" ({1})", HttpUtility.HtmlEncode(name), HttpUtility.HtmlEncode(address));
        }
        else if (name != "")
        {
            recipient = HttpUtility.HtmlEncode(name);
        }
        else
        {
            recipient = HttpUtility.HtmlEncode(address);
        }

        return recipient;
    }

    private string GetRecipientsString(Recipient[] recipients, int maxRecipients)
    {
        StringBuilder encodedRcpt = new StringBuilder(1024);

        for (int i = 0; i < recipients.Length && i < maxRecipients; ++i)
        {
            Recipient rcpt = recipients[i];

            if (i != 0)
            {
                encodedRcpt.Append("; ");
            }

            encodedRcpt.Append(GetRecipientString(rcpt.Name, rcpt.Address));
        }

        // The ellipsis is added only when recipients were actually left out.
        if (recipients.Length > maxRecipients)
        {
            encodedRcpt.Append("; ......");
        }

        return encodedRcpt.ToString();
    }
}
