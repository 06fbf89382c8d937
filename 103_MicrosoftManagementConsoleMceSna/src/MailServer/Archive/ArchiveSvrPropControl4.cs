using System;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
    /// <summary>Archive server, the access log: how many days its entries are kept (MajLogRetainDays).</summary>
    public class ArchiveSvrPropControl4 : SvrPropControl
    {
        private readonly NumericUpDown _daysUpDown;

        public ArchiveSvrPropControl4(PropertyPage propPage) : base(propPage)
        {
            AddText("The archive server records each access to an archived message (Archive Access Log).");
            _daysUpDown = AddNumber("Keep entries (days):", 1, 100000);
            propPage.HelpTopic = "adc8e54f-a5b5-435d-a718-b0bf8d53f155";
        }

        public override void SetData(IPropStorage propStg)
        {
            _daysUpDown.Value = Int32.Parse((string)propStg["MajLogRetainDays"]);
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["MajLogRetainDays"] = ((int)_daysUpDown.Value).ToString();
            _propPage.Dirty = false;
        }
    }
}
