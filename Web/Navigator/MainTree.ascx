<%@ Control Language="C#" Inherits="Navigator_MainTree" AutoEventWireup="true" %>
<script type="text/javascript">
    // The page each node key opens in the content pane; a node's id (after the '|') goes as ?value=.
    // Keys whose page the site lacks open nothing.
    var MainTreePages = {
        'smtpr_log': 'MailServer/SmtprLogList.aspx', 'smtpr_report': 'MailServer/Report/SmtprReportList.aspx',
        'smtps_log': 'MailServer/SmtpsLogList.aspx', 'smtps_report': 'MailServer/Report/SmtpsReportList.aspx',
        'pop3': 'MailServer/Pop3Config.aspx', 'imap_log': 'MailServer/ImapLogList.aspx', 'imap_report': 'MailServer/Report/ImapReportList.aspx',
        'archive_search': 'MailServer/Archive/Search.aspx', 'archive_log': 'MailServer/Archive/LogList.aspx',
        'webaccess_lockuser': 'MailServer/WebAccessLockUser.aspx', 'webaccess_log': 'MailServer/WebAccessLogList.aspx',
        'config': 'MailServer/MtConfig.aspx', 'realtimelog': 'MailServer/RealTimeLogView.aspx', 'service': 'MailServer/ServiceList.aspx',
        'domain': 'Domain/DomainList.aspx', 'rtdslist': 'Rtds/RtdsBlockedIPs.aspx', 'antivirus': 'Antivirus/AvConfig.aspx',
        'spamout': 'Spamout/SpamoutConfig.aspx', 'sysadmin': 'SysAdmin/AdminList.aspx', 'adminaccess_log': 'SysAdmin/AdminAccessLogList.aspx',
        'license': 'Etc/License.aspx',
        'domain_cfg': 'Domain/DomainConfig.aspx', 'domain_user': 'Domain/User/UserList.aspx', 'domain_access': 'Domain/Access/AccessGroupList.aspx', 'domain_mlist': 'Domain/Mailing/MailingList.aspx',
        'domain_spam': 'Domain/SpamConfig.aspx', 'domain_filter': 'Domain/FilterConfig.aspx', 'domain_calendar': 'Domain/Calendar/CalendarList.aspx',
        'domain_board': 'Domain/Board/BoardList.aspx', 'domain_addr': 'Domain/Addrbook/AddrbookList.aspx', 'domain_filebox': 'Domain/Filebox/FileboxList.aspx', 'domain_template': 'Domain/Approval/TemplateList.aspx', 'permit_send': 'Domain/PermitSend/List.aspx',
        'smtpr': 'MailServer/SmtprConfig.aspx', 'smtps': 'MailServer/SmtpsConfig.aspx'
    };
    MainTreePages['domain_orga'] = 'Domain/Organization/OrganizationList.aspx';
    function MainTree_NodeClicked(sender, args) {
        var value = args.get_node().get_value() || '';
        var bar = value.indexOf('|');
        var page = bar < 0 ? null : MainTreePages[value.substring(0, bar)];
        if (!page) return;
        var id = value.substring(bar + 1);
        var url = '<%= ResolveUrl("~/") %>' + page + (id ? '?value=' + encodeURIComponent(id) : '');
        var content = window.parent != window ? window.parent.frames['RightPane'] : null;
        if (content) content.location.href = url; else window.location.href = url;
    }
    function RefreshTree() {
        $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('RefreshAll');
    }
</script>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
<telerik:RadTreeView ID="MainTreeView" runat="server" OnClientNodeClicked="MainTree_NodeClicked" />
<asp:Button ID="HiddenRefreshAllButton" runat="server" Style="display: none" OnClick="HiddenRefreshAllButton_Click" />
