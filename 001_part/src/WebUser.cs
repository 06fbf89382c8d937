/*
 * Builds the logged-in admin's profile from the authenticated identity name and caches it in
 * session state under one key. CurrentUser reads the name as kind|id. Kind "sa" yields a system
 * admin built from the id alone; any other kind yields a domain admin looked up in the database
 * using the id as a Guid. The cookie-based variants build the same profile without session state,
 * and one of them caches it in a short-lived cookie. ExpireSession and ExpireCookie clear those
 * caches.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

/// <summary>
/// 로그인 Session관리 클래스
/// </summary>
public class WebUser
{
    /// <summary>
    /// 웹 관리자 정보 구조체
    /// </summary>
    public class AdminInfo
    {
        /// <summary>
        /// Guid.Empty for a system admin, and the domain user's id otherwise.
        /// </summary>
        public Guid DuId;
        public string UserId;
        public string UserName;
        public Mcsp.AccessGroupType GroupType;
        public Guid DmId;
        public string UiLanguage;
    } ;

    private const string cookieName = "WebUserInfo";
    private const string sessionName = "WebUserInfo";

    public WebUser()
    {
    }

    public static AdminInfo CurrentUser
    {
        get
        {
            HttpContext context = HttpContext.Current;

            // Example: "sa|admin" calls GetSystemAdminInfo("admin"). A name with no '|' makes
            // arrays[1] throw.
            string strLoginUser = context.User.Identity.Name;
            string[] arrays = strLoginUser.Split(new char[] { '|' });

            if (arrays[0] == "sa")
            {
                return GetSystemAdminInfo(arrays[1]);
            }
            else
            {
                return GetDomainAdminInfo(arrays[1]);
            }
        }
    }

    /// <summary>
    /// 시스템관리자의 정보를 가져옴
    /// </summary>
    /// <param name="id">관리자 ID</param>
    /// <returns></returns>
    private static AdminInfo GetSystemAdminInfo(string id)
    {
        HttpContext context = HttpContext.Current;

        // Session에 로그인 정보가 저장되지 않았을 경우
        if (context.Session[sessionName] == null)
        {
            AdminInfo adminInfo = new AdminInfo();
            adminInfo.DuId = Guid.Empty;
            adminInfo.UserId = id;
            adminInfo.UserName = id;
            adminInfo.GroupType = Mcsp.AccessGroupType.SystemAdmin;
            HttpCookie defLangCookie = context.Request.Cookies["DefaultLanguage"];
            adminInfo.UiLanguage = (defLangCookie != null) ? defLangCookie.Value : "ko";

            context.Session[sessionName] = adminInfo;

            return adminInfo;
        }

        // The session entry is shared by both admin kinds and is returned without checking the id.
        // A cached profile therefore stays until ExpireSession clears it.
        return (AdminInfo)context.Session[sessionName];
    }


    private static AdminInfo GetDomainAdminInfo(string id)
    {
        HttpContext context = HttpContext.Current;

        // Session에 로그인 정보가 저장되지 않았을 경우
        if (context.Session[sessionName] == null)
        {
            AdminInfo adminInfo = new AdminInfo();
            // Throws FormatException when the id part is not a Guid string.
            adminInfo.DuId = new Guid(id);

            SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
            DataSet dataSet = Mcsp.McAccessGroupSelectByUser(connection, adminInfo.DuId);
            // With no access-group row, GroupType keeps the enum's default value. With no user
            // row, UserId, UserName and DmId stay null or empty.
            if (dataSet.Tables[0].Rows.Count != 0)
            {
                DataRow drAccessGroup = dataSet.Tables[0].Rows[0];
                adminInfo.GroupType = (Mcsp.AccessGroupType)drAccessGroup["ag_type"];
            }

            dataSet = Mcsp.McDomainUserSelectById2(connection, adminInfo.DuId);
            if (dataSet.Tables[0].Rows.Count != 0)
            {
                DataRow drDomainUser = dataSet.Tables[0].Rows[0];
                // Here UserId takes the form user@domain, unlike the cookie variant, which stores
                // the bare du_userid.
                adminInfo.UserId = string.Format("{0}@{1}", (string)drDomainUser["du_userid"], (string)drDomainUser["dm_name"]);
                adminInfo.UserName = (string)drDomainUser["du_name"];
                adminInfo.DmId = (Guid)drDomainUser["dm_id"];
            }
            
            HttpCookie defLangCookie = context.Request.Cookies["DefaultLanguage"];
            adminInfo.UiLanguage = (defLangCookie != null) ? defLangCookie.Value : "ko";

            context.Session[sessionName] = adminInfo;

            return adminInfo;
        }

        return (AdminInfo)context.Session[sessionName];
    }

    /// <summary>
    /// Session을 지운다.
    /// </summary>
    public static void ExpireSession()
    {
        HttpContext context = HttpContext.Current;

        context.Session[sessionName] = null;
    }

    /// <summary>
    /// 시스템관리자의 정보를 가져옴
    /// </summary>
    /// <param name="id">관리자 ID</param>
    /// <returns></returns>
    private static AdminInfo GetSystemAdminInfoUsingCookie(string id)
    {
        {
            // Unlike GetSystemAdminInfo, this sets no UiLanguage and reads no cookie or session.
            AdminInfo adminInfo = new AdminInfo();
            adminInfo.DuId = Guid.Empty;
            adminInfo.UserId = id;
            adminInfo.UserName = id;
            adminInfo.GroupType = Mcsp.AccessGroupType.SystemAdmin;

            return adminInfo;
        }
    }


    private static AdminInfo GetDomainAdminInfoUsingCookie(string id)
    {
        HttpContext context = HttpContext.Current;

        // Cookie에 로그인 정보가 저장되지 않았을 경우
        AdminInfo adminInfo = new AdminInfo();
        adminInfo.DuId = new Guid(id);

        HttpCookie cookie = context.Request.Cookies[cookieName];
        // An absent or empty cookie triggers the database lookup. Otherwise the three values
        // written below are read back without querying.
        if (cookie == null || cookie.Value == null || cookie.Value == "" )
        {
            SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
            DataSet dataSet = Mcsp.McAccessGroupSelectByUser(connection, adminInfo.DuId);
            if (dataSet.Tables[0].Rows.Count != 0)
            {
                DataRow drAccessGroup = dataSet.Tables[0].Rows[0];
                adminInfo.GroupType = (Mcsp.AccessGroupType)drAccessGroup["ag_type"];
            }

            dataSet = Mcsp.McDomainUserSelectById(connection, adminInfo.DuId);
            if (dataSet.Tables[0].Rows.Count != 0)
            {
                DataRow drDomainUser = dataSet.Tables[0].Rows[0];
                adminInfo.UserId = (string)drDomainUser["du_userid"];
                adminInfo.UserName = (string)drDomainUser["du_name"];
            }

            cookie = new HttpCookie(cookieName);
            cookie["UserId"] = adminInfo.UserId;
            cookie["UserName"] = adminInfo.UserName;
            cookie["GroupType"] = ((int)adminInfo.GroupType).ToString();
            // The cookie lasts ten minutes by local server time, after which the next call queries
            // the database again.
            cookie.Expires = DateTime.Now.AddMinutes(10);

            context.Response.Cookies.Add(cookie);
        }
        else
        {
            adminInfo.UserId = cookie["UserId"];
            adminInfo.UserName = cookie["UserName"];
            // Int32.Parse throws if the GroupType value in the cookie is not an integer.
            adminInfo.GroupType = (Mcsp.AccessGroupType)Int32.Parse(cookie["GroupType"]);
        }

        return adminInfo;
    }


    /// <summary>
    /// Cookie를 지운다.
    /// </summary>
    public static void ExpireCookie()
    {
        HttpContext context = HttpContext.Current;

        // Response.Cookies creates the cookie when it is absent. Setting Expires to now makes the
        // browser discard it.
        HttpCookie cookie = context.Response.Cookies[cookieName];
        cookie.Expires = DateTime.Now;
    }
}
