<%@ Page Language="C#" Inherits="Domain_User_UserList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Users</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Localize ID="Localize1" runat="server" Text="Users" />
        <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <asp:Image ID="Image2" runat="server" Visible="false" /><asp:Image ID="Image3" runat="server" Visible="false" />
    <asp:Localize ID="Localize2" runat="server" Text="Find accounts:" />
    <asp:Localize ID="Localize4" runat="server" Text="Id" /> <asp:TextBox ID="UserIdTextBox" runat="server" Columns="12" />
    <asp:Localize ID="Localize5" runat="server" Text="Name" /> <asp:TextBox ID="UserNameTextBox" runat="server" Columns="12" />
    <asp:CheckBox ID="NoComplexCheckBox" runat="server" Text="Weak password" />
    <asp:CheckBox ID="FullMailboxCheckBox" runat="server" Text="Mailbox 80% full" />
    <asp:CheckBox ID="BlockSendingCheckBox" runat="server" Text="Sending blocked" />
    <asp:CheckBox ID="RetireeCheckBox" runat="server" Text="Retired" Visible="false" />
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Localize ID="Localize3" runat="server" Text="" />
    <telerik:RadGrid ID="UserGrid" runat="server" OnNeedDataSource="UserGrid_NeedDataSource" OnDeleteCommand="UserGrid_DeleteCommand">
        <MasterTableView DataKeyNames="du_id" NoMasterRecordsText="No accounts.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="du_userId" HeaderText="Id">
                    <ItemTemplate><a href="UserConfig.aspx?user=<%# Eval("du_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# Server.HtmlEncode((string)Eval("du_userId")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="du_name" DataField="du_name" HeaderText="Name" />
                <telerik:GridTemplateColumn UniqueName="du_status" HeaderText="Status">
                    <ItemTemplate><%# (int)Eval("du_status") == 1 ? "In use" : "Stopped" %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="du_permitProtocol" HeaderText="Services">
                    <ItemTemplate><%# GetPermitService((int)Eval("du_permitProtocol")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="usage" HeaderText="Mailbox">
                    <ItemTemplate><%# GetUsageString((long)Eval("du_usedMboxSize"), (long)Eval("du_permitMboxSize")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="block" HeaderText="Sending">
                    <ItemTemplate><%# IsBlockSending(Eval("du_etcflag")) ? "Blocked" : "" %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="policy" HeaderText="Password">
                    <ItemTemplate><span class="policy"><%# GetPasswordPolicyCode((string)Eval("du_userId"), (string)Eval("du_pwd"), Eval("du_pwdSetDate"), (int)Eval("du_origin_status")) %></span></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="info" HeaderText="">
                    <ItemTemplate><a href="UserInfo.aspx?user=<%# Eval("du_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>">Details</a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="DeleteColumn" HeaderText="">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick='<%# GetConfirmText((string)Eval("du_userId")) %>' /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <a id="NewButton" href="UserConfig.aspx?newuser=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>">New account</a>
    </form>
</body>
</html>
