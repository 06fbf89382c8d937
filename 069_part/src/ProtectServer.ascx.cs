/*
 * Edits a send-queue protection setting: callers set the flag and threshold before the first load,
 * Page_Load copies them into the checkbox and text box, and the getters then read the controls'
 * current values, not the stored fields.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class MailServer_ProtectServer : System.Web.UI.UserControl
{
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    private int _psFlag;
    public int ProtectServerFlag
    {
        get
        {
            // Returns only 0 or 1 from the checkbox state; other bits of the stored flag are lost.
            if (!SendQueueCheckBox.Checked)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        set
        {
            _psFlag = value;
        }
    }

    private int _psSendQueueThreshold = 1024;
    public int SendQueueThreshold
    {
        get
        {
            // Int32.Parse throws if the text is not an integer.
            return Int32.Parse(SendQueueTextBox.Text);
        }
        set
        {
            _psSendQueueThreshold = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Only the lowest bit counts: a flag of 3 checks the box, while 2 leaves it clear.
            SendQueueCheckBox.Checked = ((_psFlag & 1) > 0);
            SendQueueTextBox.Text = _psSendQueueThreshold.ToString();
        }
    }
}
