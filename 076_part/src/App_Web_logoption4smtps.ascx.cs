/*
 * A user control that shows logging options as checkboxes and converts them to and from a bit
 * flag. A caller sets EtcFlag before the first load, Page_Load turns its bits into the file and
 * database checkboxes, and reading EtcFlag afterwards rebuilds the number from those checkboxes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class MailServer_LogOption4Smtps : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected CheckBox FileCheckBox;
    protected Label DescLabel1;
    protected CheckBox DetailCheckBox;
    protected Localize Localize3;
    protected CheckBox DbCheckBox;
    protected Label DescLabel2;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    /// <summary>
    /// The getter ignores any set value and recomputes from the checkboxes, so both checked gives 1
    /// + 2 = 3 and neither gives 0.
    /// </summary>
    public int EtcFlag
    {
        get {
            _etcFlag = 
                (FileCheckBox.Checked ? 1 : 0) + (DbCheckBox.Checked ? 2 : 0);
            return _etcFlag; }
        set { _etcFlag = value; }
    }
    public bool TransLogging
    {
        get { return DetailCheckBox.Checked; }
        set { DetailCheckBox.Checked = value; }
    }
    public string FileLoggingDesc { set { DescLabel1.Text = value; } }
    public string DbLoggingDesc { set { DescLabel2.Text = value; } }

    enum EnumEtcFlag { FileLogging = 0x01, DatabaseLogging = 0x02 };
    int _etcFlag;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request copies the flag into the checkboxes, so a postback keeps the
        // user's choices.
        if (!IsPostBack)
        {
            FileCheckBox.Checked = (_etcFlag & (int)EnumEtcFlag.FileLogging) > 0;
            DbCheckBox.Checked = (_etcFlag & (int)EnumEtcFlag.DatabaseLogging) > 0;
            // Below schema version 740 the detail checkbox is disabled, but TransLogging still
            // reads and sets it.
            if (GlobalConfig.SchemaVersion < 740)
            {
                DetailCheckBox.Enabled = false;
            }
        }
    }
}
