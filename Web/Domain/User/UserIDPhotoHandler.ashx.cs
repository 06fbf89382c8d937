using System;
using System.Data.SqlClient;
using System.Web;
using TABS.MailCarrier.StgBase;

/// <summary>The ID photo of an account (?IDPhoto=du_id) as an image; nothing when it has none.</summary>
public class Domain_User_UserIDPhotoHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        byte[] photo;
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            conn.Open();
            photo = Mcsp.McDomainUserInfoSelectPicture(conn, WebParam.GetGuidParamValue("IDPhoto"));
        }
        if (photo == null || photo.Length == 0)
        {
            context.Response.StatusCode = 404;
            return;
        }
        context.Response.ContentType = photo.Length > 3 && photo[0] == 0x89 && photo[1] == 'P' ? "image/png"
            : photo.Length > 3 && photo[0] == 'G' && photo[1] == 'I' ? "image/gif" : "image/jpeg";
        context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
        context.Response.BinaryWrite(photo);
    }
}
