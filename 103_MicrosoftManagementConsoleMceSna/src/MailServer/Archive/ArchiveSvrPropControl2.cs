/*
 * Property page for the archive IP filter, save folder, cache size and message retention days,
 * moving them between the property storage and the controls as strings. The two numbers are parsed
 * into NumericUpDown controls and stored back as whole numbers; the folder button opens a folder
 * browser seeded with the current text. Every edit marks the page dirty, and SetData and GetData
 * clear the flag once they finish.
 */
using System;
using System.Windows.Forms;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

using TABS.MailCarrier.StgBase;


namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  public partial class ArchiveSvrPropControl2 : System.Windows.Forms.UserControl, IPropControl
  {
    private PropertyPage _propPage;

    public ArchiveSvrPropControl2(PropertyPage propPage)
    {
      InitializeComponent();
      _propPage = propPage;
      this.AutoValidate = AutoValidate.Disable;
      propPage.HelpTopic = "adc8e54f-a5b5-435d-a718-b0bf8d53f155";
    }

    public void SetData(IPropStorage propStg)
    {
      ipFilterTextBox.Text = (string)propStg["MajIPFilter"];
      saveFolderTextBox.Text = (string)propStg["MajSaveFolder"];
      // Int32.Parse throws on a non-numeric value, and a Value outside 100 to 4096 (1 to 100000
      // for days) makes the NumericUpDown throw ArgumentOutOfRangeException.
      cacheUpDown.Value = Int32.Parse((string)propStg["MajEdbCacheMB"]);
      daysUpDown.Value = Int32.Parse((string)propStg["MajMsgRetainDays"]);
      _propPage.Dirty = false;
    }

    public void GetData(IPropStorage propStg)
    {
      propStg["MajIPFilter"] = ipFilterTextBox.Text.Trim();
      propStg["MajSaveFolder"] = saveFolderTextBox.Text.Trim();
      // The decimal Value is cast to Int32, dropping any fraction, so 512 is stored as "512".
      propStg["MajEdbCacheMB"] = ((Int32)cacheUpDown.Value).ToString();
      propStg["MajMsgRetainDays"] = ((Int32)daysUpDown.Value).ToString();
      _propPage.Dirty = false;
    }

    public bool CanApplyChanges()
    {
      return ValidateChildren();
    }

    private void saveFolderTextBox_TextChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }

    private void cacheUpDown_ValueChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }

    private void ipFilterTextBox_TextChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }

    private void openFolderButton_Click(object sender, EventArgs e)
    {
      folderDialog.SelectedPath = saveFolderTextBox.Text;
      // The text box changes only when the dialog returns OK; that change fires TextChanged and so
      // marks the page dirty.
      if (folderDialog.ShowDialog() == DialogResult.OK)
      {
        saveFolderTextBox.Text = folderDialog.SelectedPath;
      }
    }

    private void daysUpDown_ValueChanged(object sender, EventArgs e)
    {
      _propPage.Dirty = true;
    }
  }
}
