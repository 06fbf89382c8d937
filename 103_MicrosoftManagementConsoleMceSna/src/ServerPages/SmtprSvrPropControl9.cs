using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// SMTP receive server, Options: where sessions are logged ("sr_etcflag" bits: log file 1,
    /// database 2); its other bits are kept as they are.
    /// </summary>
    public class SmtprSvrPropControl9 : SvrPropControl
    {
        private readonly CheckBox _fileCheckBox;
        private readonly CheckBox _dbCheckBox;
        private int _etcFlag;

        public SmtprSvrPropControl9(PropertyPage propPage) : base(propPage)
        {
            AddText("Where the server records its sessions.");
            _fileCheckBox = AddCheck("Write the sessions to the log files");
            _dbCheckBox = AddCheck("Write the sessions to the database (shown under Logs)");
        }

        public override void SetData(IPropStorage propStg)
        {
            _etcFlag = (int)propStg["sr_etcflag"];
            _fileCheckBox.Checked = (_etcFlag & 1) != 0;
            _dbCheckBox.Checked = (_etcFlag & 2) != 0;
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["sr_etcflag"] = (_etcFlag & ~3) | (_fileCheckBox.Checked ? 1 : 0) | (_dbCheckBox.Checked ? 2 : 0);
            _propPage.Dirty = false;
        }
    }
}
