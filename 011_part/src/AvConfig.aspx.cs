/*
 * Lets a system administrator view and change the mail server's antivirus settings. On first load,
 * Page_Load reads the global row and named configuration values over one SQL connection and copies
 * them into check boxes, radio buttons and text. ApplyButton_Click writes the controls back
 * through the same Mcsp update calls and then signals the SMTP side that options changed. Both
 * handlers close their connection in a finally block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;

public partial class Antivirus_AvConfig : System.Web.UI.Page
{
    /// <summary>
    /// Runs early in the page lifecycle, before controls are built, so the user's UiLanguage
    /// governs formatting and resource lookup for the whole request.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;

        // CreateSpecificCulture turns a neutral name such as "de" into a specific culture, which
        // formatting needs; the UI culture keeps the name as given for resource lookup.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Loading only on the first request keeps a postback from overwriting the user's edits
        // with stored values.
        if (!IsPostBack)
        {
            // Non-admins can still see the settings but cannot apply them; the click handler
            // checks the group again.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            {
                ApplyButton.Enabled = false;
            }

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                conn.Open();

                DataSet resultSet = Mcsp.McGlobalSelectAll(conn);

                // With no global row, every control keeps its markup default.
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    DataRow row = resultSet.Tables[0].Rows[0];

                    SophosCheckBox.Checked = (Mcsp.AntiVirusFlag)row["UseAv"] == Mcsp.AntiVirusFlag.UseAv;

                    String engine;

                    Mcsp.McGlobalConfigGetValue(conn, "AvEngine", out engine);

                    engine = engine.ToLower();

                    // Compared in lower case; an unrecognised engine leaves all three radio
                    // buttons unchecked.
                    switch (engine)
                    {
                        case "clamav":
                            ClamavButton.Checked = true;
                            break;
                        case "avast":
                            AvastButton.Checked = true;
                            break;
                        case "mse":
                            MseButton.Checked = true;
                            break;
                    }

                    String preVirusFlag;

                    Mcsp.McGlobalConfigGetValue(conn, "DenyRecvMalware", out preVirusFlag);

                    // Any stored value other than "true", in any letter case, leaves the box
                    // unchecked.
                    PreVirusCheckBox.Checked = preVirusFlag.ToLower() == "true";

                    String denyFlag;

                    Mcsp.McGlobalConfigGetValue(conn, "DenyRecvDangerousScript", out denyFlag);

                    DenyCheckBox.Checked = denyFlag.ToLower() == "true";

                    String unsafeExt;

                    Mcsp.McGlobalConfigGetValue(conn, "UnsafeAttach", out unsafeExt);

                    // UnsafeAttach is only displayed; ApplyButton_Click writes UnsafeAttach2 but
                    // not this value.
                    UnsafeAttachLabel.Text = unsafeExt.ToLower();



                    String unsafeExt2;

                    Mcsp.McGlobalConfigGetValue(conn, "UnsafeAttach2", out unsafeExt2);

                    UnsafeAttach2.Text = unsafeExt2.ToLower();

                    String denyVbaFlag;

                    Mcsp.McGlobalConfigGetValue(conn, "DenyRecvVbaScript", out denyVbaFlag);

                    DenyVbaCheckBox.Checked = denyVbaFlag.ToLower() == "true";
                }
            }
            finally
            {
                conn.Close();
            }
        }
    }
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Returns without writing anything, whatever the client posted.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
        {
            return;
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            Mcsp.McGlobalAvUpdate(conn, SophosCheckBox.Checked ? 1 : 0);

            String engine;

            // "mse" is also chosen when no engine button is checked.
            if (ClamavButton.Checked)
                engine = "clamav";
            else if (AvastButton.Checked)
                engine = "avast";
            else
                engine = "mse";

            Mcsp.McGlobalConfigUpdate(conn, "AvEngine", engine);

            Mcsp.McGlobalConfigUpdate(conn, "DenyRecvMalware", PreVirusCheckBox.Checked ? "true" : "false");
            Mcsp.McGlobalConfigUpdate(conn, "DenyRecvDangerousScript", DenyCheckBox.Checked ? "true" : "false");

            Mcsp.McGlobalConfigUpdate(conn, "UnsafeAttach2", UnsafeAttach2.Text.Trim());

            Mcsp.McGlobalConfigUpdate(conn, "DenyRecvVbaScript", DenyVbaCheckBox.Checked ? "true" : "false");

            // Runs after every value is written, so the notification reports the complete new
            // settings.
            Mcsp.McSmtprSetReqFlag(conn);

            OptionNotifier.NotifySmtprOptionChange();
            // Calls the client-side OptionChangeApplied function once the page reloads.
            ScriptManager.RegisterClientScriptBlock((System.Web.UI.Page)this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }
}
