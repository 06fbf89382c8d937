<%@ Page Language="C#" Inherits="MailServer_SmtprLogList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMTP receive log</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } .rgPager a { margin: 0 2px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>SMTP receive log</h3>
    <table class="filter">
        <tr><td>Days</td><td><telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" /></td></tr>
        <tr><td>Client IP</td><td><asp:TextBox ID="ClientipTextBox" runat="server" /></td></tr>
        <tr><td>Sender (address or domain)</td><td><asp:TextBox ID="FromaddTextBox" runat="server" /></td></tr>
        <tr><td>Spam type</td><td>
            <asp:DropDownList ID="SpamTypeList" runat="server">
                <asp:ListItem Value="all" Text="All" />
                <asp:ListItem Value="spamno" Text="Not spam" />
                <asp:ListItem Value="dns_a" Text="DNS A" />
                <asp:ListItem Value="dns_mx" Text="DNS MX" />
                <asp:ListItem Value="spf" Text="SPF" />
                <asp:ListItem Value="rbl" Text="RBL" />
                <asp:ListItem Value="spamout" Text="Spamout" />
                <asp:ListItem Value="content" Text="Content" />
                <asp:ListItem Value="virus" Text="Virus" />
                <asp:ListItem Value="charset" Text="Charset" />
                <asp:ListItem Value="frominconsist" Text="Sender mismatch" />
                <asp:ListItem Value="usrblacklist" Text="User blacklist" />
            </asp:DropDownList>
            <asp:CheckBox ID="ExceptRtdsCheckBox" runat="server" Text="Except RTDS" /></td></tr>
        <tr><td>Rows a page</td><td><asp:TextBox ID="PageTextBox" runat="server" Text="20" Columns="4" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></td></tr>
    </table>
    <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true"
        OnNeedDataSource="LogGrid_NeedDataSource" OnPageIndexChanged="LogGrid_PageIndexChanged">
        <MasterTableView NoMasterRecordsText="No sessions in these days.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Session" HeaderText="Session (length)"><ItemTemplate><%# GetSessionTime((DateTime)Eval("sl_btime"), (DateTime)Eval("sl_etime")) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="sl_clientip" DataField="sl_clientip" HeaderText="Client IP" />
                <telerik:GridBoundColumn UniqueName="sl_fromaddr" DataField="sl_fromaddr" HeaderText="Sender" />
                <telerik:GridBoundColumn UniqueName="sl_fromdomain" DataField="sl_fromdomain" HeaderText="Sender domain" />
                <telerik:GridTemplateColumn UniqueName="SpamType" HeaderText="Spam type"><ItemTemplate><%# GetSpamType((int)Eval("sl_spamtype")) %></ItemTemplate></telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
