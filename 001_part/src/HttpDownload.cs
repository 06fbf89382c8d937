using System;
using System.Web;
using System.Data.SqlClient;
using System.Security.Principal;
using System.IO;
using TABS.MailCarrier.StgBase;

/// <summary>
/// 첨부파일등 download 기능을 수행하는 class.
/// </summary>
public class HttpDownload
{
    protected HttpContext _context;

    public HttpDownload()
    {
        this._context = null;
    }

    /// <summary>
    /// 주어진 경로에 파일을 다운로드를 통해 (Transfer) 내려준다.
    /// </summary>
    /// <param name="context">web context</param>
    /// <param name="fileName">다운로드 할 파일명</param>
    /// <param name="forceSave">다운로드(true)/화면출력(false)</param>
    /// <param name="resumable">WAN전송을 지원</param>
    public void TransferFile(HttpContext context, string filePath, string fileName, bool forceSave, bool resumable)
    {
        // A file that does not exist writes no headers and no body.
        this._context = context;
        this._context.Response.BufferOutput = true;

        // 주어진 경로에 파일정보를 조회(FileInfo)한다.
        FileInfo fileInfo = new FileInfo(filePath);
        if (fileInfo.Exists)
        {
            // 조회된 파일정보를 바탕으로 HTTP header를 작성한다.
            this.MakeHttpHeader(fileName, fileInfo.Length, forceSave, resumable);

            // 파일전송을 수행한다
            this.TransferFileData(filePath);
        }
    }

    /// <summary>
    /// MailCarrier DB 내 에 등록된 MimeType 정보를 기준으로
    /// 주어진 확장자에 대한 MIME Type을 얻어온다.
    /// </summary>
    /// <param name="ext">MIME Type 얻고자 하는 파일의 확장자.</param>
    /// <returns>확장자에 해당하는 MIME Type 문자열</returns>
    public string GetMimeType(string ext)
    {
        // Stays "application/octet-stream" unless the lookup sets another value.
        string mimeType = "application/octet-stream";
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McMimeMapSelectByExt(conn, ext, out mimeType);
        }
        finally
        {
            conn.Close();
        }
        
        return mimeType;
    }

    /// <summary>
    /// 현재 웹브라우저 기능을 통해 웹페이지에 출력된 페이지의 경우 요청하는 웹브라우저가 
    /// Firefox 일때 식별하기 위해 작성된 메소드이다.
    /// </summary>
    /// <returns></returns>
    protected bool IsFirefox()
    {
        return (this._context.Request.Browser.Browser == "Firefox");
    }

    /// <summary>
    /// 다운로드 시 사용되는 HTTP Header 정보를 구성한다.
    /// </summary>
    /// <remarks>
    /// <para>&#60;HTTP Header 정보&#62;</para>
    /// <para>- Content-Type: 다운로드 시 브라우저가 수행할 MIME Type 정보</para>
    /// <para>- Content-Disposition: 다운로드 시 브라우저에 표시되는 파일 이름</para>
    /// <para>- Content-Length: Range 요청을 보내기 위해 필요한 전체 파일 크기</para>
    /// </remarks>
    /// <param name="fileName">다운로드 시 브라우저에 표시될 파일 이름</param>
    /// <param name="fileSize">다운로드 대상 파일의 크기</param>
    protected void MakeHttpHeader(string fileName, long fileSize, bool forceSave, bool resumable)
    {
        HttpResponse response = this._context.Response;

        if (forceSave)
        {
            // Content-Disposition 헤더로 브라우저의 다운로드 기능을 실행시킨다.
            response.ContentType = "application/octet-stream";
            string downloadName = this._context.Server.UrlEncode(fileName);
            // UrlEncode turns spaces into "+", which browsers show literally in file names, so
            // they are re-encoded as %20.
            downloadName = downloadName.Replace("+", "%20");
            if (this.IsFirefox())
            {
                // Firefox gets the filename* form so the percent-encoded name is decoded.
                response.AddHeader("Content-disposition", "attachment; filename*=" + downloadName + ";");
            }
            else
            {
                response.AddHeader("Content-disposition", "attachment; filename=" + downloadName + ";");
            }
            // Content-Length is left out for empty files.
            if (fileSize > 0)
            {
                response.AddHeader("Content-Length", fileSize.ToString());
            }
        }
        else
        {
            // Content-Diposition 헤더로 브라우저에 표시되는 파일 이름을 지정한다.
            string ext = Path.GetExtension(fileName);
            response.ContentType = this.GetMimeType(ext);
            string downloadName = this._context.Server.UrlEncode(fileName);
            downloadName = downloadName.Replace("+", "%20");
            if (this.IsFirefox())
            {
                response.AddHeader("Content-disposition", "inline; filename*=" + downloadName + ";");
            }
            else
            {
                response.AddHeader("Content-disposition", "inline; filename=" + downloadName + ";");
            }
            if (fileSize > 0)
            {
                response.AddHeader("Content-Length", fileSize.ToString());
            }
        }
    }

    /// <summary>
    /// 스트림 버퍼의 크기(Bytes)를 계산하여 stream에 write하고 flush한다.
    /// </summary>
    /// <param name="filePath">파일이 경로</param>
    protected void TransferFileData(string filePath)
    {
        HttpResponse response = this._context.Response;

        // 주어진 경로의 파일을 binary로 읽기 위해 FileStream을 생성한다.
        using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            int bufferSize = 0x4000; // 일단 버퍼 단위를 16KB로 고정시킨다.
            byte[] buffer = new byte[bufferSize];
            int readSize = fileStream.Read(buffer, 0, bufferSize);
            // Full 16KB blocks are flushed one by one so large files are not buffered whole in
            // memory.
            while (readSize == bufferSize)
            {
                response.BinaryWrite(buffer);
                response.Flush();
                readSize = fileStream.Read(buffer, 0, bufferSize);
            }
            
            if (readSize > 0)
            {
                if (readSize != buffer.Length)
                {
                    // The final partial block is trimmed because BinaryWrite sends the entire
                    // array.
                    Array.Resize(ref buffer, readSize);
                }

                response.BinaryWrite(buffer);
            }
        }
    }
}
