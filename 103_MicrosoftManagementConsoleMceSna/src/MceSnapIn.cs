using System.Data;
using System.Data.SqlClient;
using System.IO;
using Microsoft.ManagementConsole.MceSnapin.MailServer.Archive;
using TABS.MailCarrier.StgBase;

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
            MailServerRootNode mailServer = new MailServerRootNode();
            RootNode.Children.Add(mailServer);
            AddMailServers(mailServer);
            RootNode.Children.Add(new DomainRootNode());
            RootNode.Children.Add(new MobileNode());
        }

        /// <summary>Each SMTP receive server with its log, then the archive server with its search and access log.</summary>
        private static void AddMailServers(ScopeNode mailServer)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                foreach (DataRow row in Mcsp.McSmtpRSelectAll(conn).Tables[0].Rows)
                {
                    SmtprSvrNode smtpr = new SmtprSvrNode((System.Guid)row["sr_id"], (string)row["sr_name"]);
                    smtpr.Children.Add(new SmtprLogNode());
                    mailServer.Children.Add(smtpr);
                }
            }
            ArchiveSvrNode archive = new ArchiveSvrNode();
            archive.Children.Add(new ArchiveSearchNode());
            archive.Children.Add(new ArchiveAccessLogNode());
            mailServer.Children.Add(archive);
        }
    }
}
