/*
 * Shows two checkboxes that edit a logging bit flag, where file logging is bit 1 and database
 * logging is bit 2. A value assigned to EtcFlag before the first Page_Load sets the checkboxes.
 * Reading EtcFlag rebuilds the flag from their current state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class MailServer_LogOption : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.CheckBox FileCheckBox;
    protected System.Web.UI.WebControls.Label DescLabel1;
    protected System.Web.UI.WebControls.CheckBox DbCheckBox;
    protected System.Web.UI.WebControls.Label DescLabel2;

    int _etcFlag;

    enum EnumEtcFlag : int
    {
        FileLogging = 1,
        DatabaseLogging = 2
    };

    public int EtcFlag
    {
        get
        {
            // Overwrites any assigned value with the checkbox state, so both checked yields 1 + 2
            // = 3.
            _etcFlag = (FileCheckBox.Checked == true ? (int)EnumEtcFlag.FileLogging : 0)
                + (DbCheckBox.Checked == true ? (int)EnumEtcFlag.DatabaseLogging : 0);

            return _etcFlag;

        }

        set { _etcFlag = value; }
    }

    public string FileLoggingDesc
    {
        set { DescLabel1.Text = value; }
    }

    public string DbLoggingDesc
    {
        set { DescLabel2.Text = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        if (!IsPostBack)
        {
            // Runs only on the first request, so postbacks keep the user's choices; a flag of 2
            // checks only the database box.
            FileCheckBox.Checked = ((int)EnumEtcFlag.FileLogging & _etcFlag) > 0;

            DbCheckBox.Checked = ((int)EnumEtcFlag.DatabaseLogging & _etcFlag) > 0;
        }
    }
}
