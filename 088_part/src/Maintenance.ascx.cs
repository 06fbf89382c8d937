/*
 * A user control that edits nine retention periods, in days, for mail server maintenance. A host
 * sets each value through the public setters. On the first request, Page_Load copies those stored
 * values into the text boxes. From then on, each getter parses the box text, so values go in
 * through the setters and come out through the boxes. The setters must run before Page_Load on the
 * first request, or the boxes show 0.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
public class MailServer_Maintenance : System.Web.UI.UserControl
{
    /// <summary>
    /// Each of these text boxes is paired with a required-field validator and a range validator,
    /// declared in the lines that follow it.
    /// </summary>
    protected TextBox RLogTextBox;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RangeValidator RangeValidator1;
    protected TextBox SLogTextBox;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected RangeValidator RangeValidator2;
    protected TextBox PLogTextBox;
    protected RequiredFieldValidator RequiredFieldValidator3;
    protected RangeValidator RangeValidator3;
    protected TextBox SFailTextBox;
    protected RequiredFieldValidator RequiredFieldValidator6;
    protected RangeValidator RangeValidator5;
    protected TextBox TrashTextBox;
    protected RequiredFieldValidator RequiredFieldValidator7;
    protected RangeValidator RangeValidator7;
    protected TextBox MassAttachTextBox;
    protected RequiredFieldValidator RequiredFieldValidator8;
    protected RangeValidator RangeValidator8;
    protected TextBox WLogTextBox;
    protected RequiredFieldValidator RequiredFieldValidator4;
    protected RangeValidator RangeValidator4;
    protected TextBox ELogTextBox;
    protected RequiredFieldValidator RequiredFieldValidator5;
    protected RangeValidator RangeValidator6;
    /// <summary>
    /// Unlike the other boxes, this one has a range check but no required-field check, so an empty
    /// box makes RemoveAllMsgRetainDay return the value its setter stored.
    /// </summary>
    protected TextBox OldMsgTextBox;
    protected RangeValidator RangeValidator9;
    protected Panel RemoveOldLogPanel;

    /// <summary>
    /// These backing fields only seed the boxes on the first load. Of all of them, the getters read
    /// back only _removeAllMsgRetainDay. A new control instance is built for each request, so on a
    /// postback they stay 0 unless the host sets them again.
    /// </summary>
    private int _keepSmtpRLogDay;
    private int _keepSmtpSLogDay;
    private int _keepPop3LogDay;
    private int _keepWebLogDay;
    private int _keepEventLogDay;
    private int _keepSendFailMailDay;
    private int _keepTrashboxDay;
    private int _massAttachRetainDay;
    private int _removeAllMsgRetainDay;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Skipping this on postback keeps the text the administrator submitted. Otherwise the
        // stored values, probably 0 by then, would overwrite it before the getters read it.
        if (!IsPostBack)
        {
            RLogTextBox.Text = _keepSmtpRLogDay.ToString();
            SLogTextBox.Text = _keepSmtpSLogDay.ToString();
            PLogTextBox.Text = _keepPop3LogDay.ToString();
            WLogTextBox.Text = _keepWebLogDay.ToString();
            ELogTextBox.Text = _keepEventLogDay.ToString();
            SFailTextBox.Text = _keepSendFailMailDay.ToString();
            TrashTextBox.Text = _keepTrashboxDay.ToString();
            MassAttachTextBox.Text = _massAttachRetainDay.ToString();
            OldMsgTextBox.Text = _removeAllMsgRetainDay.ToString();
            // This code only ever makes the panel visible. When the setting is off, the panel
            // keeps whatever visibility the markup gives it.
            if (AppSetting.RemoveAllOldMsg)
            {
                RemoveOldLogPanel.Visible = true; 
            }
        }
    }

    /// <summary>
    /// Returns the context profile as the typed profile. The cast throws InvalidCastException if
    /// the profile is a different type.
    /// </summary>
    new protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Returns the running application as the typed global application class. The cast throws
    /// InvalidCastException if it is some other type.
    /// </summary>
    new protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Reads back what the administrator typed, not what the setter stored; only an empty
    /// old-message box returns the setter's value. int.Parse throws on empty or non-numeric text,
    /// so read only after the page's validators have passed.
    /// </summary>
    public int KeepSmtpRLogDay
    {
        get { return int.Parse(RLogTextBox.Text); }
        set { this._keepSmtpRLogDay = value; }
    }

    public int KeepSmtpSLogDay
    {
        get { return int.Parse(SLogTextBox.Text); }
        set { this._keepSmtpSLogDay = value; }
    }

    public int KeepPop3LogDay
    {
        get { return int.Parse(PLogTextBox.Text); }
        set { this._keepPop3LogDay = value; }
    }

    public int KeepWebLogDay
    {
        get { return int.Parse(WLogTextBox.Text); }
        set { this._keepWebLogDay = value; }
    }

    public int KeepEventLogDay
    {
        get { return int.Parse(ELogTextBox.Text); }
        set { this._keepEventLogDay = value; }
    }

    public int KeepSendFailMailDay
    {
        get { return int.Parse(SFailTextBox.Text); }
        set { this._keepSendFailMailDay = value; }
    }

    public int KeepTrashboxDay
    {
        get { return int.Parse(TrashTextBox.Text); }
        set { this._keepTrashboxDay = value; }
    }

    public int MassAttachRetainDay 
    {
        get { return int.Parse(MassAttachTextBox.Text); }
        set { this._massAttachRetainDay = value; }
    }

    /// <summary>
    /// Unlike the other getters, this one checks for an empty box before parsing, since its box has
    /// no required-field validator.
    /// </summary>
    public int RemoveAllMsgRetainDay 
    {
        // A blank or whitespace-only box returns the stored field. A box holding "30" returns 30.
        // Text such as "abc" still makes int.Parse throw, so this getter relies on the range
        // validator having passed.
        get { return OldMsgTextBox.Text.Trim().Length == 0 ? this._removeAllMsgRetainDay : int.Parse(OldMsgTextBox.Text); }
        set { this._removeAllMsgRetainDay = value; }
    }
}
