using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>SMTP receive server, Message Size: the largest message taken, in MB ("MaxSmtpRecvMsgSize"; 0 for no limit).</summary>
    public class SmtprSvrPropControl8 : SvrPropControl
    {
        private readonly NumericUpDown _sizeUpDown;

        public SmtprSvrPropControl8(PropertyPage propPage) : base(propPage)
        {
            AddText("Messages larger than this are refused. 0 takes messages of any size.");
            _sizeUpDown = AddNumber("Largest message (MB):", 0, 2047);
        }

        public override void SetData(IPropStorage propStg)
        {
            _sizeUpDown.Value = (int)propStg["MaxSmtpRecvMsgSize"];
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["MaxSmtpRecvMsgSize"] = (int)_sizeUpDown.Value;
            _propPage.Dirty = false;
        }
    }
}
