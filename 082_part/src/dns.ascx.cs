/*
 * Edits two DNS addresses: values assigned through the properties are staged, copied into the text
 * boxes on the first request, and read back from the boxes.
 */
#region usings

using System;
using System.Web.UI.WebControls;

#endregion

public class MailServer_Dns : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected Localize Localize3;
    protected Localize Localize4;
    protected TextBox Dns1TextBox;
    protected RegularExpressionValidator RegularExpressionValidator2;
    protected Localize Localize5;
    protected TextBox Dns2TextBox;
    protected RegularExpressionValidator RegularExpressionValidator1;

    private string _dnsIp1;
    private string _dnsIp2;

    /// <summary>
    /// Get and set are asymmetric: a value set here is not returned by get until a first-request
    /// Page_Load copies it into the box.
    /// </summary>
    public string DnsIP1
    {
        get { return Dns1TextBox.Text; }
        set { _dnsIp1 = value; }
    }

    public string DnsIP2
    {
        get { return Dns2TextBox.Text; }
        set { _dnsIp2 = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Skipped on postback so that text the user typed is not overwritten by the staged values.
        if (!IsPostBack)
        {
            Dns1TextBox.Text = _dnsIp1;
            Dns2TextBox.Text = _dnsIp2;
        }
    }
}
