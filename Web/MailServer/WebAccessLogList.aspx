<%@ Page Language="C#" Inherits="MailServer_WebAccessLogList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Web mail access log</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } .rgPager a { margin: 0 2px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Web mail access log</h3>
    <table class="filter">
        <tr><td>Days</td><td><telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" /></td></tr>
        <tr><td>Domain</td><td><asp:DropDownList ID="DomainList" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="all" Text="All" /></asp:DropDownList></td></tr>
        <tr><td>Client IP</td><td><asp:TextBox ID="ClientipTextBox" runat="server" /></td></tr>
        <tr><td>Mail address</td><td><asp:TextBox ID="MailAddrTextBox" runat="server" /></td></tr>
        <tr><td>Operation</td><td>
            <asp:DropDownList ID="OperationList" runat="server">
                <asp:ListItem Value="0" Text="All" />
                <asp:ListItem Value="1" Text="Logon" />
                <asp:ListItem Value="2" Text="Logon failed" />
                <asp:ListItem Value="3" Text="Logoff" />
                <asp:ListItem Value="4" Text="Logoff (timed out)" />
                <asp:ListItem Value="5" Text="Logon stopped" />
                <asp:ListItem Value="6" Text="Settings read" />
                <asp:ListItem Value="7" Text="Settings changed" />
                <asp:ListItem Value="8" Text="Set-up information exported" />
                <asp:ListItem Value="9" Text="Logged on" />
            </asp:DropDownList></td></tr>
        <tr><td>Rows a page</td><td><asp:TextBox ID="PageTextBox" runat="server" Text="20" Columns="4" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></td></tr>
    </table>
    <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" OnNeedDataSource="LogGrid_NeedDataSource">
        <MasterTableView NoMasterRecordsText="No web mail access in these days.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="wl_time" DataField="wl_time" HeaderText="Time" DataFormatString="{0:s}" />
                <telerik:GridBoundColumn UniqueName="dm_name" DataField="dm_name" HeaderText="Domain" />
                <telerik:GridBoundColumn UniqueName="wl_ip" DataField="wl_ip" HeaderText="Client IP" />
                <telerik:GridBoundColumn UniqueName="wl_loginaddr" DataField="wl_loginaddr" HeaderText="Mail address" />
                <telerik:GridTemplateColumn UniqueName="Operation" HeaderText="Operation"><ItemTemplate><%# GetLoginInfo((int)Eval("wl_operation")) %></ItemTemplate></telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
