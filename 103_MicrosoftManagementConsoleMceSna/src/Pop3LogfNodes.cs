/*
 * Same layout as the IMAP log file node, but for POP3: the scope node's one view description names
 * Pop3LogFileListView, which sets the inherited path, finder flag and help topic for the POP3 log
 * folder.
 */
namespace Microsoft.ManagementConsole.MceSnapin
{
    internal class Pop3LogFileListView : LogFileListView
    {
 
        public Pop3LogFileListView()
        {
            // Only the LogFiles\POP3 folder under AppPath differs from the IMAP view.
            _logPath = GlobalConfig.AppPath + @"\LogFiles\POP3";
            _runLogFinder = true;
            _helpTopic = "968d566c-6e45-4b38-b50e-adb05957b6ac";

        }

    }

    internal class Pop3LogFileNode : ScopeNodeEx
    {
        public Pop3LogFileNode()
        {
            DisplayName = Resource1.TreeMailServerLogFile;
            ImageIndex = SelectedImageIndex = 7;

            // Refresh is the only standard verb enabled.
            EnabledStandardVerbs = StandardVerbs.Refresh;
            MmcListViewDescription desp = new MmcListViewDescription();
            desp.DisplayName = Resource1.TreeMailServerLogFile;
            desp.ViewType = typeof(Pop3LogFileListView);
            desp.Options = MmcListViewOptions.ExcludeScopeNodes |
                MmcListViewOptions.SingleSelect;

            ViewDescriptions.Add(desp);
            // Index 0 selects the single description added just above.
            ViewDescriptions.DefaultIndex = 0;
            HelpTopic = "968d566c-6e45-4b38-b50e-adb05957b6ac";
        }
    }
}
