/*
 * Edits a relay setting: a pair of radio buttons picks allow or deny, and two list boxes hold
 * exception entries. A host sets RelayType, AllowIps and DenyIps before the first load, and
 * Page_Load turns those encoded strings into list items. Ajax requests then add items and
 * RemoveButton deletes them. The getters rebuild the strings from the current list items.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.Web.UI;

public partial class MailServer_Relay : System.Web.UI.UserControl
{
    #region variables

    /// <summary>
    /// Casts the request's profile to the typed DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    private string _allowIps = "";
    private string _denyIps = "";
    /// <summary>
    /// Read only by Page_Load on the first request, so it must be set before that load.
    /// </summary>
    private int _relayType;
    #endregion

    #region property

    public int RelayType
    {
        // Reads the radio button, not _relayType, so after a set the getter returns the value only
        // once Page_Load has applied it.
        get { return this.AllowButton.Checked ? (int)AccessType.AllowRelay : (int)AccessType.DenyRelay; }
        set { _relayType = value; }
    }

    public string AllowIps
    {
        get
        {
            // Rebuilt on each get from DenyExListBox, the box Page_Load fills from _allowIps, so
            // the round trip matches; every entry gets a trailing ';'.
            _allowIps = "";

            foreach (ListItem li in DenyExListBox.Items)
            {
                _allowIps += li.Value + ";";
            }
            return _allowIps;
        }
        set { _allowIps = value; }
    }

    public string DenyIps
    {
        get
        {
            // Rebuilt on each get from AllowExListBox, the box filled from _denyIps.
            _denyIps = "";

            foreach (ListItem li in AllowExListBox.Items)
            {
                _denyIps += li.Value + ";";
            }
            return _denyIps;
        }
        set { _denyIps = value; }
    }
    #endregion

    #region mothed

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Lets Ajax requests and RemoveButton clicks refresh both list boxes.
        RadAjaxManager rmg = RadAjaxManager.GetCurrent(this.Page);

        rmg.AjaxSettings.AddAjaxSetting(rmg, AllowExListBox);
        rmg.AjaxSettings.AddAjaxSetting(rmg, DenyExListBox);

        rmg.AjaxSettings.AddAjaxSetting(RemoveButton, AllowExListBox);
        rmg.AjaxSettings.AddAjaxSetting(RemoveButton, DenyExListBox);
    }



    protected void AjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string argument = e.Argument;
        // Expects "flag|text|value", e.g. "0|host|aHost" adds to AllowExListBox; any flag other
        // than "0" picks DenyExListBox, and other part counts are ignored.
        string[] ix = argument.Split('|');
        if (ix.Length == 3)
        {
            ListBox ix1 = ix[0] == "0" ? AllowExListBox : DenyExListBox;
            ix1.Items.Add(new ListItem(ix[1], ix[2]));
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        AllowButton.Attributes["onclick"] = "javascript:Relay_AllowButtonClick()";
        DenyButton.Attributes["onclick"] = "javascript:Relay_DenyButtonClick()";

        if (!IsPostBack)
        {
            // Any value other than AllowRelay (0) selects the deny button.
            if (_relayType == (int)AccessType.AllowRelay)
            {
                AllowButton.Checked = true;
            }
            else
            {
                DenyButton.Checked = true;
            }

            AddIpList(AllowExListBox, _denyIps);
            AddIpList(DenyExListBox, _allowIps);
        }

    }
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string argument = e.Argument;
        string[] ix = argument.Split('|');
        if (ix.Length == 3)
        {
            ListBox ix1 = ix[0] == "0" ? AllowExListBox : DenyExListBox;
            ix1.Items.Add(new ListItem(ix[1], ix[2]));
        }
    }
    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        // Removes only the selected item of the box matching the checked radio button.
        ListBox ix = AllowButton.Checked ? AllowExListBox : DenyExListBox;
        if (ix.SelectedIndex != -1)
        {
            ix.Items.RemoveAt(ix.SelectedIndex);
        }
    }

    protected static void AddIpList(ListBox listBox, string excludeIps)
    {
        // The first character of each entry picks the display: 'a' shows the rest, 'b' shows
        // "x(y)", and 'c' shows "x~y" from "x,y" (e.g. "cA,B" shows "A~B"). 'b' and 'c' need a
        // comma, other leading characters are skipped, and the item value keeps the prefix.
        string[] strArray = excludeIps.Split(';');
        foreach (string s in strArray)
        {
            if (s == "")
                continue;

            switch (s[0])
            {
                case 'a':
                    listBox.Items.Add(new ListItem(s.Substring(1), s));
                    break;
                case 'b':
                    string[] dataSplit1 = s.Substring(1).Split(',');
                    string itemtext1 = string.Format("{0}({1})", dataSplit1[0], dataSplit1[1]);
                    listBox.Items.Add(new ListItem(itemtext1, s));
                    break;
                case 'c':
                    string[] dataSplit = s.Substring(1).Split(',');
                    string itemtext = string.Format("{0}~{1}", dataSplit[0], dataSplit[1]);
                    listBox.Items.Add(new ListItem(itemtext, s));
                    break;
            }
        }
    }
    #endregion

    enum AccessType : int
    {
        AllowRelay = 0,
        DenyRelay = 1,
    }
}
