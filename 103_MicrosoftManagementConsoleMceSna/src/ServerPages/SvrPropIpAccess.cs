using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// Which clients may connect to a server ("listenType" 0: all but listenDenyIps, 1: none but
    /// listenAllowIps).
    /// </summary>
    public class SvrPropIpAccess : SvrPropControl
    {
        private readonly RadioButton _allowAllButton;
        private readonly RadioButton _denyAllButton;
        private readonly IpListBox _denyList;
        private readonly IpListBox _allowList;

        public SvrPropIpAccess(PropertyPage propPage, string serverType) : base(propPage)
        {
            AddText(string.Format("The addresses that may connect to the {0} server.", serverType));
            _allowAllButton = AddField(null, new RadioButton { Text = "All addresses, except these:" }, 400);
            _denyList = AddField(null, new IpListBox(), 380);
            _denyAllButton = AddField(null, new RadioButton { Text = "No address, except these:" }, 400);
            _allowList = AddField(null, new IpListBox(), 380);
            _denyList.Changed += Changed;
            _allowList.Changed += Changed;
        }

        public override void SetData(IPropStorage propStg)
        {
            _allowAllButton.Checked = (int)propStg["listenType"] == 0;
            _denyAllButton.Checked = !_allowAllButton.Checked;
            _denyList.Value = (string)propStg["listenDenyIps"];
            _allowList.Value = (string)propStg["listenAllowIps"];
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["listenType"] = _allowAllButton.Checked ? 0 : 1;
            propStg["listenDenyIps"] = _denyList.Value;
            propStg["listenAllowIps"] = _allowList.Value;
            _propPage.Dirty = false;
        }
    }
}
