<%@ Page Language="C#" Inherits="MailServer_ServiceList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Services</title>
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="Mail services" /></h3>
    <table>
    <tr><td><asp:Localize ID="Localize2" runat="server" Text="Server" /></td><td><asp:TextBox ID="HostTextBox" runat="server" Text="localhost" /></td></tr>
    <tr><td><asp:Localize ID="Localize3" runat="server" Text="Domain" /></td><td><asp:TextBox ID="DomainTextBox" runat="server" /></td></tr>
    <tr><td><asp:Localize ID="Localize4" runat="server" Text="Account" /></td><td><asp:TextBox ID="AccountTextBox" runat="server" /></td></tr>
    <tr><td><asp:Localize ID="Localize5" runat="server" Text="Password" /></td><td><asp:TextBox ID="PasswdTextBox" runat="server" TextMode="Password" /></td></tr>
    </table>
    <asp:Localize ID="Localize6" runat="server" /><asp:Localize ID="Localize7" runat="server" />
    <asp:Button ID="ApplyButton" runat="server" Text="Connect" OnClick="ApplyButton_Click" />
    <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
    <telerik:RadGrid ID="ServiceGrid" runat="server" OnNeedDataSource="ServiceGrid_NeedDataSource">
        <MasterTableView NoMasterRecordsText="No service to show.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Service" />
                <telerik:GridBoundColumn UniqueName="State" DataField="State" HeaderText="State" />
                <telerik:GridTemplateColumn UniqueName="Control">
                    <ItemTemplate>
                        <asp:Button ID="SvcControlButton" runat="server" OnCommand="SvcControlButton_Command"
                            CommandName='<%# GetCommandName((string)Eval("State")) %>' CommandArgument='<%# Eval("Name") %>'
                            Text='<%# GetCommandText((string)Eval("State")) %>' Visible='<%# GetCommandName((string)Eval("State")) != "None" %>' />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
