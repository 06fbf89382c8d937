/*
 * Property page for the archive server's IP address and listening port: SetData fills the two
 * boxes from MajServerIP and MajListenPort, GetData writes the trimmed text back, and any edit
 * marks the page dirty.
 */
using System;
using System.Windows.Forms;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  public partial class ArchiveSvrPropControl1 : System.Windows.Forms.UserControl, IPropControl
  {
    private PropertyPage _propPage;

    public ArchiveSvrPropControl1(PropertyPage propPage)
    {
      InitializeComponent();
      _propPage = propPage;
      // With automatic validation off, child controls validate only when CanApplyChanges calls
      // ValidateChildren.
      this.AutoValidate = AutoValidate.Disable;
      propPage.HelpTopic = "adc8e54f-a5b5-435d-a718-b0bf8d53f155";
    }

    public void SetData(IPropStorage propStg)
    {
      ipTextBox.Text = (string)propStg["MajServerIP"];
      portTextBox.Text = (string)propStg["MajListenPort"];
      // Filling the boxes fires TextChanged, which sets Dirty, so it is cleared afterwards.
      _propPage.Dirty = false;
    }

    public void GetData(IPropStorage propStg)
    {
      propStg["MajServerIP"] = ipTextBox.Text.Trim();
      propStg["MajListenPort"] = portTextBox.Text.Trim();
      _propPage.Dirty = false;
    }

    public bool CanApplyChanges()
    {
      return ValidateChildren();
    }

    private void ipTextBox_TextChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }

    private void portTextBox_TextChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }
  }
}
