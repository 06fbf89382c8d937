using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>SMTP receive server, General: the address it listens on (empty for all) and its port.</summary>
    public class SmtprSvrPropControl1 : SvrPropControl
    {
        private readonly RadioButton _allButton;
        private readonly RadioButton _ipButton;
        private readonly TextBox _ipTextBox;
        private readonly NumericUpDown _portUpDown;

        public SmtprSvrPropControl1(PropertyPage propPage) : base(propPage)
        {
            AddText("The SMTP receive server takes mail from other servers and from mail programs.");
            _allButton = AddField(null, new RadioButton { Text = "Listen on all addresses" }, 300);
            _ipButton = AddField(null, new RadioButton { Text = "Listen on this address:" }, 150);
            _ipTextBox = AddField("IP address:", new TextBox(), 150);
            _portUpDown = AddNumber("Port:", 1, 65535);
            propPage.HelpTopic = "b2998ac2-b7de-4701-af54-07df76dd6fb4";
        }

        public override void SetData(IPropStorage propStg)
        {
            string ip = (string)propStg["sr_ip"];
            _allButton.Checked = ip == "";
            _ipButton.Checked = ip != "";
            _ipTextBox.Text = ip;
            _portUpDown.Value = (int)propStg["sr_port"];
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["sr_ip"] = _allButton.Checked ? "" : _ipTextBox.Text.Trim();
            propStg["sr_port"] = (int)_portUpDown.Value;
            _propPage.Dirty = false;
        }

        public override bool CanApplyChanges()
        {
            if (_ipButton.Checked && !GlobalUtil.IsIpv4Address(_ipTextBox.Text))
            {
                return ShowError(_ipTextBox, "Enter the IP address to listen on.");
            }
            return true;
        }
    }
}
