using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;

/// <summary>
/// 웹, asax 등 웹 페이지관련 작업시 사용되는 class
/// </summary>
public class WebUtil
{
    /// <summary>The admin access log's operation codes (9: a change made by an admin).</summary>
    public enum ActionType { McspAdmin = 9 }

    public WebUtil()
    {
    }

    /// <summary>
    /// 파일 크기를 %1KB, %1MB, %1GB형식의 문자열로 바꾸어 준다.<br />
    /// 파일 크기가 1보다 작지만 0보다 크다면 "1KB"로 표시된다.
    /// </summary>
    public static string GetFormattedFileSize(long fileSize)
    {
        // Any size from 1 to 1023 bytes shows as "1KB"; KB values are truncated by integer
        // division, MB and GB get one decimal, e.g. 1572864 gives "1.5MB".
        if (fileSize == 0)
        {
            return "0KB";
        }
        if (fileSize < 1024)
        {
            return "1KB";
        }
        else if (fileSize < 1024 * 1024)
        {
            return string.Format("{0:N0}KB", fileSize / 1024);
        }
        else if (fileSize < 1024 * 1024 * 1024)
        {
            return string.Format("{0:N1}MB", fileSize / (1024.0 * 1024.0));
        }

        return string.Format("{0:N1}GB", fileSize / (1024.0 * 1024.0 * 1024.0));
    }

    /// <summary>
    /// 일반 문자열에서 HTML 이스케이프가 필요한 특수 문자를 처리해 준다.
    /// </summary>
    public static string GetFormattedPlainText(string text)
    {
        return WebUtil.GetFormattedPlainText(text, false);
    }

    /// <summary>
    /// 일반 문자열에서 HTML 이스케이프가 필요한 특수 문자를 처리해 준다.<br />
    /// 개행문자를 &lt;br /&gt;으로 바꾸는 데에도 사용할 수 있다.
    /// </summary>
    public static string GetFormattedPlainText(string text, bool processCrlf)
    {
        // "&" must be replaced first, or the "&" inside "&gt;" and "&lt;" would be escaped again.
        // Quotes are left as they are.
        text = text.Replace("&", "&amp;");
        text = text.Replace(">", "&gt;");
        text = text.Replace("<", "&lt;");

        if (processCrlf)
        {
            // "\r\n" is handled before "\n" so a Windows line break yields one <br /> and not two.
            text = text.Replace("\r\n", "<br />");
            text = text.Replace("\n", "<br />");
        }

        return text;
    }

    public static string EncodeJsString(string s)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in s)
        {
            switch (c)
            {
                case '\"':
                    sb.Append("\\\"");
                    break;
                case '\\':
                    sb.Append("\\\\");
                    break;
                case '\b':
                    sb.Append("\\b");
                    break;
                case '\f':
                    sb.Append("\\f");
                    break;
                case '\n':
                    sb.Append("\\n");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                case '\t':
                    sb.Append("\\t");
                    break;
                default:
                    int i = (int)c;
                    if (i < 32 || i > 127)
                        sb.AppendFormat("\\u{0:X04}", i);
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Same as EncodeJsString but for single-quoted literals: it escapes ' and leaves " unchanged.
    /// </summary>
    public static string EncodeJsString2(string s)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in s)
        {
            switch (c)
            {
                case '\'':
                    sb.Append("\\'");
                    break;
                case '\\':
                    sb.Append("\\\\");
                    break;
                case '\b':
                    sb.Append("\\b");
                    break;
                case '\f':
                    sb.Append("\\f");
                    break;
                case '\n':
                    sb.Append("\\n");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                case '\t':
                    sb.Append("\\t");
                    break;
                default:
                    int i = (int)c;
                    if (i < 32 || i > 127)
                        sb.AppendFormat("\\u{0:X04}", i);
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// 첨부파일 이름을 파일시스템에서 사용가능 하도록 바꾼다.
    /// </summary>
    public static string InvalidAttachFileName(string attach)
    {
        char[] invalidChars = Path.GetInvalidFileNameChars();

        foreach (char invalid in invalidChars)
        {
            // Invalid characters are replaced before the name is split, so the extension is read
            // from the cleaned name.
            attach = attach.Replace(invalid, '_');
        }

        string title = Path.GetFileNameWithoutExtension(attach);
        string ext = Path.GetExtension(attach);
        // The base name is cut to at most 100 characters; the extension is kept whole.
        int len = (title.Length >= 100) ? 100 : title.Length;

        return string.Format("{0}{1}", title.Substring(0, len), ext);
    }

    /// <summary>
    /// Http Request가 IE에서 넘어온 것인지 여부를 체크한다.
    /// </summary>
    public static bool IsIE(HttpRequest request)
    {
        string broswer = request.Browser.Browser.ToUpper();

        return (broswer.IndexOf("IE") >= 0 || broswer.IndexOf("INTERNETEXPLORER") >= 0);
    }

    /// <summary>
    /// HTML변환 이후 웹에디터가 새로고침된 웹페이지에서 보여지기 위해 사용하는 처리 (?!)
    /// </summary>
    /// <param name="html"></param>
    /// <returns></returns>
    public static string GetFullHtmlWithContainer(string html)
    {
        if (AppSetting.UseNewEditorWrapTemplate)
        {
            HtmlStripper stripper = new HtmlStripper();
            html = stripper.GetEditableHtml(html);
            // The container div is added only when the HTML does not already begin with it, so
            // repeated calls do not nest it.
            string c = (html.IndexOf("<div id=\"mc_container\"") != 0)
                ? string.Format("<div id=\"mc_container\" style=\"font-family:{0};font-size:{1};line-height:{2};\">{3}</div>"
                                , AppSetting.EditorDefaultFont
                                , AppSetting.EditorDefaultFontSize
                                , AppSetting.EditorDefaultLineHeight
                                , html
                  )
                : html;
            return string.Format("<html><head><style>p{{margin-top:0px;margin-bottom:0px;}}</style></head><body>{0}</body></html>", c);
        }
        else
        {
            return html;
        }
    }

    public static string GetHtml4WebEditor(string html)
    {
        if (AppSetting.UseNewEditorWrapTemplate)
        {
            HtmlStripper stripper = new HtmlStripper();
            string body = stripper.GetEditableHtml(html);
            return body;
        }
        else
        {
            return html;
        }
    }

    /// <summary>
    /// 클라이언트 IP를 가져온다
    /// </summary>
    /// <returns></returns>
    public static string GetClientIP()
    {
        // Returns the X-Forwarded-For header as given, which may list several addresses, and only
        // falls back to the socket address when the header is absent.
        string strIpAddr = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
        if (strIpAddr == null)
        {
            strIpAddr = HttpContext.Current.Request.UserHostAddress;
        }

        return strIpAddr;
    }

    /// <summary>
    /// 도메인 이름을 얻어온다
    /// </summary>
    /// <param name="id">도메인 ID</param>
    /// <returns></returns>
    public static string GetDomainName(Guid id)
    {
        // Returns "" when no domain has this id.
        string strDomainName = "";
        SqlConnection objConn = new SqlConnection(GlobalConfig.ConnString);
        DataSet objDs = Mcsp.McDomainSelectById(objConn, id);
        if (objDs.Tables[0].Rows.Count > 0)
        {
            strDomainName = (string)objDs.Tables[0].Rows[0]["dm_name"];
        }

        return strDomainName;
    }
}
