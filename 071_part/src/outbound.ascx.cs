/*
 * Edits outbound mail settings: callers set the properties before the first load, Page_Load copies
 * them into the controls, and the getters read the controls' current values.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class MailServer_Outbound : System.Web.UI.UserControl
{
    private bool _apply;
    private string _ip;
    private int _port;
    private string _id;
    private string _password;

    /// <summary>
    /// Setters and getters use different storage, so a value that is set reads back only after
    /// Page_Load copies it into a control.
    /// </summary>
    public bool Apply { get { return OutboundCheckBox.Checked; } set { _apply = value; } }
    public string IP { get { return IPTextBox.Text; } set { _ip = value; } }
    /// <summary>
    /// int.Parse throws on empty or non-numeric port text.
    /// </summary>
    public int Port { get { return int.Parse(PortTextBox.Text); } set { _port = value; } }
    public string AuthId { get { return IDTextBox.Text; } set { _id = value; } }
    public string Password { get { return PwdTextBox.Text; } set { _password = value; } }

    protected void Page_Load(object sender, EventArgs e)
    {

        // On postbacks the controls keep the values the user posted.
        if (!IsPostBack)
        {
            OutboundCheckBox.Checked = _apply;
            IPTextBox.Text = _ip;
            PortTextBox.Text = _port.ToString();
            IDTextBox.Text = _id;
            PwdTextBox.Text = _password;
        }

    }
}
