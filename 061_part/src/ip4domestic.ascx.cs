/*
 * Keeps an editable list of IPv4 address ranges, shown in IpListBox and mirrored in the _ipList
 * collection. Ranges loaded from a DataSet fill the list without being counted as changes. Ranges
 * added through AddIpRange or removed with RemoveButton are also recorded in _ipList4Edit with an
 * Operation of "added" or "removed", and GetModifiedIpRanges hands that change list back to the
 * caller. Both lists live in ViewState so they survive postbacks: Page_Load restores them, and
 * each change writes them back. Each list item's value is the range key, which links a selected
 * item to its IpRange.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using System.Collections.Generic;
using System.Net;


public class MailServer_Ip4Domestic : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected ListBox IpListBox;
    protected Button AddButton;
    protected Button RemoveButton;

    //--- IP List
    private List<IpRange> _ipList = new List<IpRange>();
    /// <summary>
    /// Holds the added and removed ranges in the order the changes were made.
    /// </summary>
    private List<IpRange> _ipList4Edit = new List<IpRange>();

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // On postback the lists come back from ViewState. On first load the empty lists are
        // stored, so a later postback finds them.
        if (IsPostBack)
        {
            //--- IP range list
            _ipList = (List<IpRange>)ViewState["_ipList"];
            _ipList4Edit = (List<IpRange>)ViewState["_ipList4Edit"];
        }
        else
        {
            ViewState["_ipList"] = _ipList;
            ViewState["_ipList4Edit"] = _ipList4Edit;
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        //--- Init Ajax
        RadAjaxManager ajaxManager = RadAjaxManager.GetCurrent(this.Page);
        // Lets AJAX requests from the manager and from RemoveButton refresh IpListBox without a
        // full page postback.
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, this.IpListBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(this.RemoveButton, this.IpListBox);
    }


    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        if (IpListBox.SelectedIndex != -1)
        {
            string key = IpListBox.SelectedItem.Value;
            IpListBox.Items.RemoveAt(IpListBox.SelectedIndex);

            IpRange range = _ipList.Find(iprange => iprange.GetKey() == key);
            range.Operation = "removed";

            // The range moves from the current list into the change list, marked removed, so
            // GetModifiedIpRanges reports the deletion.
            _ipList4Edit.Add(range);
            _ipList.Remove(range);

            //--- Ip List
            ViewState["_ipList"] = _ipList;
            ViewState["_ipList4Edit"] = _ipList4Edit;
        }

    }

    //------------------------------------------------------------------------------
    //--- Methods
    //------------------------------------------------------------------------------
    public void AddIpRange(string ip1, string ip2)
    {
        IpRange range = new IpRange(ip1, ip2);
        range.Operation = "added";

        _ipList4Edit.Add(range);
        _ipList.Add(range);

        //--- Ip List
        ViewState["_ipList"] = _ipList;
        ViewState["_ipList4Edit"] = _ipList4Edit;

        this.IpListBox.Items.Add(new ListItem(range.ToString(), range.GetKey()));
    }

    public void AddIpRanges(DataSet ds)
    {
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            // These rows are read from the mi_snoip and mi_enoip columns. The ranges get no
            // Operation and are not added to _ipList4Edit, so they count as unchanged.
            IpRange range = new IpRange((string)dr["mi_snoip"], (string)dr["mi_enoip"]);
            _ipList.Add(range);

            IpListBox.Items.Add(new ListItem(range.ToString(), range.GetKey()));
        }

        ViewState["_ipList"] = _ipList;
    }

    //------------------------------------------------------------------------------
    //--- Utility
    //------------------------------------------------------------------------------
    public List<IpRange> GetModifiedIpRanges()
    {
        return _ipList4Edit;
    }

    //==============================================================================
    //-- InnerClass
    //==============================================================================
    [Serializable]
    public class IpRange
    {
        private bool _valid;
        private Int64 _ip1Number;
        private Int64 _ip2Number;

        public IpRange(string ip1, string ip2)
        {
            this.IP1 = ip1;
            this.IP2 = ip2;

            _ip1Number = Ipv4ToLong(this.IP1);
            _ip2Number = Ipv4ToLong(this.IP2);

            _valid = (_ip1Number > 0) && (_ip2Number >= _ip1Number);
        }

        //--- Properties
        public string IP1 { get; set; }
        public string IP2 { get; set; }

        public Int64 IP1_Number { get { return _ip1Number; } }
        public Int64 IP2_Number { get { return _ip2Number; } }

        public string Operation { get; set; }
        //--- Methods
        public bool IsValid()
        {
            return _valid;
        }

        public string GetKey()
        {
            return IP1 + "~" + IP2;
        }

        public override string ToString()
        {
            return string.Format("{0} ~ {1}", IP1, IP2);
        }

        private Int64 Ipv4ToLong(string ip)
        {
            Int64 result = 0;

            //--- parse
            IPAddress hostIp = System.Net.IPAddress.Parse(ip);
            byte[] ipBytes = hostIp.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ipBytes);

            if (ipBytes.Length == 4)
                result = BitConverter.ToUInt32(ipBytes, 0);

            return result;
        }
    }

}
