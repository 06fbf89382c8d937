/*
 * Pairs an MMC scope node with the list view it opens for IMAP log files: the node's single view
 * description names ImapLogFileListView, whose constructor points the inherited log fields at the
 * IMAP log folder.
 */
namespace Microsoft.ManagementConsole.MceSnapin
{
    internal class ImapLogFileListView:LogFileListView 
    {
 
        public ImapLogFileListView()
        {
            // AppPath with \LogFiles\IMAP appended by plain concatenation.
            _logPath = GlobalConfig.AppPath + @"\LogFiles\IMAP";
            _runLogFinder = true;
            // Same topic as the node's HelpTopic, so the node and its view share one help page.
            _helpTopic = "317a1c41-c86d-4ce1-a4b7-20104a0d5990";
        }

    }

    internal class ImapLogFileNode : ScopeNodeEx
    {
       public ImapLogFileNode()
        {
            DisplayName = Resource1.TreeMailServerLogFile;
            ImageIndex = SelectedImageIndex = 7;

            EnabledStandardVerbs = StandardVerbs.Refresh;
            MmcListViewDescription desp = new MmcListViewDescription();
            desp.DisplayName = Resource1.TreeMailServerLogFile;
            desp.ViewType = typeof(ImapLogFileListView);
            desp.Options = MmcListViewOptions.ExcludeScopeNodes |
                MmcListViewOptions.SingleSelect;

            ViewDescriptions.Add(desp);
            // Index 0 is the only description added, so it is the view shown.
            ViewDescriptions.DefaultIndex = 0;
            HelpTopic = "317a1c41-c86d-4ce1-a4b7-20104a0d5990";
        }
    }
}
