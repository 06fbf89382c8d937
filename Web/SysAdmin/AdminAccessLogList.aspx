<%@ Page Language="C#" Inherits="SysAdmin_AdminAccessLogList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Admin access log</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Admin access log</h3>
    <table>
        <tr><th>From</th><td><telerik:RadDatePicker ID="BeginDatePicker" runat="server" /></td>
            <th>To</th><td><telerik:RadDatePicker ID="EndDatePicker" runat="server" /></td></tr>
        <tr><th>IP</th><td><asp:TextBox ID="ClientipTextBox" runat="server" /></td>
            <th>Account</th><td><asp:TextBox ID="AccountTextBox" runat="server" /></td></tr>
        <tr><th>Operation</th><td><asp:DropDownList ID="OperationList" runat="server">
                <asp:ListItem Value="0" Text="(all)" />
                <asp:ListItem Value="1" Text="<%$ Resources:LT1 %>" />
                <asp:ListItem Value="2" Text="<%$ Resources:LT2 %>" />
                <asp:ListItem Value="3" Text="<%$ Resources:LT3 %>" />
                <asp:ListItem Value="9" Text="<%$ Resources:LT4 %>" />
            </asp:DropDownList></td>
            <th>Rows a page</th><td><asp:TextBox ID="PageTextBox" runat="server" Text="20" Columns="4" />
                <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></td></tr>
    </table>
    <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" OnNeedDataSource="LogGrid_NeedDataSource">
        <MasterTableView NoMasterRecordsText="No log rows match.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="al_time" DataField="al_time" HeaderText="Time" />
                <telerik:GridBoundColumn UniqueName="al_ip" DataField="al_ip" HeaderText="IP" />
                <telerik:GridBoundColumn UniqueName="al_loginaddr" DataField="al_loginaddr" HeaderText="Account" />
                <telerik:GridTemplateColumn UniqueName="al_operation" HeaderText="Operation">
                    <ItemTemplate><%# GetOperationInfo((int)Eval("al_operation")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="al_desc" DataField="al_desc" HeaderText="Details" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
