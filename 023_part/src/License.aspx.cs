/*
 * Shows and activates license keys through a Telerik grid. When the grid needs data, a system
 * administrator gets rows built from the stored maintenance key and license key, each decoded into
 * type, user count and expiry. Other users get no rows. An inserted key is normalized, tried first
 * as a license key and activated, then as a maintenance key. On success it is saved to global
 * config, and the SMTPR service is asked to reload. Insert errors are held in two fields that the
 * command item reads when the grid binds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using TABS.MailCarrier.AuxLib;
using TABS.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class Etc_License : System.Web.UI.Page
{

    /// <summary>
    /// Runs before controls are built, so the user's UI language sets both formatting and resource
    /// lookup. CreateSpecificCulture turns a neutral name into a specific culture for dates, which
    /// ToShortDateString relies on. CurrentUICulture selects the Resources strings used below.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture
   = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture
   = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }

    #region Event Handlers
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Builds at most two rows: the maintenance key with lic_id 0 first, then the license key with
    /// lic_id 1. Every column is a string, so counts and dates are preformatted text.
    /// </summary>
    protected void LicenseGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        // System Administrator이 아닌 경우에는 라이센스관련 정보를 보여주지 않는다.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
        {
            // Returning without setting DataSource leaves non-administrators with no license rows.
            return;
        }

        DataTable dt = new DataTable();
        dt.Columns.Add("lic_id");
        dt.Columns.Add("lic_key");
        dt.Columns.Add("lic_type");
        dt.Columns.Add("lic_count");
        dt.Columns.Add("lic_date");

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            string lic, maint;
            // Stays null unless a 21-character maintenance key was read. The User Lease branch
            // uses it for its expiry, which is why the maintenance key is read before the license
            // key.
            License.MaintenanceLicenseInfo mtInfo = null;
            License licObj = new License("");            

            // Maintenance Key 정보 획득
            Mcsp.McGlobalConfigGetValue(conn, "MaintenanceKey", out maint);

            // Maintenance Key 가 설정되어 있는 경우
            if (maint.Length == 21)
            {
                // Only a 21-character value counts as set. It is shown in three 7-character
                // groups, e.g. AAAAAAABBBBBBBCCCCCCC becomes AAAAAAA-BBBBBBB-CCCCCCC.
                DataRow mRow = dt.NewRow();
                mRow["lic_id"] = "0";
                mRow["lic_key"] = string.Format("{0}-{1}-{2}", maint.Substring(0, 7), maint.Substring(7, 7), maint.Substring(14));

                // Maintenance Key 정보 획득
                mtInfo = licObj.GetMaintenanceLicenseInfo(maint);
                if (mtInfo.Valid)
                {
                    mRow["lic_type"] = mtInfo.LicenseName;
                    // Maintenance keys carry no user count, so "-" is shown.
                    mRow["lic_count"] = "-";
                    mRow["lic_date"] = mtInfo.ExpireDate.ToShortDateString();
                }
                else
                {
                    mRow["lic_type"] = Resources.McRes.LicenseInvalid;
                    mRow["lic_count"] = "-";
                    mRow["lic_date"] = Resources.McRes.LicenseExpired;
                }
                dt.Rows.Add(mRow);
            }

            // License Key 정보 획득
            Mcsp.McGlobalConfigGetValue(conn, "LicenseKey", out lic);

            // License Key 가 설정되어 있는 경우
            if (lic.Length == 21)
            {
                DataRow lRow = dt.NewRow();
                lRow["lic_id"] = "1";
                lRow["lic_key"] = string.Format("{0}-{1}-{2}", lic.Substring(0, 7), lic.Substring(7, 7), lic.Substring(14));

                // License Key 정보 획득
                License.LicenseInfo lInfo = licObj.GetLicenseInfo(lic);
                if (lInfo.Valid)
                {
                    // The license name decides where expiry comes from. Permanent, free and
                    // express never expire. A lease expires with the maintenance key. Any other
                    // name uses ExpireDate from the first global row.
                    if (lInfo.LicenseName == "User Permanent")
                    {
                        lRow["lic_type"] = lInfo.LicenseName;
                        lRow["lic_count"] = lInfo.PermitCount.ToString();
                        lRow["lic_date"] = Resources.McRes.LicenseNoExpired;
                    }
                    else if (lInfo.LicenseName == "User Lease")
                    {
                        lRow["lic_type"] = lInfo.LicenseName;
                        lRow["lic_count"] = lInfo.PermitCount.ToString();
                        // mtInfo is set only when a 21-character maintenance key was read above.
                        // Without one, the lease is shown as expired.
                        lRow["lic_date"] = mtInfo != null ? mtInfo.ExpireDate.ToShortDateString() : Resources.McRes.LicenseExpired;
                    }
                    else if (lInfo.LicenseName == "Free")
                    {
                        lRow["lic_type"] = lInfo.LicenseName;
                        lRow["lic_count"] = lInfo.PermitCount.ToString();
                        lRow["lic_date"] = Resources.McRes.LicenseNoExpired;
                    }
                    else if (lInfo.LicenseName == "Express")
                    {
                        lRow["lic_type"] = lInfo.LicenseName;
                        lRow["lic_count"] = lInfo.PermitCount.ToString();
                        lRow["lic_date"] = Resources.McRes.LicenseNoExpired;
                    }
                    else
                    {
                        DataSet gDataSet = Mcsp.McGlobalSelectAll(conn);
                        DataRow gRow = gDataSet.Tables[0].Rows[0];
                        // A database null in ExpireDate is shown as the expired text instead of a
                        // date.
                        string expireDate = McspUtil.IsNull(gRow["ExpireDate"]) ? Resources.McRes.LicenseExpired : ((DateTime)gRow["ExpireDate"]).ToShortDateString();
                        lRow["lic_type"] = lInfo.LicenseName;
                        lRow["lic_count"] = lInfo.PermitCount.ToString();
                        lRow["lic_date"] = expireDate;
                    }

                }
                else
                {
                    lRow["lic_type"] = Resources.McRes.LicenseInvalid;
                    // An invalid license shows 0 users, unlike the "-" shown for an invalid
                    // maintenance key.
                    lRow["lic_count"] = "0";
                    lRow["lic_date"] = Resources.McRes.LicenseExpired;
                }

                dt.Rows.Add(lRow);
            }
        }
        finally
        {
            // Closing in finally frees the connection even when a lookup throws; in that case the
            // table is not bound.
            conn.Close();
        }

        LicenseGrid.DataSource = dt;
    }

    /// <summary>
    /// Handles the insert form's submit. The key is uppercased and stripped of dashes, so
    /// "aaaaaaa-bbbbbbb-ccccccc" is checked and stored in the 21-character form that NeedDataSource
    /// reads back.
    /// </summary>
    protected void LicenseGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        if (e.CommandName == "PerformInsert")
        {
            if (e.Item is GridEditFormItem)
            {
                GridEditFormItem item = e.Item as GridEditFormItem;
                TextBox LicKeyTextBox = item.FindControl("LicKeyTextBox") as TextBox;
                string licKey = LicKeyTextBox.Text.ToUpper();
                licKey = licKey.Replace("-", "");

                License licObj = new License(GlobalConfig.ConnString);
                License.LicenseInfo licInfo = licObj.GetLicenseInfo(licKey);
                if (licInfo.Valid)
                {
                    int rcode = 0;
                    // Free and Express keys go through FreeActivation and all other names through
                    // Activation; both are passed the main version.
                    if ((licInfo.LicenseName == "Free") || (licInfo.LicenseName == "Express"))
                    {
                        rcode = licObj.FreeActivation(licKey, GlobalConfig.MainVersion);
                    }
                    else
                    {
                        rcode = licObj.Activation(licKey, GlobalConfig.MainVersion);
                    }

                    // A code of 1 stores the key and requests a reload. Codes 0 and 2 set an error
                    // message. Any other code leaves the key unstored and shows no error.
                    switch (rcode)
                    {
                        case 1:
                            UpdateLicenseKey(licKey);
                            RequestToReloadService();
                            break;
                        case 0:
                            _licenseErrorMsg = Resources.ErrorMsg.InvalidLicense;
                            _licenseError = true;
                            break;
                        case 2:
                            _licenseErrorMsg = Resources.ErrorMsg.ActivationServerFail;
                            _licenseError = true;
                            break;
                    }
                }
                else
                {
                    // A key that is not a valid license key is tried as a maintenance key, which
                    // is stored without any activation call.
                    License.MaintenanceLicenseInfo mtInfo = licObj.GetMaintenanceLicenseInfo(licKey);
                    if (mtInfo.Valid)
                    {
                        UpdateMaintenanceKey(licKey);
                        RequestToReloadService();
                    }
                    else
                    {
                        _licenseErrorMsg = Resources.ErrorMsg.InvalidLicense;
                        _licenseError = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Set in ItemCommand and read in ItemDataBound when the grid binds later in the same request.
    /// Each new page instance starts with them cleared.
    /// </summary>
    private bool _licenseError = false;
    private string _licenseErrorMsg = "";
    protected void LicenseGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridCommandItem)
        {
            GridCommandItem item = e.Item as GridCommandItem;
            // The command item's ErrorLabel shows the last insert error and is hidden when none
            // occurred.
            Label ErrorLabel = item.FindControl("ErrorLabel") as Label;
            ErrorLabel.Text = _licenseErrorMsg;
            ErrorLabel.Visible = _licenseError;
        }
    }
    #endregion

    #region Private Subroutines
    /// <summary>
    /// A SqlException ends the update without any error message, and ItemCommand still requests the
    /// reload afterwards.
    /// </summary>
    private void UpdateLicenseKey(string licKey)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McGlobalConfigUpdate(conn, "LicenseKey", licKey);
        }
        catch (SqlException)
        {
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Same flow as UpdateLicenseKey, but writes the MaintenanceKey entry.
    /// </summary>
    public void UpdateMaintenanceKey(string licKey)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McGlobalConfigUpdate(conn, "MaintenanceKey", licKey);
        }
        catch (SqlException)
        {
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// Signals that settings changed. The database flags and counter are written first, then the
    /// named event is set so a running service can react at once.
    /// </summary>
    private void RequestToReloadService()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McSmtprSetReqFlag(conn);
            Mcsp.McGlobalConfigUpdate(conn, "ServicAvHostNotify", "true");

            string curChanged;
            // MajCurrentChange 의 값을 다르게 해야 SMTPR Service가 즉시 Reload 된다.
            Mcsp.McGlobalConfigGetValue(conn, "MajCurrentChange", out curChanged);
            // The counter is stored as text and incremented, e.g. "41" becomes "42". A changed
            // value is what makes the service reload.
            int newChanged = int.Parse(curChanged) + 1;
            Mcsp.McGlobalConfigUpdate(conn, "MajCurrentChange", newChanged.ToString());

            // Service 가 실행중인 경우에는 Service에 변경알림 메시지를 보낸다.
            System.Threading.EventWaitHandle hndl = null;
            try
            {
                // OpenExisting throws when the event has not been created, for example when the
                // service is not running. The empty catch then leaves just the database flags set.
                hndl = System.Threading.EventWaitHandle.OpenExisting(@"Global\mc7_smtpr_optionchange");
                hndl.Set();
            }
            catch
            {
            }
        }
        finally
        {
            conn.Close();
        }
    }
    #endregion
}
