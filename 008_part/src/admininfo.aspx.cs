/*
 * Shows the signed-in administrator's own record and lets them change its description and
 * password. InitializeCulture sets the thread cultures from the user's UI language before the page
 * builds. On first load Page_Load fills the text boxes from the database and disables Apply for
 * anyone who is not a system administrator. ApplyButton_Click turns the typed password into one of
 * three stored forms and writes it with the description.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TABS.MailCarrier.StgBase;
using System.Data.SqlClient;


    public partial class SysAdmin_AdminInfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        protected ASP.global_asax ApplicationInstance
        {
            get
            {
                return (ASP.global_asax)Context.ApplicationInstance;
            }
        }

        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return (System.Web.Profile.DefaultProfile)Context.Profile;
            }
        }

        protected override void InitializeCulture()
        {
            // Get UI language of current user
            string lang = WebUser.CurrentUser.UiLanguage;

            // Set CurrentCulture for current thread
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);

            // Set CurrentUICulture for current thread
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);

            base.InitializeCulture();
        } // End of InitializeCulture
        

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Get current user's info.
                WebUser.AdminInfo adminInfo = WebUser.CurrentUser;

                // If this user has not full mangement right, Apply is disabled.
                if (adminInfo.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                {
                    ApplyButton.Enabled = false;
                }

                // Get admin detail.
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                // The connection is passed here unopened, and Page_Load never opens or closes it
                // itself.
                DataSet ds = Mcsp.McSystemAdminSelectById(conn, adminInfo.UserId);
                // Only an exact single-row result fills the boxes; zero or several rows leave them
                // empty.
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    // These direct casts throw InvalidCastException if either column holds DBNull.
                    AdminIdTextBox.Text = (string)row["sa_id"];
                    DescTextBox.Text = (string)row["sa_desc"];
                }
            }
        }

        protected void ApplyButton_Click(object sender, EventArgs e)
        {
            // IsValid reflects the page's validators, so nothing is written when any of them
            // fails.
            if (IsValid)
            {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    // Update admin info.
                    WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
                    // An empty password means the stored one is kept, because the update below
                    // sends SqlString.Null for "". The hashed form is computed from the user id
                    // and the text together.
                    string password = "";
                    if (OnewayPassword.Applied)
                    {
                        if (PwdTextBox1.Text != "")
                            password = OnewayPassword.GetSha256Hash(adminInfo.UserId, PwdTextBox1.Text);
                    }
                    else if (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
                    {
                        if (PwdTextBox1.Text != "")
                            password = TABS.MailCarrier.Crypt.CryptPassword.Encrypt(PwdTextBox1.Text);
                    }
                    else
                    {
                        password = PwdTextBox1.Text;
                    }

                    conn.Open();
                    Mcsp.McSystemAdminUpdate(
                        conn, adminInfo.UserId, password != "" ? password : System.Data.SqlTypes.SqlString.Null, DescTextBox.Text, System.Data.SqlTypes.SqlDateTime.Null);
                    // The OK label appears only when the update finishes without a SqlException;
                    // any other exception propagates after the finally block.
                    OKLabel.Visible = true;
                }
                catch (SqlException)
                {
                    // Hide OK message
                    OKLabel.Visible = false;
                }
                finally
                {
                    // Runs even when Open failed, and Close on a connection that is not open does
                    // nothing.
                    conn.Close();
                }
            }
        } // End of ApplyButton_Click
    } // End of class
