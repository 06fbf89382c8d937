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
        }
    }
}
