/*
 * A user control for switching an intranet setting on or off and editing its list of entries. The
 * host sets Type and IPs before Page_Load, and on the first request Page_Load copies them into the
 * checkbox and the list box through AddIpList. After that the list box holds the state: Ajax
 * requests add items, RemoveButton deletes the selected one, and reading IPs rebuilds the string
 * from the items' values.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
public partial class MailServer_Intranet : System.Web.UI.UserControl
{
    private enum IntranetType
    {
        NotUse,
        Use
    }
    private IntranetType _intranetType;

    protected Label DescLabel1;
    protected Label DescLabel2;
    protected CheckBox ApplyCheckBox;
    protected ListBox IntranetListBox;
    protected Button AddButton;
    protected Button RemoveButton;
    private string _intranetIps = "";

    public string Description1
    {
        set
        {
            DescLabel1.Text = value;
        }
    }

    public string Description2
    {
        set
        {
            DescLabel2.Text = value;
        }
    }

    /// <summary>
    /// The getter reads the checkbox, not _intranetType. The setter only stores the value, which
    /// Page_Load applies on the first request, so it must be set before then.
    /// </summary>
    public int Type
    {
        get
        {
            if (ApplyCheckBox.Checked)
            {
                return (int)IntranetType.Use;
            }
            return (int)IntranetType.NotUse;
        }
        set
        {
            _intranetType = (MailServer_Intranet.IntranetType)value;
        }
    }

    /// <summary>
    /// The getter rebuilds the string from item values, each followed by ';'. For example, items
    /// "a1" and "b2,3" give "a1;b2,3;", which AddIpList can parse back.
    /// </summary>
    public string IPs
    {
        get
        {
            _intranetIps = "";
            foreach (ListItem item in IntranetListBox.Items)
            {
                _intranetIps = _intranetIps + item.Value + ";";
            }
            return _intranetIps;
        }
        set
        {
            _intranetIps = value;
        }
    }

    /// <summary>
    /// Registers the manager and RemoveButton as Ajax triggers that refresh IntranetListBox.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        RadAjaxManager currentManager = RadAjaxManager.GetCurrent(this.Page);
        currentManager.AjaxSettings.AddAjaxSetting(currentManager, IntranetListBox);
        currentManager.AjaxSettings.AddAjaxSetting(RemoveButton, IntranetListBox);
    }

    protected void AjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string argument = e.Argument;
        // The argument is split on '|' and only exactly three parts are accepted, with the first
        // part ignored. For example, "p|T|V" adds an item with text "T" and value "V".
        string[] strParts = argument.Split('|');

        if (strParts.Length == 3)
        {
            IntranetListBox.Items.Add(new ListItem(strParts[1], strParts[2]));
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request, so postbacks keep the list as the user edited it.
        if (!IsPostBack)
        {
            ApplyCheckBox.Checked = _intranetType == IntranetType.Use;
            AddIpList(IntranetListBox, _intranetIps);
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string argument = e.Argument;
        string[] strParts = argument.Split('|');

        if (strParts.Length == 3)
        {
            IntranetListBox.Items.Add(new ListItem(strParts[1], strParts[2]));
        }
    }

    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        // An index of -1 means nothing is selected.
        if (IntranetListBox.SelectedIndex != -1)
        {
            IntranetListBox.Items.RemoveAt(IntranetListBox.SelectedIndex);
        }
    }

    /// <summary>
    /// Empty parts, such as the one after a trailing ';', are skipped. The first character picks
    /// the display format, and the value keeps the whole entry. Parts starting with any other
    /// character are dropped.
    /// </summary>
    protected static void AddIpList(ListBox listBox, string excludeIps)
    {
        string strVal = excludeIps;
        string[] strParts = strVal.Split(new char[] { ';' });

        foreach (string strPart in strParts)
        {
            if (strPart != "")
            {
                switch (strPart[0])
                {
                    case 'a':
                        listBox.Items.Add(new ListItem(strPart.Substring(1), strPart));
                        break;

                    case 'b':
                        {
                            // "bX,Y" shows "X(Y)" and needs at least one comma.
                            string[] strParts2 = strPart.Substring(1).Split(new char[] { ',' });
                            string strShow = string.Format("{0}({1})", strParts2[0], strParts2[1]);
                            listBox.Items.Add(new ListItem(strShow, strPart));
                        }
                        break;

                    case 'c':
                        {
                            // "cX,Y" shows "X~Y".
                            string[] strParts2 = strPart.Substring(1).Split(new char[] { ',' });
                            string strShow = string.Format("{0}~{1}", strParts2[0], strParts2[1]);
                            listBox.Items.Add(new ListItem(strShow, strPart));
                        }
                        break;
                }
            }
        }
    }
}
