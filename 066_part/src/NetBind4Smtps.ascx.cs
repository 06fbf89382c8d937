/*
 * A user control that lets the page choose between allowing all addresses and a single typed IP,
 * where an empty string stands for allowing all, both when the control is filled and when it is
 * read back.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class MailServer_NetBind4Smtps : System.Web.UI.UserControl
{
    protected RadioButton AllowAllButton;
    protected RadioButton AllowIpButton;
    protected TextBox IpTextBox;
    protected RegularExpressionValidator RegularExpressionValidator2;

    /// <summary>
    /// Only read on the first request, so IP must be set before Page_Load runs to preselect the
    /// controls.
    /// </summary>
    private string _ip = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if(!IsPostBack)
        {
            if(_ip == "")
                AllowAllButton.Checked = true;
            else
            {
                AllowIpButton.Checked = true;
                IpTextBox.Text = _ip;
            }
        }
    }
    public string IP
    {
        get
        {
            // Any text left in IpTextBox is ignored while allow-all is checked.
            if(AllowAllButton.Checked)
                return "";

            return IpTextBox.Text;
        }
        set
        {
            _ip = value;
        }
    }
}
