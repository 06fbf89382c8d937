/*
 * Serves the administrator sign-in form. A first, non-postback load signs out any current user and
 * resets the session. It then preselects a language and stores a fresh ten-letter challenge in the
 * session. On submit, a name without '@' is checked as a system administrator, and a name of the
 * form user@domain is checked as a domain user who must belong to a DomainAdmin access group. Both
 * paths read the stored password through Mcsp, decrypt it if configured, and verify it in
 * IsValidPassword either against a SHA-256 value or as an MD5 digest of challenge plus stored
 * password. Success writes a language cookie, logs the access and issues a forms ticket whose name
 * carries an "sa|" or "du|" prefix, while every failure shows one generic message and is logged.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.Caching;
using System.Threading;
using System.Text;
using System.Security.Cryptography;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.Crypt;

public class Logon : System.Web.UI.Page
{
    /// <summary>
    /// Typed view of the request's profile; the cast expects the configured profile to be a
    /// DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile) this.Context.Profile;
        }
    }
    
    /// <summary>
    /// Typed view of the running application object as the site's global_asax class.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax) this.Context.ApplicationInstance;
        }
    }
    // The challenge key the page's script prefixes to the password; kept in the session for the postback.
    protected string _secureKey { get { return this.Session["secureKey"] as string ?? ""; } }
    
#pragma warning disable 1591
/// <summary>
/// Server controls declared in the page markup and bound to these fields by name.
/// </summary>
protected global::System.Web.UI.WebControls.Button LogonButton;
    
protected global::System.Web.UI.WebControls.Localize Localize1;

protected global::System.Web.UI.WebControls.TextBox UserTextbox;

protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

protected global::System.Web.UI.WebControls.Localize Localize2;

protected global::System.Web.UI.WebControls.TextBox PwdTextbox;

protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

protected global::System.Web.UI.WebControls.Localize Localize3;

protected global::System.Web.UI.WebControls.DropDownList LangComboBox;

protected global::System.Web.UI.WebControls.Label ErrorLabel;

protected global::System.Web.UI.HtmlControls.HtmlForm form1;
#pragma warning restore 1591

    protected void Page_Load(object sender, System.EventArgs e)
    {
		if ( !IsPostBack )
		{
            // A signed-in user who reaches this page is logged with code 2 and signed out, so
            // opening the logon form ends any earlier forms sign-in.
            if (HttpContext.Current.User.Identity.IsAuthenticated == true)
            {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, 2, "");
                }
                finally
                {
                    conn.Close();
                }
                
                FormsAuthentication.SignOut();
            }
            
			WebUser.ExpireSession();

            String defLang = this.GetDefaultLanguage();

            // Marks each item whose value equals the chosen code, such as "ko" from the cookie or
            // "en" from the culture fallback.
            foreach (System.Web.UI.WebControls.ListItem item in LangComboBox.Items)
            {
                if (item.Value == defLang)
                {
                    item.Selected = true;
                }
            }
			UserTextbox.Focus();

            //=========================================
            // 대칭키를 통해 비밀번호 전송 - 2014/08/08
            //=========================================
            this.Session["secureKey"] = GetSecureString10();

            // In one-way mode the button first runs the client function GeneralLogin. Otherwise
            // the session challenge stored just above is what IsValidPassword later consumes.
            if (OnewayPassword.Applied)
            {
                LogonButton.OnClientClick = "GeneralLogin()";
            }
		}	
	}

    protected void LogonButton_Click(object sender, System.EventArgs e)
    {
        if (IsValid)
        {
            // The '@' picks the path: "admin" is looked up as a system administrator, while
            // "ops@corp" goes to the domain-user lookup split at the '@'.
            if (UserTextbox.Text.Contains("@") == false)
            {
                // System Administrator
                LogonSystemAdmin(UserTextbox.Text, PwdTextbox.Text);
            }
            else
            {
                // Domain Administrator
                LogonDomainAdmin(UserTextbox.Text, PwdTextbox.Text);
            }
        }
    }

    private void LogonSystemAdmin(string id, string password)
    {
        string clientAddr = WebUtil.GetClientIP();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            DataSet result = Mcsp.McSystemAdminSelectById(conn, id);

            // An unknown account and a wrong password both end with LogonFail4 and log code 3, so
            // the page does not show which check failed.
            if (result.Tables[0].Rows.Count > 0)
            {
                DataRow row = result.Tables[0].Rows[0];
                string cmpPwd = (string)row["sa_pwd"];
                // Only the exact string "true" turns on decryption; any other value, including the
                // "false" default, compares the stored text as read.
                string useEncryptPassword = GlobalConfig.GetAppValue("UseEncryptPassword", "false");

                if (useEncryptPassword == "true")
                {
                    cmpPwd = CryptPassword.Decrypt(cmpPwd);
                }

                // The system path passes the full id as the uid for hashing.
                if (IsValidPassword(id, password, cmpPwd))
                {
                    Response.Cookies["DefaultLanguage"].Value = LangComboBox.SelectedValue;
                    Response.Cookies["DefaultLanguage"].Expires = DateTime.Now.AddDays(365);
                    
                    // Stamps the current time on the admin row; the two null strings are passed
                    // for the row's other updatable fields.
                    Mcsp.McSystemAdminUpdate(conn, id, SqlString.Null, SqlString.Null, DateTime.Now);
                    Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 1, "");

                    // Non-persistent ticket named "sa|" plus the id; the prefix separates system
                    // administrators from domain users, whose tickets start with "du|".
                    FormsAuthentication.RedirectFromLoginPage("sa|" + id, false);
                    
                }
                else
                {
                    SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                    Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 3, "");
                }
            }
            else
            {
                SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 3, "");
            }
        }
        catch (SqlException)
        {
        }
        finally
        {
            // A SqlException is swallowed, leaving no message and no log entry. The connection is
            // closed in every case, including when the redirect ends the response.
            conn.Close();
        }
    }

    private void LogonDomainAdmin(string id, string password)
    {
        string clientAddr = WebUtil.GetClientIP();
        string[] array = id.Split('@');

        // Only exactly one '@' continues; "a@b@c" splits into three parts and the method returns
        // with no message or log.
        if (array.GetLength(0) == 2)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                conn.Open();
                
                // The local part and the domain are passed to the lookup separately.
                DataSet result = Mcsp.McDomainUserSelectByUser(conn, array[0], array[1]);

                if (result.Tables[0].Rows.Count > 0)
                {
                    DataRow row = result.Tables[0].Rows[0];
                    string cmpPwd = (string)row["du_pwd"];
                    string useEncryptPassword = GlobalConfig.GetAppValue("UseEncryptPassword", "false");
                    
                    if (useEncryptPassword == "true")
                    {
                        cmpPwd = CryptPassword.Decrypt(cmpPwd);
                    }

                    // Here the uid for hashing is only the local part, so "ops@corp" hashes with
                    // "ops".
                    if (IsValidPassword(array[0], password, cmpPwd))
                    {
                        // Only the first access-group row is read, and only the DomainAdmin type
                        // is let through.
                        DataSet agResult = Mcsp.McAccessGroupSelectByUser(conn, (Guid)row["du_id"]);

                        if (agResult.Tables[0].Rows.Count > 0)
                        {
                            DataRow agRow = agResult.Tables[0].Rows[0];

                            Mcsp.AccessGroupType agType = (Mcsp.AccessGroupType) agRow["ag_type"];
                            
                            if (agType == Mcsp.AccessGroupType.DomainAdmin)
                            {
                                Response.Cookies["DefaultLanguage"].Value = LangComboBox.SelectedValue;
                                Response.Cookies["DefaultLanguage"].Expires = DateTime.Now.AddDays(365);

                                Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 1, "");

                                // The ticket name uses the row's GUID rather than the typed name.
                                FormsAuthentication.RedirectFromLoginPage("du|" + row["du_id"].ToString(), false);
                            }
                            else
                            {
                                SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                                Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 3, "");
                            }
                        }
                        else
                        {
                            SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                            Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 3, "");
                        }
                    }
                    else
                    {
                        SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                        Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 3, "");
                    }
                }
                else
                {
                    SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                    Mcsp.McAdminAccessLogInsert(conn, null, clientAddr, id, 3, "");
                }
            }
            catch (SqlException)
            {
            }
            finally
            {
                conn.Close();
            }
        }
    }

    private void SetErrorLabel(string errMsg)
    {
        ErrorLabel.Text = errMsg;
    }

    //=========================================================
    // 비밀번호 단방향 암호화 알고리즘을 적용함 (sha256, uid + password)
    //=========================================================
    private bool IsValidPassword(string uid, string password, string cmpPwd)
    {
        // One-way mode compares OnewayPassword's SHA-256 value of uid and typed password exactly
        // with the stored value. Otherwise the posted text must be the MD5 hex of challenge plus
        // stored password; for example, challenge "QWERTYUIOP" and stored "pw1" require the MD5 of
        // "QWERTYUIOPpw1".
        string pwd;

        // 단방향 암호화 적용
        if (OnewayPassword.Applied)
        {
            pwd = OnewayPassword.GetSha256Hash(uid, password);
            return (pwd == cmpPwd);
        }
        else
        {
            // With no challenge in the session, for instance after it expired, verification fails
            // without hashing.
            if (this.Session["secureKey"] == null)
            {
                return false;
            }
            string concat = this.Session["secureKey"].ToString() + cmpPwd;
            // The challenge is replaced before the comparison, so each one serves at most one
            // attempt, whether that attempt passes or fails.
            this.Session["secureKey"] = GetSecureString10();
            return verifyMd5Hash(concat, password);
        }
    }

    /// <summary>
    /// Returns 32 lowercase hex characters, two for each byte of the 16-byte digest. The input
    /// bytes come from Encoding.Default, so non-ASCII text hashes according to the server's default
    /// encoding.
    /// </summary>
    private string getMd5Hash(string input)
    {
        // Create a new instance of the MD5 object.
        MD5 md5Hasher = MD5.Create();

        // Convert the input string to a byte array and compute the hash.
        Byte[] hash = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sBuilder.Append(hash[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }

    // Verify a hash against a string.
    private bool verifyMd5Hash(string input, string hash)
    {
        // Hash the input.
        string hashOfInput = getMd5Hash(input);

        // Create a StringComparer an compare the hashes.
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        // Ordinal ignore-case comparison, so an uppercase hex digest from the client also matches.
        if (0 == comparer.Compare(hashOfInput, hash))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Builds a ten-letter challenge of uppercase A–Z letters drawn from a cryptographic generator.
    /// </summary>
    private string GetSecureString10()
    {
        StringBuilder builder = new StringBuilder();
        RandomNumberGenerator r = RandomNumberGenerator.Create();
        byte[] buffer = new byte[1];
        char c;
        for (int i = 0; i < 10; i++)
        {
            // Bytes 234–255 are drawn again because 234 is 9 × 26; keeping only 0–233 gives each
            // letter exactly nine source values, so the modulo below stays uniform.
            do
            {
                r.GetBytes(buffer);
            } while (buffer[0] >= 234);
            // For example, byte 30 gives 30 % 26 = 4, and 65 + 4 yields 'E'.
            c = Convert.ToChar(65 + buffer[0] % 26);
            builder.Append(c);
        }

        return builder.ToString();
    }

    /// <summary>
    /// The DefaultLanguage cookie wins. A missing or empty cookie falls back to the current UI
    /// culture.
    /// </summary>
    private string GetDefaultLanguage()
    {
        string language="";

        if (Request.Cookies["DefaultLanguage"] != null)
            language = Request.Cookies["DefaultLanguage"].Value;

        if (language == "")
        {
            // Any culture name containing "ko", such as "ko-KR", yields "ko"; every other name
            // yields "en".
            if (Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ko") != -1)
                language = "ko";
            else
                language = "en";
        }

        return language;
    }
}
