/*
 * Builds a console tree node that offers only Refresh and opens a single default form view hosting
 * ImapLogControl.
 */
namespace Microsoft.ManagementConsole.MceSnapin
{
    class ImapLogNode : ScopeNodeEx
    {
        public ImapLogNode()
        {
            // The label and icon index match FileboxLogNode, so the two nodes are told apart by
            // their view.
            DisplayName = Resource1.TreeMailServerLog;

            ImageIndex = SelectedImageIndex = 7;

            EnabledStandardVerbs = StandardVerbs.Refresh;

            HelpTopic = "123d717d-2535-4deb-a0ca-bf8b0f75fad6";

            FormViewDescription viewDescription =
                new FormViewDescription();

            viewDescription.DisplayName = Resource1.ImapLogList;
            viewDescription.ViewType = typeof(ImapLogFormView);
            viewDescription.ControlType = typeof(ImapLogControl);

            ViewDescriptions.Add(viewDescription);
            ViewDescriptions.DefaultIndex = 0;
        }
    }
}
