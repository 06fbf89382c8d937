/*
 * Fills an administrator-only page with product version, license type and limits, user count
 * against the licensed count, spam and antivirus engine versions, storage usage, and a new-version
 * notice. Page_Load runs the helpers in a fixed order on the first request only, and every helper
 * shares one SqlConnection. Some helpers open it and close it in a finally block; the others leave
 * it closed and let SqlDataAdapter.Fill open and close it. GetBasicInfo yields an expire flag that
 * later helpers use to paint version labels red. CheckNewButton_Click repeats the update check on
 * demand and reports the outcome either way.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
// TABS.MailCarrier Library
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;

public partial class Etc_About : System.Web.UI.Page
{
    /// <summary>
    /// Stays empty unless the schema version is 716 or higher, in which case Page_Load sets it to
    /// "display: none"; it is protected so the page can read it.
    /// </summary>
    protected String _ver716style = String.Empty;
    /// <summary>
    /// Runs before controls load, so GetLocalResourceObject lookups and the number and date
    /// formatting below follow the user's UiLanguage. CreateSpecificCulture is used for
    /// CurrentCulture because a formatting culture must be specific, not neutral.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lcid = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture
            = System.Globalization.CultureInfo.CreateSpecificCulture(lcid);
        System.Threading.Thread.CurrentThread.CurrentUICulture
            = new System.Globalization.CultureInfo(lcid);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Skipped on postbacks such as CheckNewButton, so the database and network queries are not
        // repeated; the labels keep their text through view state.
        if (!IsPostBack)
        {
            // Other groups get the page with every label left at its markup default.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                return;

            bool expire;
            // Not opened here: each helper either opens and closes it itself or hands it to a data
            // adapter that manages it.
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            // Must come before GetSpamoutInfo and GetClamAvInfo, which take the expire flag it
            // computes.
            GetBasicInfo (conn, out expire);
            GetSpamoutInfo      (conn, expire);
            GetSpamAssassinInfo (conn);
            GetClamAvInfo       (expire);
            GetSpaceUsageInfo   (conn);
            GetNewVersionInfo   ();
            if (GlobalConfig.SchemaVersion >= 716) _ver716style = "display: none";
        }
    }

    /// <summary>
    /// Picks the license type text, fills the feature list and shows used against licensed users.
    /// It sets expire to true only for a maintenance-type license whose maintenance period has
    /// ended or whose maintenance info is invalid. Trial, FreeKey and Express licenses always leave
    /// it false.
    /// </summary>
    private void GetBasicInfo (SqlConnection conn, out bool expire)
    {
        expire = false;
        // 메이저 버전 정보
        MainVersionLabel.Text = GlobalConfig.MainVersion;
        SchemaVersionLabel.Text = GlobalConfig.SchemaVersion.ToString();

        // 라이선스 정보
        TABS.MailCarrier.AuxLib.License license = new TABS.MailCarrier.AuxLib.License(GlobalConfig.ConnString);
        TABS.MailCarrier.AuxLib.License.LicenseSummary licSummary = license.GetLicenseSummary ();
        int userCount = Mcsp.McDomainUserCount(conn);
        int licCount = licSummary[String.Empty];
        
        // 라이선스타입 라벨 갱신
        if (licSummary.IsTrial)
        {
            TrialLabel.Visible = true;
            LicenseTypeLabel.Text = GetLocalResourceObject("P01").ToString();// "체험판";
            
            DataSet globalSet = Mcsp.McGlobalSelectAll(conn);
            if (globalSet.Tables[0].Rows.Count > 0)
            {
                DataRow drGlobal = globalSet.Tables[0].Rows[0];
                // The resource string sets the placement; the arguments arrive as the expired or
                // active word, then InstallDate, then ExpireDate.
                TrialLabel.Text = String.Format(GetLocalResourceObject("P02").ToString(),// "{0} {2} 만료, 현재 버전 RTM 설치일 {1}",
                   (licSummary.IsTrialExpired) ? GetLocalResourceObject("P03").ToString() : GetLocalResourceObject("P04").ToString(), //"사용기간":"적용기간",
                   drGlobal["InstallDate"],
                   drGlobal["ExpireDate"]
                   );
            }
            else
            {
                // Used when the global table has no rows, so no dates are available.
                TrialLabel.Text = String.Format(GetLocalResourceObject("P05").ToString(),// "{0} 정보 습득중",
                   (licSummary.IsTrialExpired) ? GetLocalResourceObject("P06").ToString() : GetLocalResourceObject("P07").ToString()
                   );
            }
            TrialLabel.ForeColor = System.Drawing.Color.Red;
        }
        else if (licSummary.IsFreeKey)
        {
            LicenseTypeLabel.Text = GetLocalResourceObject("P08").ToString();// "무료 라이선스(FreeKey)";
        }
        else if (licSummary.IsExpress)
        {
            LicenseTypeLabel.Text = GetLocalResourceObject("P09").ToString(); //"특별제공 라이선스(Express)";
        }
        else
        {
            // Only this branch hides TrialLabel; the FreeKey and Express branches leave its
            // visibility as the markup sets it.
            TrialLabel.Visible = false;

            if (licSummary.IsPermanent)
                LicenseTypeLabel.Text = GetLocalResourceObject("P10").ToString();// "영구 라이선스";
            else
                LicenseTypeLabel.Text = GetLocalResourceObject("P11").ToString(); //"유지보수 라이선스";
        }
        
        // 라이선스 특징 갱신
        LicFeatureList.Items.Clear();
        if (licSummary.IsTrial)
        {
            LicFeatureList.Items.Add(GetLocalResourceObject("P12").ToString()); //"기능제한 없음(만료기한 있음)");
        }
        else if (licSummary.IsFreeKey)
        {
            LicFeatureList.Items.Add(GetLocalResourceObject("LM01").ToString());// "사용자 수 제한 : 10명");
            LicFeatureList.Items.Add(GetLocalResourceObject("LM02").ToString());// "스팸정보 갱신 중지");
            LicFeatureList.Items.Add(GetLocalResourceObject("LM03").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM04").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM05").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM06").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM14").ToString());// "XML 라이브러리 사용 제한");
        }
        else if (licSummary.IsExpress)
        {
            LicFeatureList.Items.Add(GetLocalResourceObject("P12").ToString());// "기능제한 없음(만료기한 있음)");
        }
        else
        {
            // Becomes true when maintenance is near its end, already ended, or its info is
            // invalid, and it selects the restricted feature list below. expire, by contrast, is
            // not set for the near-end case.
            bool expireOrNotExist = false;
            MaintLicLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            TABS.MailCarrier.AuxLib.License.MaintenanceLicenseInfo info = license.GetMaintenanceLicenseInfo ();
            if (info.Valid)
            {
                MaintLicLabel.Text = String.Format(GetLocalResourceObject("P13").ToString(),
                    info.ExpireDate);
                // Example: an ExpireDate 20 days ahead gives remains of 20 days, which is under
                // 30, so the label turns red and the warning is added while expire stays false. At
                // 45 days ahead, nothing is added.
                if (DateTime.Now <= info.ExpireDate)
                {
                    TimeSpan remains = info.ExpireDate.Subtract (DateTime.Now);
                    if (remains.TotalDays < 30)
                    {
                        MaintLicLabel.ForeColor = System.Drawing.Color.Red;
                        LicFeatureList.Items.Add(GetLocalResourceObject("P14").ToString());// "유지보수 기한 만료 예정");
                        expireOrNotExist = true;
                    }
                }
                else
                {
                    MaintLicLabel.ForeColor = System.Drawing.Color.Red;
                    LicFeatureList.Items.Add(GetLocalResourceObject("P15").ToString());// "유지보수 기한 만료");
                    expire = true;
                    expireOrNotExist = true;
                }
            }
            else
            {
                MaintLicLabel.ForeColor = System.Drawing.Color.Red;
                LicFeatureList.Items.Add(GetLocalResourceObject("P12").ToString());// "기능제한 없음(만료기한 있음)");
                expire = true;
                expireOrNotExist = true;
            }

            // The restricted list names features already unavailable; the other list names those
            // that would stop once maintenance ends.
            if (expireOrNotExist)
            {
                LicFeatureList.Items.Add(GetLocalResourceObject("LM07").ToString());// "프로그램 업데이트/인터넷 백신 기능 사용 불가");
                LicFeatureList.Items.Add(GetLocalResourceObject("LM08").ToString());// "변경된 스팸필터 조건 갱신 불가");
                LicFeatureList.Items.Add(GetLocalResourceObject("LM09").ToString());// "변경된 스팸정보 클라우드 갱신 불가");
                LicFeatureList.Items.Add(GetLocalResourceObject("LM10").ToString());// "변경된 바이러스 패턴 갱신 불가");
                LicFeatureList.Items.Add(GetLocalResourceObject("LM11").ToString());// "비즈박스 저장 불가");
                LicFeatureList.Items.Add(GetLocalResourceObject("LM12").ToString());// "보관 서버 접근 불가(조회 및 저장 불가)");
                LicFeatureList.Items.Add(GetLocalResourceObject("LM15").ToString());// "XML 라이브러리 사용 제한");
            }
            else
            {
                LicFeatureList.Items.Add(GetLocalResourceObject("LM13").ToString());// "유지보수 라이선스가 만료 되면 이용 불가능한 기능");
                LicFeatureList.Items.Add(GetLocalResourceObject("LM03").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM04").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM05").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM06").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM14").ToString());// "XML 라이브러리 사용 제한");
            }
        }

        // 이용 사용량/한계 정보
        UserCountLabel.Text = String.Format("{0} / {1}", userCount, licCount);
        // Guards the division. Integer math: 46 users of 50 gives 4600 / 50 = 92, which is over
        // 90, so red; 45 of 50 gives exactly 90, which stays the normal color. A licensed count of
        // zero or less is always red.
        if (licCount > 0)
            UserCountLabel.ForeColor = (userCount * 100 / licCount > 90) ? System.Drawing.Color.Red : System.Drawing.SystemColors.ControlText;
        else
            UserCountLabel.ForeColor = System.Drawing.Color.Red;
    }

    /// <summary>
    /// Reads both Spamout versions from global config. Any exception is swallowed, which leaves the
    /// labels at their defaults, and finally closes the connection so the next helper can open it
    /// again.
    /// </summary>
    private void GetSpamoutInfo(SqlConnection conn, bool expire)
    {
        try
        {
            conn.Open();
            string version;
            Mcsp.McGlobalConfigGetValue(conn, "SpamoutEngineVersion", out version);
            string corpusVersion;
            Mcsp.McGlobalConfigGetValue(conn, "SpamoutCorpusVersion", out corpusVersion);
            SoEngineLabel.Text = version;
            SoCorpusLabel.Text = corpusVersion;
            if (expire)
            {
                SoEngineLabel.ForeColor = System.Drawing.Color.Red;
                SoCorpusLabel.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                SoEngineLabel.ForeColor = System.Drawing.SystemColors.ControlText;
                SoCorpusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            }
        }
        catch { }
        finally { conn.Close(); }
    }

    /// <summary>
    /// Same open, read, close pattern as GetSpamoutInfo, for the SpamAssassin pattern version;
    /// failures also leave the label unchanged.
    /// </summary>
    private void GetSpamAssassinInfo(SqlConnection conn)
    {
        try
        {
            conn.Open();
            string version;
            Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinUpdateVersion", out version);
            SaPatternLabel.Text = version;
        }
        catch { }
        finally { conn.Close(); }
    }

    private void GetClamAvInfo(bool expire)
    {
        // Stays "-" when the antivirus connection cannot be opened.
        AvVerLabel.Text = "-";
        AntiVirus av = new AntiVirus();
        if (av.Open())
        {
            String version = av.GetVersion();
            // Closed right after the version is read, before the label is touched.
            av.Close();

            AvVerLabel.Text = version;
            AvVerLabel.ForeColor = expire ? System.Drawing.Color.Red : System.Drawing.SystemColors.ControlText;
        }
    }

    /// <summary>
    /// The helpers return megabytes, which are shown as gigabytes with one decimal; for example
    /// 1536 MB shows as "1.5 GB". Mail, file and archive usage of zero shows as "0 MB", while
    /// database usage has no such case. There is no try block here, so a failed query or archive
    /// call throws out of Page_Load.
    /// </summary>
    private void GetSpaceUsageInfo(SqlConnection conn)
    {
        DbUsageLabel.Text = String.Format("{0:N1} GB", GetDatabaseSpaceUsed(conn) / 1024.0);

        int mailUsed = GetMailStorageSpaceUsed(conn);
        int fileUsed = GetFileStorageSpaceUsed(conn);
        // GetArchiveStatInfo returns bytes; dividing by 1024 * 1024 truncates them to whole
        // megabytes.
        int archiveUsed = (int)(GetArchiveStatInfo(conn) / (1024 * 1024));

        MailUsageLabel.Text = mailUsed == 0 ? "0 MB" : String.Format("{0:N1} GB", mailUsed / 1024.0);
        FileUsageLabel.Text = fileUsed == 0 ? "0 MB" : String.Format("{0:N1} GB", fileUsed / 1024.0);
        ArchiveUsageLabel.Text = archiveUsed == 0 ? "0 MB" : String.Format("{0:N1} GB", archiveUsed / 1024.0);
    }

    /// <summary>
    /// The first result set of sp_spaceused carries database_size as text such as "250.75 MB". The
    /// text before 'M' is parsed with the current thread culture, so "250.75 MB" gives 250.75,
    /// which rounds to 251. Text that fails to parse yields 0.
    /// </summary>
    private int GetDatabaseSpaceUsed(SqlConnection conn)
    {
        string strQuery = "exec sp_spaceused";        
        SqlCommand cmd = new SqlCommand(strQuery, conn);
        SqlDataAdapter adapater = new SqlDataAdapter(cmd);

        DataSet resultSet = new DataSet();
        adapater.Fill(resultSet, "SpaceUsed");

        DataRow usage = resultSet.Tables[0].Rows[0];
        String usedStr = (String)usage["database_size"];
        usedStr = usedStr.Substring(0, usedStr.IndexOf('M'));        
        double used;
        if (!Double.TryParse(usedStr, out used))
        {
            used = 0;
        }
        return (int)Math.Round(used);
    }

    /// <summary>
    /// SUM yields NULL when the mailbox table has no rows, so the value goes through
    /// McspUtil.IsNull with a default of 0 before bytes are truncated to megabytes.
    /// </summary>
    private int GetMailStorageSpaceUsed(SqlConnection conn)
    {
        string strQuery = "SELECT SUM(mb_usedSize) FROM dbo.McRsMailBox";
        SqlCommand cmd = new SqlCommand(strQuery, conn);
        SqlDataAdapter adapater = new SqlDataAdapter(cmd);

        DataSet resultSet = new DataSet();
        adapater.Fill(resultSet, "SpaceUsed");

        long bytes = McspUtil.IsNull(resultSet.Tables[0].Rows[0][0], (long)0);

        return (int)(bytes / (1024 * 1024));
    }

    private int GetFileStorageSpaceUsed(SqlConnection conn)
    {
        // Three statements fill three tables in the DataSet; ISNULL turns each empty sum into 0.
        // The three byte totals are added and then truncated to megabytes.
        string strQuery = "SELECT ISNULL(SUM(fb_usedSize), 0) FROM dbo.McRsFileBox;" +
            "SELECT ISNULL(SUM(bf_size), 0) FROM dbo.McBoardFile;" +
            "SELECT ISNULL(SUM(apf_size), 0) FROM dbo.ApvFile";

        SqlCommand cmd = new SqlCommand(strQuery, conn);
        SqlDataAdapter adapater = new SqlDataAdapter(cmd);

        DataSet resultSet = new DataSet();
        adapater.Fill(resultSet, "SpaceUsed");

        long bytes = (long)resultSet.Tables[0].Rows[0][0] + (long)resultSet.Tables[1].Rows[0][0]
            + (long)resultSet.Tables[2].Rows[0][0];

        return (int)(bytes / (1024 * 1024));
    }

	/// <summary>
	/// Counts the distinct device ids in the sync key cache; Fill opens and closes the connection.
	/// </summary>
	private int AsSyncKeyCacheGetDeviceCount(
		SqlConnection connection)
	{
		string strQuery = "SELECT COUNT(DISTINCT sc_deviceid) FROM dbo.AsSyncKeyCache";		
        SqlCommand cmd = new SqlCommand(strQuery, connection);
        SqlDataAdapter adapater = new SqlDataAdapter(cmd);

        DataSet resultSet = new DataSet();
        adapater.Fill(resultSet, "AsSyncKeyCache");

        int count = (int)(resultSet.Tables[0].Rows[0][0]);
		return count;
    }

    /// <summary>
    /// Returns the archive's DB file size plus data size, in bytes, or 0 when GetStat reports
    /// failure.
    /// </summary>
    private long GetArchiveStatInfo(SqlConnection connection)
    {
        long size = 0;
        string serverIp;
        int port;
        GetArchiveServerConnInfo(connection, out serverIp, out port);

        ArchiveClient archiveClient = new ArchiveClient(serverIp, port);
        ArchiveClient.StatInfo stat = new ArchiveClient.StatInfo();
        if (archiveClient.GetStat(stat))
        {
            size = stat.DBFilesize + stat.DBDatasize;
        }
        return size;
    }

    public void GetArchiveServerConnInfo(SqlConnection conn, out String serverIp, out int port)
    {
        try
        {
            conn.Open();
            Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
            String tmpPort;
            Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out tmpPort);
            port = int.Parse(tmpPort);
        }
        catch
        {
            serverIp = "127.0.0.1";
            port = 19997;
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Passes 3 where the button handler passes 15, and ignores Check's return value. The panel
    /// appears only when a newer version exists and NeedNotify is set; otherwise the panel stays as
    /// the markup sets it.
    /// </summary>
    private void GetNewVersionInfo()
    {
        string msg = null;
        NewVersion newVer = new NewVersion();
        newVer.Check(3, out msg);
        if (newVer.Exist && newVer.NeedNotify)
        {
            NewProductPanel.Visible = true;
            NewProductLiteral.Text = "<br /><br />";
            MessageLabel.Text = newVer.Message;
            ReleaseNoteLink.Text = newVer.Product;
            ReleaseNoteLink.NavigateUrl = newVer.ReleaseNoteURL;
            DownloadLink.NavigateUrl = newVer.DownloadURL;
        }
    }

    /// <summary>
    /// Uses Check's result here. On success it shows either the new-product panel or a message that
    /// the current version is the newest. On failure it shows the communication-error text followed
    /// by Check's own message.
    /// </summary>
    protected void CheckNewButton_Click(object sender, EventArgs e)
    {
        string msg = null;
        NewVersion newVer = new NewVersion();
        if (newVer.Check (15, out msg))
        {
            if (newVer.Exist)
            {
                NewProductPanel.Visible = true;
                NoNewProductPanel.Visible = false;

                MessageLabel.Text = newVer.Message;
                ReleaseNoteLink.Text = newVer.Product;
                ReleaseNoteLink.NavigateUrl = newVer.ReleaseNoteURL;
                DownloadLink.NavigateUrl = newVer.DownloadURL;
            }
            else
            {
                NoNewProductMsgLabel.Text = GetLocalResourceObject("Msg01").ToString();//"현재 사용중인 제품이 최신 버전입니다.";
                NewProductPanel.Visible = false;
                NoNewProductPanel.Visible = true;
            }
        }
        else
        {
            NewProductPanel.Visible = false;
            NoNewProductPanel.Visible = true;

            NoNewProductMsgLabel.Text = String.Format ("{0} {1}",
                GetLocalResourceObject("Msg02").ToString(), //"업데이트 서버와 통신할 수 없습니다.",
                msg);
        }
        // Set on every path, so the spacing appears whichever panel is shown.
        NewProductLiteral.Text = "<br /><br />";
    }
}
