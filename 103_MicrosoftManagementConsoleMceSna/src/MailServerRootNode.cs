namespace Microsoft.ManagementConsole.MceSnapin
{   
    /**-----------------------------------------------------------x
     * 这里定义holdMail首页的root节点
     *------------------------------------------------------------x
     */
    public class MailServerRootNode : ScopeNodeWithStg
    {
 
        public MailServerRootNode()
        {
            DisplayName = Resource1.TreeMailServer;
            ImageIndex = SelectedImageIndex = 1;
            // No standard verbs are enabled, so Refresh, Delete and Properties are not offered on
            // this root node.
            EnabledStandardVerbs = StandardVerbs.None;
            HelpTopic = "3e6d0228-4e65-479a-83e7-6f4d4707cd7e";

            // The IMAP, POP3 and file box nodes share their names ("Logs", "Log Files"), so each
            // server's nodes sit in a branch of its own, as in the web's tree.
            Children.Add(Branch(Resource1.TreeMailServerImap, new ImapLogNode(), new ImapLogFileNode(), new ImapLockNode()));
            Children.Add(Branch(Resource1.TreeMailServerPop3, new Pop3LogFileNode()));
            Children.Add(Branch(Resource1.TreeMailServerFilebox, new FileboxLogNode()));
        }

        private static ScopeNode Branch(string name, params ScopeNode[] children)
        {
            ScopeNode branch = new ScopeNode();
            branch.DisplayName = name;
            branch.ImageIndex = branch.SelectedImageIndex = 1;
            foreach (ScopeNode child in children)
            {
                branch.Children.Add(child);
            }
            return branch;
        }
    }
}
