/*
 * Property page that shows the MajRecvFlag bit field as four check boxes. SetData parses the
 * stored integer and checks each box whose ArchiveFlag bit is set; GetData ORs the bits of the
 * checked boxes back together and stores the result as a decimal string. Toggling any box marks
 * the page dirty.
 */
using System;
using System.Windows.Forms;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

using TABS.MailCarrier.StgBase;


namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  public partial class ArchiveSvrPropControl3 : System.Windows.Forms.UserControl, IPropControl
  {
    private PropertyPage _propPage;

    public ArchiveSvrPropControl3(PropertyPage propPage)
    {
      InitializeComponent();
      _propPage = propPage;
      this.AutoValidate = AutoValidate.Disable;
      propPage.HelpTopic = "adc8e54f-a5b5-435d-a718-b0bf8d53f155";
    }

    public void SetData(IPropStorage propStg)
    {
      // Int32.Parse throws if the stored value is missing or not a number.
      Mcsp.ArchiveFlag flag = (Mcsp.ArchiveFlag)Int32.Parse((string)propStg["MajRecvFlag"]);
      flagCheckBox1.Checked = ((flag & Mcsp.ArchiveFlag.JrecAllDirection) > 0);
      flagCheckBox2.Checked = ((flag & Mcsp.ArchiveFlag.JrecCopyOnly) > 0);
      flagCheckBox4.Checked = ((flag & Mcsp.ArchiveFlag.JrecCopyDigest) > 0);
      flagCheckBox5.Checked = ((flag & Mcsp.ArchiveFlag.JrecCopyRcptLogin) > 0);
      // Setting Checked fires CheckedChanged, so Dirty is reset only after all four boxes are
      // filled.
      _propPage.Dirty = false;
    }

    public void GetData(IPropStorage propStg)
    {
      // Starting from zero means any bits of the stored value not covered by these four boxes are
      // dropped when the page saves.
      Mcsp.ArchiveFlag flag = 0;
      if (flagCheckBox1.Checked) flag |= Mcsp.ArchiveFlag.JrecAllDirection;
      if (flagCheckBox2.Checked) flag |= Mcsp.ArchiveFlag.JrecCopyOnly;
      if (flagCheckBox4.Checked) flag |= Mcsp.ArchiveFlag.JrecCopyDigest;
      if (flagCheckBox5.Checked) flag |= Mcsp.ArchiveFlag.JrecCopyRcptLogin;
      propStg["MajRecvFlag"] = ((int)flag).ToString();
      _propPage.Dirty = false;
    }

    public bool CanApplyChanges()
    {
      return ValidateChildren();
    }

    private void flagCheckBox1_CheckedChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }

    private void flagCheckBox2_CheckedChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }

    private void flagCheckBox4_CheckedChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }

    private void flagCheckBox5_CheckedChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }
  }
}
