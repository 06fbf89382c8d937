using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>SMTP receive server, DNS: the name servers it asks (empty for the system's).</summary>
    public class SmtprSvrPropControl2 : SvrPropControl
    {
        private readonly TextBox _dns1TextBox;
        private readonly TextBox _dns2TextBox;

        public SmtprSvrPropControl2(PropertyPage propPage) : base(propPage)
        {
            AddText("The DNS servers used to check senders' domains. Leave empty to use the system's.");
            _dns1TextBox = AddField("Preferred DNS server:", new TextBox(), 150);
            _dns2TextBox = AddField("Alternate DNS server:", new TextBox(), 150);
        }

        public override void SetData(IPropStorage propStg)
        {
            _dns1TextBox.Text = (string)propStg["sr_dnsIp1"];
            _dns2TextBox.Text = (string)propStg["sr_dnsIp2"];
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["sr_dnsIp1"] = _dns1TextBox.Text.Trim();
            propStg["sr_dnsIp2"] = _dns2TextBox.Text.Trim();
            _propPage.Dirty = false;
        }

        public override bool CanApplyChanges()
        {
            foreach (TextBox box in new[] { _dns1TextBox, _dns2TextBox })
            {
                if (box.Text.Trim() != "" && !GlobalUtil.IsIpv4Address(box.Text))
                {
                    return ShowError(box, "Enter the DNS server's IP address.");
                }
            }
            return true;
        }
    }
}
