/*
 * Builds the navigation tree of the administration pages in a Telerik RadTreeView, and chooses its
 * shape from the current user's access group. A system administrator gets a full tree: a server
 * branch filled from the smtpr, smtps, pop3 and imap service tables, fixed branches for the other
 * tools, and a domain branch with one subtree per domain row. A domain administrator gets only the
 * subtree of their own domain. Each node value is a "tag|id" string, and the id is left empty for
 * nodes not tied to a database row. Some branches depend on GlobalConfig.SchemaVersion. Page_Load
 * builds the tree, and both refresh handlers first remove every top-level node and then rebuild it
 * through the same role switch.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using System.Data.SqlClient;
using System.Web.Configuration;
using TABS.MailCarrier.StgBase;
using AccessGroupType = TABS.MailCarrier.StgBase.Mcsp.AccessGroupType;
using ServiceStatusFlag = TABS.MailCarrier.StgBase.Mcsp.ServiceStatusFlag;
using YesNoFlag = TABS.MailCarrier.StgBase.Mcsp.YesNoFlag;

public partial class Navigator_MainTree : System.Web.UI.UserControl
{
    /// <summary>
    /// Runs on every request, postbacks included, so the tree is already filled before any later
    /// event handler on this page runs.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {    
        WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
        // Group types other than SystemAdmin and DomainAdmin match neither branch, so those users
        // get an empty tree.
        if(adminInfo.GroupType == AccessGroupType.SystemAdmin)
        {
            LoadMainTree();
        }
        else if(adminInfo.GroupType == AccessGroupType.DomainAdmin)
        {
            LoadMainTree4DomainAdmin();
        }        
        
    }

    /// <summary>
    /// The order of the Nodes.Add calls is the display order, so the top level reads server,
    /// domain, rtds, antivirus, spam, system administrator and license. The method runs one Mcsp
    /// query for each service kind and one for the domain list.
    /// </summary>
    protected void LoadMainTree()
    {
        //<----- Server ----->
        Telerik.Web.UI.RadTreeNode serverRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.MailServer, "root|");
        serverRootNode.ImageUrl = "~/Images/MainTree/Server.gif";
        // The part of a value before the bar tags the view the node stands for. Nothing follows
        // the bar here, because this node is not tied to a single record.
        this.MainTreeView.Nodes.Add(serverRootNode);

        //SmtprServer
        Telerik.Web.UI.RadTreeNode smtprParentNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.SmtprServer, "");
        smtprParentNode.ImageUrl = "~/Images/MainTree/Server.gif";
        serverRootNode.Nodes.Add(smtprParentNode);
        // The group node was created with an empty value, so it carries no tag of its own. The
        // loader adds its nodes beneath it, one set for each service row.
        LoadSmtprServer(smtprParentNode);

        //SmtpsServer
        Telerik.Web.UI.RadTreeNode smtpsParentNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.SmtpsServer, "");
        smtpsParentNode.ImageUrl = "~/Images/MainTree/Server.gif";
        serverRootNode.Nodes.Add(smtpsParentNode);
        LoadSmtpsServer(smtpsParentNode);

        //Pop3Server
        Telerik.Web.UI.RadTreeNode pop3ParentNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Pop3Server, "");
        pop3ParentNode.ImageUrl = "~/Images/MainTree/Server.gif";
        serverRootNode.Nodes.Add(pop3ParentNode);
        LoadPop3Server(pop3ParentNode);

        //ImapServer
        Telerik.Web.UI.RadTreeNode imapParentNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.ImapServer, "");
        imapParentNode.ImageUrl = "~/Images/MainTree/Server.gif";
        serverRootNode.Nodes.Add(imapParentNode);
        LoadImapServer(imapParentNode);

        // From here on, the ldap, archive, web access, config, real-time log, session table and
        // service nodes are fixed entries. They do not depend on database rows.
        Telerik.Web.UI.RadTreeNode ldapParentNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.LdapServer, "ldap|");
        ldapParentNode.ImageUrl = "~/Images/MainTree/Ldap.gif";
        serverRootNode.Nodes.Add(ldapParentNode);

        Telerik.Web.UI.RadTreeNode archiveRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.ArchiveServer, "archive|");
        archiveRootNode.ImageUrl = "~/Images/MainTree/Archive.gif";
        serverRootNode.Nodes.Add(archiveRootNode);

        Telerik.Web.UI.RadTreeNode archiveSearchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.ArchiveSearch, "archive_search|");
        archiveSearchNode.ImageUrl = "~/Images/MainTree/Search.gif";
        archiveRootNode.Nodes.Add(archiveSearchNode);

        Telerik.Web.UI.RadTreeNode archiveLogNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.ArchiveLog, "archive_log|"); 
        archiveLogNode.ImageUrl = "~/Images/MainTree/Log.gif";
        archiveRootNode.Nodes.Add(archiveLogNode);

        //WebAccess
        Telerik.Web.UI.RadTreeNode webAccessRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.WebAccess, "");
        webAccessRootNode.ImageUrl = "~/Images/MainTree/Server.gif";
        serverRootNode.Nodes.Add(webAccessRootNode);

        Telerik.Web.UI.RadTreeNode webAccessLockNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.WebAccessLock, "webaccess_lockuser|");
        webAccessLockNode.ImageUrl = "~/Images/MainTree/Access.gif";
        webAccessRootNode.Nodes.Add(webAccessLockNode);

        Telerik.Web.UI.RadTreeNode webAccessLogNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.WebAccessLog, "webaccess_log|");
        webAccessLogNode.ImageUrl = "~/Images/MainTree/Log.gif";
        webAccessRootNode.Nodes.Add(webAccessLogNode);

        Telerik.Web.UI.RadTreeNode fileboxLogNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.FileboxLog, "filebox_log|");
        fileboxLogNode.ImageUrl = "~/Images/MainTree/Log.gif";
        webAccessRootNode.Nodes.Add(fileboxLogNode);

        //MTA Config
        Telerik.Web.UI.RadTreeNode configParentNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Config, "config|");
        configParentNode.ImageUrl = "~/Images/MainTree/Config.gif";
        serverRootNode.Nodes.Add(configParentNode);

        //Realtime log
        Telerik.Web.UI.RadTreeNode rtlogViewNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.RealTimeLog, "realtimelog|");
        rtlogViewNode.ImageUrl = "~/Images/MainTree/RtlogView.gif";
        serverRootNode.Nodes.Add(rtlogViewNode);

        //Session Table
        Telerik.Web.UI.RadTreeNode sessionmanNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.SessionTable, "sessiontable|");
        sessionmanNode.ImageUrl = "~/Images/MainTree/SessionMan.gif";
        serverRootNode.Nodes.Add(sessionmanNode);

        //Service Control
        Telerik.Web.UI.RadTreeNode serviceNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.ServiceControl, "service|");
        serviceNode.ImageUrl = "~/Images/MainTree/Service.gif";
        serverRootNode.Nodes.Add(serviceNode);

        // Only the server root and the domain root are expanded on load. Every other top-level
        // branch renders collapsed.
        serverRootNode.Expanded = true;


        //<----- Domain ----->
        Telerik.Web.UI.RadTreeNode domainRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Domain, "domain|");
        domainRootNode.ImageUrl = "~/Images/MainTree/Domain.gif";
        this.MainTreeView.Nodes.Add(domainRootNode);

        LoadDomain(domainRootNode);

        domainRootNode.Expanded = true;


        //<----- Rtds ----->
        Telerik.Web.UI.RadTreeNode rtdsRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Rtds, "rtds|");
        rtdsRootNode.ImageUrl = "~/Images/MainTree/Rtds.gif";
        this.MainTreeView.Nodes.Add(rtdsRootNode);

        Telerik.Web.UI.RadTreeNode rtdsListNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.RtdsList, "rtdslist|");
        rtdsListNode.ImageUrl = "~/Images/MainTree/Rtds.gif";
        rtdsRootNode.Nodes.Add(rtdsListNode);

        //<----- Antivirus ----->
        Telerik.Web.UI.RadTreeNode avRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.AntiVirus, "antivirus|");
        avRootNode.ImageUrl = "~/Images/MainTree/Antivirus.gif";
        this.MainTreeView.Nodes.Add(avRootNode);

        Telerik.Web.UI.RadTreeNode qrRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Quarantine, "quarantine|");
        qrRootNode.ImageUrl = "~/Images/MainTree/Quarantine.gif";
        avRootNode.Nodes.Add(qrRootNode);

        //<----- Spamout ----->
        int version = GlobalConfig.SchemaVersion;
        // The schema version picks exactly one spam branch. For example, version 716 or 720 gives
        // a single childless "spamas|" node, while version 715 gives the "spamout|" node and
        // possibly its children.
        if (version >= 716)
        {
            Telerik.Web.UI.RadTreeNode saRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.SpamAssassin, "spamas|");
            saRootNode.ImageUrl = "~/Images/MainTree/Spamout.gif";
            this.MainTreeView.Nodes.Add(saRootNode);
        }
        else
        {
            Telerik.Web.UI.RadTreeNode spamoutRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Spamout, "spamout|");
            spamoutRootNode.ImageUrl = "~/Images/MainTree/Spamout.gif";
            this.MainTreeView.Nodes.Add(spamoutRootNode);

            string host = Request.ServerVariables["SERVER_NAME"];
            // The four child nodes are added only when the request's SERVER_NAME contains this
            // fixed substring. The IndexOf match is case-sensitive, so a host that differs only in
            // letter case gets a spamout node with no children.
            if (host.IndexOf("devhost.example") != -1)
            {
                Telerik.Web.UI.RadTreeNode asspamNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.SpamoutAsSpam, "asspam|");
                asspamNode.ImageUrl = "~/Images/MainTree/Folder.gif";
                spamoutRootNode.Nodes.Add(asspamNode);

                Telerik.Web.UI.RadTreeNode ashamNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.SpamoutAsHam, "asham|");
                ashamNode.ImageUrl = "~/Images/MainTree/Folder.gif";
                spamoutRootNode.Nodes.Add(ashamNode);

                Telerik.Web.UI.RadTreeNode learnasspamMode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.LearnAsSpam, "learnasspam|");
                learnasspamMode.ImageUrl = "~/Images/MainTree/Folder.gif";
                spamoutRootNode.Nodes.Add(learnasspamMode);

                Telerik.Web.UI.RadTreeNode learnashamNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.LearnAsHam, "learnasham|");
                learnashamNode.ImageUrl = "~/Images/MainTree/Folder.gif";
                spamoutRootNode.Nodes.Add(learnashamNode);
            }
        }

        //System Administrator
        Telerik.Web.UI.RadTreeNode rootSysAdminNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.SysAdmin, "sysadmin|");
        rootSysAdminNode.ImageUrl = "~/Images/MainTree/SysAdminAccount.gif";
        this.MainTreeView.Nodes.Add(rootSysAdminNode);

        Telerik.Web.UI.RadTreeNode rootSysAdminLog = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.AdminAccessLog, "adminaccess_log|");
        rootSysAdminLog.ImageUrl = "~/Images/MainTree/Log.gif";
        rootSysAdminNode.Nodes.Add(rootSysAdminLog);

        //License
        Telerik.Web.UI.RadTreeNode licenseNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.License, "license|");
        licenseNode.ImageUrl = "~/Images/MainTree/license.gif";
        this.MainTreeView.Nodes.Add(licenseNode);
    }

    /// <summary>
    /// Reads every smtpr row through Mcsp.McSmtpRSelectAll and adds nodes for each row under
    /// parentNode. For example, a row with sr_name "mx1", sr_id 3 and status STOP gives the text
    /// "mx1" followed by the ServiceStopped suffix and the value "smtpr|3". Zero rows leave
    /// parentNode without children.
    /// </summary>
    protected void LoadSmtprServer(Telerik.Web.UI.RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McSmtpRSelectAll(conn);
        foreach(DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["sr_name"];
            // An unbox cast from the DataRow object. It succeeds only when the stored value's
            // boxed type matches the enum's underlying type, and it throws InvalidCastException
            // otherwise, including for DBNull.
            ServiceStatusFlag workStatus = (ServiceStatusFlag)dr["sr_status"];
            if(workStatus == ServiceStatusFlag.STOP)
            {
                name += Resources.McRes.ServiceStopped;
            }

            // Only the server node's value carries the row id. The lock-user, log and report nodes
            // added next have fixed values, which are the same for every row.
            string nameKeyString = "smtpr|" + dr["sr_id"].ToString();
            Telerik.Web.UI.RadTreeNode serverNode = new Telerik.Web.UI.RadTreeNode(name, nameKeyString);
            serverNode.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(serverNode);

            //Lock User
            Telerik.Web.UI.RadTreeNode lockUserNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.LockUser, "smtpr_lockuser|");
            lockUserNode.ImageUrl = "~/Images/MainTree/Access.gif";
            parentNode.Nodes.Add(lockUserNode);

            //Log Viewing
            Telerik.Web.UI.RadTreeNode logviewNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Log, "smtpr_log|");
            logviewNode.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(logviewNode);

            //Connection Log Report
            Telerik.Web.UI.RadTreeNode stateNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Report, "smtpr_report|");
            stateNode.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(stateNode);
        }
    }

    /// <summary>
    /// Follows the same per-row pattern as LoadSmtprServer, but reads the p3_ columns and uses
    /// "pop3" tags. For example, p3_id 2 gives the value "pop3|2".
    /// </summary>
    protected void LoadPop3Server(Telerik.Web.UI.RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McPop3SelectAll(conn);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["p3_name"];
            ServiceStatusFlag workStatus = (ServiceStatusFlag)dr["p3_status"];
            if (workStatus == ServiceStatusFlag.STOP)
            {
                name += Resources.McRes.ServiceStopped;
            }

            string nameKeyString = "pop3|" + dr["p3_id"].ToString();
            Telerik.Web.UI.RadTreeNode serverNode = new Telerik.Web.UI.RadTreeNode(name, nameKeyString);
            serverNode.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(serverNode);

            //Lock User
            Telerik.Web.UI.RadTreeNode lockUserNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.LockUser, "pop3_lockuser|");
            lockUserNode.ImageUrl = "~/Images/MainTree/Access.gif";
            parentNode.Nodes.Add(lockUserNode);

            //Log Viewing
            Telerik.Web.UI.RadTreeNode logviewNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Log, "pop3_log|");
            logviewNode.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(logviewNode);

            //Connection Log Report
            Telerik.Web.UI.RadTreeNode stateNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Report, "pop3_report|");
            stateNode.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(stateNode);
        }
    }

    /// <summary>
    /// Follows the pattern of the other service loaders with ss_ columns. For each row it adds only
    /// the server, log and report nodes, with no lock-user node. The nodeValue variable is
    /// reassigned for each node in turn.
    /// </summary>
    protected void LoadSmtpsServer(Telerik.Web.UI.RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McSmtpSSelectAll(conn);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["ss_name"];
            ServiceStatusFlag workStatus = (ServiceStatusFlag)dr["ss_status"];
            if (workStatus == ServiceStatusFlag.STOP)
            {
                name += Resources.McRes.ServiceStopped;
            }

            string nodeValue = "smtps|" + dr["ss_id"].ToString();

            Telerik.Web.UI.RadTreeNode serverNode = new Telerik.Web.UI.RadTreeNode(name, nodeValue);
            serverNode.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(serverNode);
                                    

            //Log Viewing
            nodeValue = "smtps_log|";
            Telerik.Web.UI.RadTreeNode logviewNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Log, nodeValue);
            logviewNode.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(logviewNode);

            //Connection Log Report
            nodeValue = "smtps_report|";
            Telerik.Web.UI.RadTreeNode stateNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Report, nodeValue);
            stateNode.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(stateNode);
        
        }
    }

    /// <summary>
    /// Follows the same per-row pattern with im_ columns and "imap" tags. Like LoadSmtpsServer, it
    /// reuses one nodeValue variable for the four nodes of each row.
    /// </summary>
    protected void LoadImapServer(Telerik.Web.UI.RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McImapSelectAll(conn);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["im_name"];
            ServiceStatusFlag workStatus = (ServiceStatusFlag)dr["im_status"];
            if (workStatus == ServiceStatusFlag.STOP)
            {
                name += Resources.McRes.ServiceStopped;
            }

            string nodeValue = "imap|" + dr["im_id"].ToString();
            Telerik.Web.UI.RadTreeNode serverNode = new Telerik.Web.UI.RadTreeNode(name, nodeValue);
            serverNode.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(serverNode);

            //Lock User
            nodeValue = "imap_lockuser|";
            Telerik.Web.UI.RadTreeNode lockUserNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.LockUser, nodeValue);
            lockUserNode.ImageUrl = "~/Images/MainTree/Access.gif";
            parentNode.Nodes.Add(lockUserNode);

            //Log Viewing
            nodeValue = "imap_log|";
            Telerik.Web.UI.RadTreeNode logviewNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Log, nodeValue);
            logviewNode.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(logviewNode);

            //Connection Log Report
            nodeValue = "imap_report|";
            Telerik.Web.UI.RadTreeNode stateNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Report, nodeValue);
            stateNode.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(stateNode);
        }
    }

    /// <summary>
    /// Adds one subtree per domain row through CreateDomainNode and passes sysAdmin as true, so the
    /// spam and send-permit nodes can appear. The default domain is marked by appending the
    /// DefaultDomain suffix to its name.
    /// </summary>
    protected void LoadDomain(Telerik.Web.UI.RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McDomainSelectAll(conn);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string domainName = (string)dr["dm_name"];
            string domainId = dr["dm_id"].ToString();

            // A direct unbox to int. It throws InvalidCastException if the column comes back as
            // DBNull or as any type other than Int32.
            int isDefaultDomain = (int)dr["dm_default"];
            if (isDefaultDomain == (int)YesNoFlag.YES)
            {
                domainName += Resources.MainTree.DefaultDomain;
            }

            CreateDomainNode(parentNode, domainName, domainId, true);
        }
    }

    /// <summary>
    /// Builds a single domain's subtree, with every record-bound child value ending in the domain
    /// id. For example, domainId "5" gives "domain_cfg|5", "domain_user|5" and so on. The sysAdmin
    /// flag gates two nodes: the spam node and the send-permit node. It is static, so it works only
    /// on the parent node it is given and on GlobalConfig.
    /// </summary>
    private static void CreateDomainNode(Telerik.Web.UI.RadTreeNode parentNode, string domainName, string domainId, bool sysAdmin)
    {
        Telerik.Web.UI.RadTreeNode thisDomainNode = new Telerik.Web.UI.RadTreeNode(domainName, "domain_cfg|" + domainId);
        thisDomainNode.ImageUrl = "~/Images/MainTree/Domain.gif";
        parentNode.Nodes.Add(thisDomainNode);

        Telerik.Web.UI.RadTreeNode userNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainUser, "domain_user|" + domainId);
        userNode.ImageUrl = "~/Images/MainTree/User.gif";
        thisDomainNode.Nodes.Add(userNode);

        Telerik.Web.UI.RadTreeNode accessNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainAccessGroup, "domain_access|" + domainId);
        accessNode.ImageUrl = "~/Images/MainTree/Access.gif";
        thisDomainNode.Nodes.Add(accessNode);

        Telerik.Web.UI.RadTreeNode maillistNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainMailList, "domain_mlist|" + domainId);
        maillistNode.ImageUrl = "~/Images/MainTree/MailList.gif";
        thisDomainNode.Nodes.Add(maillistNode);

        if (sysAdmin)
        {
            Telerik.Web.UI.RadTreeNode spamcfgNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainSpam, "domain_spam|" + domainId);
            spamcfgNode.ImageUrl = "~/Images/MainTree/SpamCfg.gif";
            thisDomainNode.Nodes.Add(spamcfgNode);
        }

        Telerik.Web.UI.RadTreeNode filterNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainFilter, "domain_filter|" + domainId);
        filterNode.ImageUrl = "~/Images/MainTree/Filter.gif";
        thisDomainNode.Nodes.Add(filterNode);


        // Created with text only and no value, so this node only groups the public resource
        // entries below it. The approval node further down is built the same way.
        Telerik.Web.UI.RadTreeNode rootPchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainPublicResource);
        rootPchNode.ImageUrl = "~/Images/MainTree/Folder.gif";
        thisDomainNode.Nodes.Add(rootPchNode);

        // With schema version 740 or higher the mailbox entry comes first under the public
        // resource group. With 739 or lower the group starts at the address book.
        int version = GlobalConfig.SchemaVersion;

        //u16 to u18 compatible mailbox==>mail storage
        if (version >= 740)
        {
            Telerik.Web.UI.RadTreeNode mailboxPchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainMailbox, "domain_mailbox|" + domainId);
            mailboxPchNode.ImageUrl = "~/Images/MainTree/Mailbox.gif";
            rootPchNode.Nodes.Add(mailboxPchNode);
        }

        Telerik.Web.UI.RadTreeNode addrPchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainAddrbook, "domain_addr|" + domainId);
        addrPchNode.ImageUrl = "~/Images/MainTree/AddrBook.gif";
        rootPchNode.Nodes.Add(addrPchNode);

        Telerik.Web.UI.RadTreeNode calendarPchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainCalendar, "domain_calendar|" + domainId);
        calendarPchNode.ImageUrl = "~/Images/MainTree/Calendar.gif";
        rootPchNode.Nodes.Add(calendarPchNode);

        Telerik.Web.UI.RadTreeNode docboxPchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainDocBox, "domain_filebox|" + domainId);
        docboxPchNode.ImageUrl = "~/Images/MainTree/Filebox.gif";
        rootPchNode.Nodes.Add(docboxPchNode);

        Telerik.Web.UI.RadTreeNode boardPchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainBoard, "domain_board|" + domainId);
        boardPchNode.ImageUrl = "~/Images/MainTree/Board.gif";
        rootPchNode.Nodes.Add(boardPchNode);

        Telerik.Web.UI.RadTreeNode organizationPchNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.DomainOrganization, "domain_orga|" + domainId);
        organizationPchNode.ImageUrl = "~/Images/MainTree/Organization.gif";
        rootPchNode.Nodes.Add(organizationPchNode);


        Telerik.Web.UI.RadTreeNode approvalNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.ElectronicApproval);
        approvalNode.ImageUrl = "~/Images/MainTree/Approval.gif";
        thisDomainNode.Nodes.Add(approvalNode);

        Telerik.Web.UI.RadTreeNode templateNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.ElectronicApprovalTemplate, "domain_template|" + domainId);
        templateNode.ImageUrl = "~/Images/MainTree/Template.gif";
        approvalNode.Nodes.Add(templateNode);

        //발송승인
        if (sysAdmin)
        {
            // Unlike the loaders above, this connection is opened here. The finally block closes
            // it even if the config lookup throws. For a system administrator this runs once per
            // domain, so each domain costs one extra database round trip.
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                string value;
                Mcsp.McGlobalConfigGetValue(conn, "PermitSendEnable", out value);
                // An exact, case-sensitive comparison. A stored "True", an empty value or a null
                // leaves the node out.
                if (value == "true")
                {

                    // The label is a hard-coded literal rather than a Resources.MainTree entry, so
                    // it does not follow the resource-based labels used elsewhere in the tree.
                    Telerik.Web.UI.RadTreeNode checkinNode = new Telerik.Web.UI.RadTreeNode("발송승인", "permit_send|" + domainId);

                    checkinNode.ImageUrl = "~/Images/MainTree/Checkin.gif";
                    thisDomainNode.Nodes.Add(checkinNode);                
                }
            }
            finally
            {
                conn.Close();
            }
        }
    }

    #region SysAdmin은 아닌 경우...
    /// <summary>
    /// Builds the tree for a domain administrator. Its single root has an empty value, unlike the
    /// "domain|" root in the system administrator tree, and holds at most one domain subtree.
    /// </summary>
    protected void LoadMainTree4DomainAdmin()
    {
        Telerik.Web.UI.RadTreeNode domainRootNode = new Telerik.Web.UI.RadTreeNode(Resources.MainTree.Domain, "");
        domainRootNode.ImageUrl = "~/Images/MainTree/Domain.gif";
        this.MainTreeView.Nodes.Add(domainRootNode);

        LoadDomain4DomainAdmin(domainRootNode);

        domainRootNode.Expanded = true;
    }

    protected void LoadDomain4DomainAdmin(Telerik.Web.UI.RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // Looks up the domain by the current user's DuId. Only the first returned row is used.
        // With no rows the root stays without children.
        DataSet ds = Mcsp.McDomainSelectByUser(conn, WebUser.CurrentUser.DuId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];

            string domainName = (string)dr["dm_name"];
            string domainId = dr["dm_id"].ToString();
            //도메인 다루는 권한 부여되지 않도록(올바른 라벨 표시를 위해서...)
            CreateDomainNode(parentNode, domainName, domainId, false);
        }
    }

    #endregion SysAdmin은 아닌 경우...

    /// <summary>
    /// Event handlers run after Page_Load, which has already filled the tree during this request.
    /// Without clearing first, every branch would appear twice. The loop walks from the last index
    /// down so that each removal leaves the lower indices valid; with 7 nodes it removes index 6
    /// first and index 0 last.
    /// </summary>
    protected void HiddenRefreshAllButton_Click(object sender, EventArgs e)
    {
        int count = this.MainTreeView.Nodes.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            this.MainTreeView.Nodes[i].Remove();
        }

        //Maintree를 띄우는 사용자의 Role에 따른 Main Tree
        WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
        if (adminInfo.GroupType == AccessGroupType.SystemAdmin)
        {
            LoadMainTree();
        }
        else if (adminInfo.GroupType == AccessGroupType.DomainAdmin)
        {
            LoadMainTree4DomainAdmin();
        }
    }

    //부분 업데이트 지원
    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        // Only the exact argument "RefreshAll" triggers a rebuild. Any other AJAX argument leaves
        // the tree as it is. The clearing and rebuilding repeat HiddenRefreshAllButton_Click step
        // for step.
        if (e.Argument == "RefreshAll")
        {
            int count = this.MainTreeView.Nodes.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                this.MainTreeView.Nodes[i].Remove();
            }

            //Maintree를 띄우는 사용자의 Role에 따른 Main Tree
            WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
            if (adminInfo.GroupType == AccessGroupType.SystemAdmin)
            {
                LoadMainTree();
            }
            else if (adminInfo.GroupType == AccessGroupType.DomainAdmin)
            {
                LoadMainTree4DomainAdmin();
            }
        }
    }
}
