<%@ Control Language="C#" Inherits="Domain_Access_ResourceAccess" AutoEventWireup="true" %>
<telerik:RadCodeBlock ID="RadCodeBlock1" runat="server">
<script type="text/javascript">
    // The pickers (GroupDlg, UserDlg) call this with "G<id>;<id>..." or "U<id>;<id>...".
    function ResourceAccess_Add(arg) { $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(arg); }
    function ResourceAccess_Open(page) {
        window.open('<%= ResolveUrl("~/Domain/Access/") %>' + page + '?domain=<%= DomainId %>', 'ResourceAccessDlg', 'width=420,height=520,scrollbars=yes');
        return false;
    }
</script>
</telerik:RadCodeBlock>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
<telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
<telerik:RadWindow ID="AddGroupWindow" runat="server" NavigateUrl="~/Domain/Access/GroupDlg.aspx" />
<telerik:RadWindow ID="AddUserWindow" runat="server" NavigateUrl="~/Domain/Access/UserDlg.aspx" />
<telerik:RadWindow ID="AddOrgzWindow" runat="server" NavigateUrl="~/Domain/Access/OrgzDlg.aspx" />
<table>
    <tr>
        <td><asp:Localize ID="Localize1" runat="server" Text="Groups and users" /><br />
            <asp:ListBox ID="UserListBox" runat="server" Rows="10" AutoPostBack="true" OnSelectedIndexChanged="UserListBox_SelectedIndexChanged" style="min-width: 16em" /></td>
        <td><asp:Localize ID="Localize2" runat="server" Text="Rights" /><br />
            <asp:CheckBoxList ID="AuthorityList" runat="server" AutoPostBack="true" DataTextField="name" DataValueField="value" OnSelectedIndexChanged="AuthorityList_SelectedIndexChanged" /></td>
    </tr>
</table>
<telerik:RadCodeBlock ID="RadCodeBlock2" runat="server">
    <asp:Button ID="AddGroupButton" runat="server" Text="Add groups" OnClientClick="return ResourceAccess_Open('GroupDlg.aspx');" CausesValidation="false" />
    <asp:Button ID="AddUserButton" runat="server" Text="Add users" OnClientClick="return ResourceAccess_Open('UserDlg.aspx');" CausesValidation="false" />
    <asp:Button ID="AddOrgzButton" runat="server" Text="Add departments" OnClientClick="return ResourceAccess_Open('OrgzDlg.aspx');" CausesValidation="false" />
    <asp:Button ID="DelButton" runat="server" Text="Remove" OnClick="DelButton_Click" CausesValidation="false" />
</telerik:RadCodeBlock>
