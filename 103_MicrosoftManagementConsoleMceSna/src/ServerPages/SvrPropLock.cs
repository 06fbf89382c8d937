using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// A server's account lock: after "lockfail" failed sign-ins an account is locked for
    /// "locktime" seconds, shown in whole minutes ("uselock" 1 when on).
    /// </summary>
    public class SvrPropLock : SvrPropControl
    {
        private readonly CheckBox _lockCheckBox;
        private readonly NumericUpDown _timeUpDown;
        private readonly NumericUpDown _failUpDown;

        public SvrPropLock(PropertyPage propPage, string serverType) : base(propPage)
        {
            AddText(string.Format("Locks an account of the {0} server after repeated failed sign-ins.", serverType));
            _lockCheckBox = AddCheck("Lock accounts after failed sign-ins");
            _failUpDown = AddNumber("Failed sign-ins:", 1, 100);
            _timeUpDown = AddNumber("Lock time (minutes):", 1, 10000);
        }

        public override void SetData(IPropStorage propStg)
        {
            _lockCheckBox.Checked = (int)propStg["uselock"] == 1;
            _timeUpDown.Value = System.Math.Max(1, (int)propStg["locktime"] / 60);
            _failUpDown.Value = System.Math.Max(1, (int)propStg["lockfail"]);
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["uselock"] = _lockCheckBox.Checked ? 1 : 0;
            propStg["locktime"] = (int)_timeUpDown.Value * 60;
            propStg["lockfail"] = (int)_failUpDown.Value;
            _propPage.Dirty = false;
        }
    }
}
