using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.WebSDK;

/// <summary>
/// 단방향-암호화 적용시 사용자 암호입력 도움 abstraction 클래스
/// </summary>
public class OnewayPassword
{
    /// <summary>
    /// 단방향-암호화 적용 여부
    /// </summary>
    public static bool Applied
    {
        get
        {
            return TABS.MailCarrier.WebSDK.GlobalConfig.UseOnewayPassword;
        }
    }

    /// <summary>
    /// 매개변수로 넘어온 uid 및 passwd를 합성하여 <br />
    /// SHA256을 이용해 합성 암호로 바꿔 반환함.
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="passwd"></param>
    /// <returns></returns>
    public static string GetSha256Hash(string uid, string passwd)
    {
        // The user id is lowercased so the hash ignores id case but not password case. ASCII
        // encoding turns non-ASCII characters into '?', so such passwords hash alike.
        string text = string.Format("{0}:{1}", uid.ToLower(), passwd);

        SHA256 sha256 = new SHA256Managed();
        byte[] cipher = sha256.ComputeHash(Encoding.ASCII.GetBytes(text));

        StringBuilder sb = new StringBuilder();
        // Produces 64 lowercase hex digits from the 32-byte digest.
        foreach (byte b in cipher)
            sb.AppendFormat("{0:x2}", b);

        return sb.ToString();
    }
}
