/*
 * Defines the scope-tree node for the archive access log. It sets the node's name, log icon and
 * help topic, enables only the Refresh standard verb, and registers one form view, the default,
 * that pairs ArchiveAccessLogFormView with ArchiveAccessLogControl.
 */
using System.ComponentModel;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
    class ArchiveAccessLogNode : ScopeNodeEx
    {
        public ArchiveAccessLogNode()
        {
            DisplayName = Resource1.TreeMailServerArchiveLog;
            ImageIndex = SelectedImageIndex = ImageIndexes.Log;
            EnabledStandardVerbs = StandardVerbs.Refresh;
            HelpTopic = @"b43f52be-ac26-40ac-994a-bb49acbde9ba";

            FormViewDescription formViewDescription = new FormViewDescription();
            formViewDescription.DisplayName = Resource1.TreeMailServerArchiveLog;
            formViewDescription.ViewType = typeof(ArchiveAccessLogFormView);
            formViewDescription.ControlType = typeof(ArchiveAccessLogControl);

            ViewDescriptions.Add(formViewDescription);
            ViewDescriptions.DefaultIndex = 0;
        }
    }
}
