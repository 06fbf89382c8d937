using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>SMTP receive server, Intranet: the addresses treated as the company's own network ("sr_intranet" 1 when used).</summary>
    public class SmtprSvrPropControl7 : SvrPropControl
    {
        private readonly CheckBox _useCheckBox;
        private readonly IpListBox _ipList;

        public SmtprSvrPropControl7(PropertyPage propPage) : base(propPage)
        {
            AddText("Mail from the intranet addresses is taken as coming from inside the company.");
            _useCheckBox = AddCheck("Use the intranet addresses");
            _ipList = AddField(null, new IpListBox(), 380);
            _ipList.Changed += Changed;
        }

        public override void SetData(IPropStorage propStg)
        {
            _useCheckBox.Checked = (int)propStg["sr_intranet"] == 1;
            _ipList.Value = (string)propStg["sr_intranet_ips"];
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["sr_intranet"] = _useCheckBox.Checked ? 1 : 0;
            propStg["sr_intranet_ips"] = _ipList.Value;
            _propPage.Dirty = false;
        }
    }
}
