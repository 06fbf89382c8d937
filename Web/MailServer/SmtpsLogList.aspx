<%@ Page Language="C#" Inherits="MailServer_SmtpsLogList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMTP send log</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } .rgPager a { margin: 0 2px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>SMTP send log</h3>
    <table class="filter">
        <tr><td>Days</td><td><telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" /></td></tr>
        <tr><td>Sender</td><td><asp:TextBox ID="FromTextBox" runat="server" /></td></tr>
        <tr><td>Recipient</td><td><asp:TextBox ID="ToTextBox" runat="server" /></td></tr>
        <tr><td>Result</td><td>
            <asp:DropDownList ID="ErrTypeList" runat="server">
                <asp:ListItem Value="all" Text="All" />
                <asp:ListItem Value="ok" Text="OK" />
                <asp:ListItem Value="dns" Text="DNS error" />
                <asp:ListItem Value="tcp" Text="TCP error" />
                <asp:ListItem Value="smtp" Text="SMTP error" />
            </asp:DropDownList></td></tr>
        <tr><td>Rows a page</td><td><asp:TextBox ID="PageTextBox" runat="server" Text="20" Columns="4" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></td></tr>
    </table>
    <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true"
        OnNeedDataSource="LogGrid_NeedDataSource" OnPageIndexChanged="LogGrid_PageIndexChanged">
        <MasterTableView NoMasterRecordsText="No mail sent in these days.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="sl_time" DataField="sl_time" HeaderText="Time" DataFormatString="{0:s}" />
                <telerik:GridBoundColumn UniqueName="sl_from" DataField="sl_from" HeaderText="Sender" />
                <telerik:GridBoundColumn UniqueName="sl_to" DataField="sl_to" HeaderText="Recipient" />
                <telerik:GridBoundColumn UniqueName="sl_bytes" DataField="sl_bytes" HeaderText="Bytes" />
                <telerik:GridTemplateColumn UniqueName="ErrType" HeaderText="Result"><ItemTemplate><%# GetErrorType((int)Eval("sl_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
