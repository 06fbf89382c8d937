/*
 * Builds a console tree node with a resource-supplied label and help topic that offers only the
 * Refresh verb and opens a single form view hosting FileboxLogControl.
 */
namespace Microsoft.ManagementConsole.MceSnapin
{
    class FileboxLogNode : ScopeNodeEx
    {
        public FileboxLogNode()
        {
            DisplayName = Resource1.TreeMailServerLog;

            // One index serves both the normal and selected icon, so the icon stays the same when
            // the node is selected.
            ImageIndex = SelectedImageIndex = 7;

            EnabledStandardVerbs = StandardVerbs.Refresh;

            HelpTopic = "264da6d0-66bb-47d6-8238-11b57b536253";

            FormViewDescription viewDescription =
                new FormViewDescription();

            viewDescription.DisplayName = Resource1.FileboxLogList;
            viewDescription.ViewType = typeof(FileboxLogFormView);
            viewDescription.ControlType = typeof(FileboxLogControl);

            ViewDescriptions.Add(viewDescription);
            // Index 0 is the only view added, so it is shown by default.
            ViewDescriptions.DefaultIndex = 0;
        }
    }
}
