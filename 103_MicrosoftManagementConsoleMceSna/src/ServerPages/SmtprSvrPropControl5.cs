using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// SMTP receive server, Relay: who may send mail on to other domains ("sr_relayType" 0: all
    /// but sr_relayDenyIps, 1: none but sr_relayAllowIps; signed-in users always may).
    /// </summary>
    public class SmtprSvrPropControl5 : SvrPropControl
    {
        private readonly RadioButton _allowButton;
        private readonly RadioButton _denyButton;
        private readonly IpListBox _denyList;
        private readonly IpListBox _allowList;

        public SmtprSvrPropControl5(PropertyPage propPage) : base(propPage)
        {
            AddText("Relaying sends mail on to other domains. Signed-in users may always relay.");
            _allowButton = AddField(null, new RadioButton { Text = "Relay for all addresses, except these:" }, 400);
            _denyList = AddField(null, new IpListBox(), 380);
            _denyButton = AddField(null, new RadioButton { Text = "Relay for no address, except these:" }, 400);
            _allowList = AddField(null, new IpListBox(), 380);
            _denyList.Changed += Changed;
            _allowList.Changed += Changed;
        }

        public override void SetData(IPropStorage propStg)
        {
            _allowButton.Checked = (int)propStg["sr_relayType"] == 0;
            _denyButton.Checked = !_allowButton.Checked;
            _denyList.Value = (string)propStg["sr_relayDenyIps"];
            _allowList.Value = (string)propStg["sr_relayAllowIps"];
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["sr_relayType"] = _allowButton.Checked ? 0 : 1;
            propStg["sr_relayDenyIps"] = _denyList.Value;
            propStg["sr_relayAllowIps"] = _allowList.Value;
            _propPage.Dirty = false;
        }
    }
}
