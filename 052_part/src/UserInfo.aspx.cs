/*
 * Lets a user edit the profile details of one domain user. On the first request the page checks
 * permission with CanManageDomain. If access is denied, the Apply button is disabled and nothing
 * is loaded. Otherwise LoadUserInfo fills the text boxes from two queries: one for the profile row
 * and one for the display name. Apply checks permission again, then UpdateUserInfo saves the
 * profile and display name on one connection. If a file is named in the hidden field, the picture
 * from WebTemp is then written in blocks, and the page redirects to the user list. The user id is
 * read from the request each time it is used, and the domain id and page are read from the request
 * on every load.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using TABS.MailCarrier;
using Telerik.Web.UI;

public partial class Domain_User_UserInfo : System.Web.UI.Page
{
    /// <summary>
    /// Overwritten on each read of UserID; it is not a cache.
    /// </summary>
    Guid _userId;
    Guid _domainId;
    String _page;
    protected int _noImage;

    /// <summary>
    /// Reads the "user" request parameter on every access, so each use reflects the current
    /// request.
    /// </summary>
    public Guid UserID
    {
        get
        {
            _userId = WebParam.GetGuidParamValue("user");
            return _userId;
        }
    }


    /// <summary>
    /// Runs before Page_Load. Formatting uses a specific culture built from the logged-in user's
    /// language, and resource lookup uses the language as given.
    /// </summary>
    protected override void InitializeCulture()
    {
        //culture setting
        String strLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(strLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strLanguage);
        base.InitializeCulture();
    }

    /// <summary>
    /// Protected so the page markup can emit it; it is regenerated on every request, postbacks
    /// included.
    /// </summary>
    protected String _psxLicenseKey;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Set on every request, not only the first, because field values do not survive between
        // requests. ApplyButton_Click, CanManageDomain and GotoListPage all depend on these
        // values.
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");

        //generate the PSX license key 
        DateTime expireTime = DateTime.UtcNow.AddHours(3);
        // The key covers a window ending three hours from now, with a start time offset from
        // expireTime by a fixed number of seconds.
        _psxLicenseKey = TABS.MailCarrier.Crypt.CryptData.Encrypt4PSX(expireTime.AddSeconds(-746354), expireTime);

        // Page_Load runs before click handlers, so reloading on postback would overwrite the
        // values the user just typed before ApplyButton_Click could read them.
        if (IsPostBack == false)
        {
            //a domain supervisor cannot change users of another domain
            if (!CanManageDomain())
            {
                // Returning here leaves every field empty for a user who may not manage this
                // domain.
                this.ApplyButton.Enabled = false;
                return;
            }

            LoadUserInfo();
        }
    }


    private void LoadUserInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet uds = TABS.MailCarrier.StgBase.Mcsp.McDomainUserInfoSelectById(conn, UserID);
        if (uds.Tables[0].Rows.Count > 0)
        {
            // Each row overwrites the same boxes, so if there are several rows, the last one shown
            // wins.
            foreach (DataRow r in uds.Tables[0].Rows)
            {
                // A null length becomes 1. A photo URL is set only when the length is above 1, for
                // example picturelen 2048 gives "UserIDPhotoHandler.ashx?IDPhoto=" followed by the
                // user GUID.
                _noImage = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["picturelen"], 1);
                if (_noImage > 1)
                {
                    IDPhotoImage.ImageUrl = "UserIDPhotoHandler.ashx" + "?" + "IDPhoto=" + UserID;//display image
                }
                this.FNameTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_firstname"], string.Empty);
                this.LNameTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_lastname"], string.Empty);
                this.MemoTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_memo"], string.Empty);
                this.HomeZipCodeTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_home_zipcode"], string.Empty);
                this.HomeCountryTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_home_country"], string.Empty);
                this.HomeStateTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_home_state"], string.Empty);
                this.HomeCityTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_home_city"], string.Empty);
                this.HomeStreetTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_home_street"], string.Empty);
                this.HomePhoneTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_home_phone"], string.Empty);
                this.HomeMobileTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_home_mobile"], string.Empty);
                this.JobCompanyTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_company"], string.Empty);
                this.JobZipCodeTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_zipcode"], string.Empty);
                this.JobCountryTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_country"], string.Empty);
                this.JobStateTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_state"], string.Empty);
                this.JobCityTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_city"], string.Empty);
                this.JobStreetTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_street"], string.Empty);
                this.JobDepartmentTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_department"], string.Empty);
                this.JobTitleTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_title"], string.Empty);
                this.JobPhoneTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_phone"], string.Empty);
                this.JobFaxTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_fax"], string.Empty);
                this.JobWebPageTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_job_webpage"], string.Empty);
            }
        }


        // The display name comes from a separate query, not from the profile row above.
        DataSet ds = TABS.MailCarrier.StgBase.Mcsp.McDomainUserSelectById(conn, UserID);
        if (ds.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow r in ds.Tables[0].Rows)
            {
                this.DispNameTextBox.Text = TABS.MailCarrier.StgBase.McspUtil.IsNull(r["du_name"], string.Empty);
            }
        }
    }


    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Permission is checked again at submit time; if it is denied, the click does nothing.
        if (!CanManageDomain()) return;
        UpdateUserInfo();
    }

    private bool CanManageDomain()
    {
        WebUser.AdminInfo loggedInUserInfo = WebUser.CurrentUser;
        // Returns false only for a DomainAdmin whose own domain differs from the requested one, or
        // whose domain does not own the user. Other group types always pass. Short-circuiting
        // means the ownership query runs only for a DomainAdmin of the matching domain.
        return !(loggedInUserInfo.GroupType == TABS.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin
            && (loggedInUserInfo.DmId != _domainId || !TABS.MailCarrier.StgBase.Mcsp.McDomainOwnsObject(new SqlConnection(GlobalConfig.ConnString), _domainId, UserID)));
    }

    private void UpdateUserInfo()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        #region getting binary data 
        String filename, sFilePath;

        FileStream fs = null;

        // GetFileName keeps only the last path segment, so the file is looked up directly in
        // WebTemp.
        filename = Path.GetFileName(ImageIDHiddenField.Value);
        if (!string.IsNullOrEmpty(filename))
        {
            sFilePath = Request.PhysicalApplicationPath + "WebTemp\\";
            sFilePath += filename;

            // If the named file is absent, fs stays null.
            if (File.Exists(sFilePath))
            {
                //Create FileStream object associated with the specified file name.
                fs = new FileStream(sFilePath, FileMode.Open);
            }
        }
        #endregion

        String strFNm, strLNm, strDispNm, strMemo, strHomeZipCode, strHomeCountry,
            strHomeState, strHomeCity, strHomeStreet, strHomePhone, strHomeMobile,
            strJobCompany, strJobZipCode, strJobCountry, strJobState, strJobCity,
            strJobStreet, strJobDepartment, strJobTitle, strJobPhone, strJobFax, strJobWebPage;



        strFNm = this.FNameTextBox.Text;
        strLNm = this.LNameTextBox.Text;
        strDispNm = this.DispNameTextBox.Text;
        strMemo = this.MemoTextBox.Text;
        strHomeZipCode = this.HomeZipCodeTextBox.Text;
        strHomeCountry = this.HomeCountryTextBox.Text;
        strHomeState = this.HomeStateTextBox.Text;
        strHomeCity = this.HomeCityTextBox.Text;
        strHomeStreet = this.HomeStreetTextBox.Text;
        strHomePhone = this.HomePhoneTextBox.Text;
        strHomeMobile = this.HomeMobileTextBox.Text;
        strJobCompany = this.JobCompanyTextBox.Text;
        strJobZipCode = this.JobZipCodeTextBox.Text;
        strJobCountry = this.JobCountryTextBox.Text;
        strJobState = this.JobStateTextBox.Text;
        strJobCity = this.JobCityTextBox.Text;
        strJobStreet = this.JobStreetTextBox.Text;
        strJobDepartment = this.JobDepartmentTextBox.Text;
        strJobTitle = this.JobTitleTextBox.Text;
        strJobPhone = this.JobPhoneTextBox.Text;
        strJobFax = this.JobFaxTextBox.Text;
        strJobWebPage = this.JobWebPageTextBox.Text;

        // Filled through the ref argument of the update call; its bytes become the UPDATETEXT
        // pointer for the picture column.
        SqlBinary idphotoPointer = new SqlBinary();

        try
        {
            conn.Open();

            // The picture argument is passed empty, and the real image bytes are written
            // afterwards through the returned pointer. No transaction is used, so each call
            // commits on its own.
            TABS.MailCarrier.StgBase.Mcsp.McDomainUserInfoUpdate(conn, null, UserID, strFNm,
                strLNm, ""
                , strDispNm, "", "", strHomeStreet, strHomeCity, strHomeZipCode, strHomeState, strHomeCountry, strHomePhone, "", strHomeMobile, "",
                strJobStreet, strJobCity, strJobZipCode, strJobState, strJobCountry, strJobWebPage,
                strJobPhone, strJobFax, "", strJobCompany, strJobTitle, strJobDepartment, "" /*idphoto*/,
                strMemo, ref idphotoPointer);

            TABS.MailCarrier.StgBase.Mcsp.McDomainUserDisplayNameUpdate(conn, null, UserID, strDispNm);

            // The picture is written only when the hidden field named a file.
            if (!string.IsNullOrEmpty(filename))
                StoreBinaryData(conn, (byte[])idphotoPointer, fs);
        }
        catch (SqlException e)
        {
            // Only SQL errors are caught. The message is written to the page and the redirect is
            // skipped; the finally block still closes the connection.
            Response.Write(string.Format("UserInfo.aspx Error: {0}", e.Message));
            return;
        }
        finally
        {
            conn.Close();
        }

        //goto
        GotoListPage();
    }

    protected void StoreBinaryData(SqlConnection conn, byte[] pointer, Stream stream)
    {

        // Open the stream and read it back.
        Int32 bufferSize = 1024 * 16;

        SqlCommand cmd = new SqlCommand(
            "UPDATETEXT McDomainUserInfo.du_picture @Pointer @Offset 0 @Bytes", conn);
        SqlParameter ptrParam = cmd.Parameters.Add("@Pointer",
            SqlDbType.Binary, 16);
        ptrParam.Value = pointer;
        SqlParameter bytesParam = cmd.Parameters.Add("@Bytes",
            SqlDbType.Image, bufferSize);

        // we append instead of overwrite for each block
        SqlParameter offsetParam = cmd.Parameters.Add("@Offset",
            SqlDbType.Int);
        offsetParam.Value = 0;

        BinaryReader reader = new BinaryReader(stream);
        byte[] buffer = reader.ReadBytes(bufferSize);

        while (buffer.Length > 0)
        {
            bytesParam.Value = buffer;
            cmd.ExecuteNonQuery();
            offsetParam.Value = (int)offsetParam.Value + bufferSize;

            buffer = reader.ReadBytes(bufferSize);
        }
        // Closing the BinaryReader also closes the underlying FileStream, which releases the
        // WebTemp file.
        reader.Close();
    }


    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    private void GotoListPage()
    {
        // Returns to the list with the domain and the page number read in Page_Load, so the list
        // reopens on the same page.
        Response.Redirect(string.Format("UserList.aspx?value={0}&page={1}", _domainId.ToString(), _page));
    }
}
