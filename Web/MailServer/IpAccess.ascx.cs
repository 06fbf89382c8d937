using System;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// A server's IP access: the default (0 every address may connect, 1 none may) and the exception
/// lists of each. The lists hold the tagged entries of the relay and intranet lists ("a" one
/// address, "b" address and mask, "c" a range), each ending with ';'. The host page adds entries
/// ("IpAccess|0|text|value" for the allow list, 1 the deny list); setters seed the first load.
/// </summary>
public class MailServer_IpAccess : UserControl
{
    protected RadioButton AllowButton;
    protected RadioButton DenyButton;
    protected ListBox AllowExListBox;
    protected ListBox DenyExListBox;
    protected Button RemoveButton;

    private int _listenType;
    private string _allowIps = "";
    private string _denyIps = "";

    public int ListenType
    {
        get { return AllowButton.Checked ? 0 : 1; }
        set { _listenType = value; }
    }

    public string AllowIps
    {
        get { return Join(AllowExListBox); }
        set { _allowIps = value; }
    }

    public string DenyIps
    {
        get { return Join(DenyExListBox); }
        set { _denyIps = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            AllowButton.Checked = _listenType == 0;
            DenyButton.Checked = _listenType != 0;
            Fill(AllowExListBox, _allowIps);
            Fill(DenyExListBox, _denyIps);
        }
    }

    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        foreach (ListBox list in new[] { AllowExListBox, DenyExListBox })
        {
            if (list.SelectedIndex != -1) list.Items.RemoveAt(list.SelectedIndex);
        }
    }

    private static string Join(ListBox list)
    {
        string ips = "";
        foreach (ListItem item in list.Items) ips += item.Value + ";";
        return ips;
    }

    private static void Fill(ListBox list, string ips)
    {
        foreach (string s in ips.Split(';'))
        {
            if (s == "") continue;
            string[] parts = s.Substring(1).Split(',');
            string text = s[0] == 'b' ? parts[0] + "(" + parts[1] + ")" : s[0] == 'c' ? parts[0] + "~" + parts[1] : parts[0];
            list.Items.Add(new ListItem(text, s));
        }
    }
}
