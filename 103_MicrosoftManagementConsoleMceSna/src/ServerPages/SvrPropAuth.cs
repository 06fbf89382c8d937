using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// A server's authentication methods ("authType" bits: anonymous 1, plain text 2, CRAM-MD5 4,
    /// NTLM 8). Other bits, such as SSL (0x10000000), have no box and are kept as they are.
    /// </summary>
    public class SvrPropAuth : SvrPropControl
    {
        private static readonly int[] Bits = { 0x01, 0x02, 0x04, 0x08 };
        private readonly CheckBox[] _boxes;
        private int _authType;

        public SvrPropAuth(PropertyPage propPage, string serverType) : base(propPage)
        {
            AddText(string.Format("The ways clients of the {0} server may sign in.", serverType));
            _boxes = new[]
            {
                AddCheck("Anonymous"),
                AddCheck("Plain text (LOGIN, PLAIN)"),
                AddCheck("CRAM-MD5"),
                AddCheck("Windows integrated (NTLM)"),
            };
        }

        public override void SetData(IPropStorage propStg)
        {
            _authType = (int)propStg["authType"];
            for (int i = 0; i < Bits.Length; i++)
            {
                _boxes[i].Checked = (_authType & Bits[i]) != 0;
            }
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            int value = _authType & ~0x0F;
            for (int i = 0; i < Bits.Length; i++)
            {
                value |= _boxes[i].Checked ? Bits[i] : 0;
            }
            propStg["authType"] = value;
            _propPage.Dirty = false;
        }
    }
}
