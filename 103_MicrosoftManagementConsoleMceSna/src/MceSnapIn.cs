using System.IO;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// The snap-in: the overview root with the mail server branch, the domains and the mobile
    /// devices below it. The WebSDK classes it calls (the password policy) use the same database.
    /// </summary>
    [SnapInSettings("fd1eb813-1c36-4d58-834b-207dc059a106", DisplayName = Resource1.TreeRootTitle, Description = "Administers the mail servers and domains.")]
    public class MceSnapIn : SnapIn
    {
        public MceSnapIn()
        {
            TABS.MailCarrier.WebSDK.GlobalConfig.Initialize(GlobalConfig.ConnString, Path.GetTempPath(), false);
            RootNode = new MceSnapinRoot();
            RootNode.Children.Add(new MailServerRootNode());
            RootNode.Children.Add(new DomainRootNode());
            RootNode.Children.Add(new MobileNode());
        }
    }
}
