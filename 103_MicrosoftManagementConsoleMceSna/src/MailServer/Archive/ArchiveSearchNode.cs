/*
 * Scope node for archive search whose single default view is a form view pairing
 * ArchiveSearchFormView with ArchiveSearchControl, the exact types that ArchiveSearchFormView
 * casts its ScopeNode and Control to.
 */
namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  internal class ArchiveSearchNode : ScopeNodeEx
  {
    public ArchiveSearchNode()
    {
      DisplayName = Resource1.TreeMailServerArchiveSearch;
      ImageIndex = SelectedImageIndex = 30;
      HelpTopic = "243e18b2-d9fb-4c87-ae4d-f5f514a4d5bb";

      FormViewDescription fvDesc = new FormViewDescription();
      fvDesc.DisplayName = Resource1.TreeMailServerArchiveSearch;
      fvDesc.ViewType = typeof(ArchiveSearchFormView);
      fvDesc.ControlType = typeof(ArchiveSearchControl);
      ViewDescriptions.Add(fvDesc);
      ViewDescriptions.DefaultIndex = 0;
    }
  }
}
