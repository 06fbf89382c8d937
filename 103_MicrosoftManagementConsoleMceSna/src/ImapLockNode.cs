/*
 * Builds a console tree node for the IMAP lock list that offers only Refresh and shows one list
 * view, ImapLockListView, as its default.
 */
namespace Microsoft.ManagementConsole.MceSnapin
{
    class ImapLockNode : ScopeNodeEx
    {
        public ImapLockNode()
        {
            DisplayName = Resource1.TreeMailServerImapLock;

            ImageIndex = SelectedImageIndex = 10;

            EnabledStandardVerbs = StandardVerbs.Refresh;

            HelpTopic = "084ec960-5405-4c42-99c3-dfdfdffae86f";

            MmcListViewDescription viewDescription =
                new MmcListViewDescription();

            viewDescription.DisplayName = Resource1.LockList;
            viewDescription.ViewType = typeof(ImapLockListView);
            // ExcludeScopeNodes leaves child tree nodes out of the list, so it shows only items
            // that the view itself adds.
            viewDescription.Options = MmcListViewOptions.ExcludeScopeNodes;

            ViewDescriptions.Add(viewDescription);
            ViewDescriptions.DefaultIndex = 0;
        }
    }
}
