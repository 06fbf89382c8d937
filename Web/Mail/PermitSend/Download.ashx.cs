using System.IO;
using System.Web;

/// <summary>
/// Serves the files View.aspx (and the archive pages, through MailServer/Archive/Download.ashx) saved into WebTemp: ?file=&amp;name= as a download under the
/// attachment's name, ?content= inline (images inside the body). Only files of WebTemp are served.
/// </summary>
public class Mail_PermitSend_Download : IHttpHandler
{
    public bool IsReusable
    {
        get { return false; }
    }

    public void ProcessRequest(HttpContext context)
    {
        string content = context.Request.QueryString["content"];
        string file = content ?? context.Request.QueryString["file"] ?? "";
        string name = content == null ? context.Request.QueryString["name"] ?? "" : Path.GetFileName(file);
        string path = Path.Combine(GlobalConfig.WebTempPath, Path.GetFileName(file));
        if (Path.GetFileName(file) == "" || !File.Exists(path))
        {
            context.Response.StatusCode = 404;
            return;
        }
        new HttpDownload().TransferFile(context, path, name, content == null, false);
    }
}
