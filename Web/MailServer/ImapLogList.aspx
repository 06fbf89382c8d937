<%@ Page Language="C#" Inherits="MailServer_ImapLogList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="Help" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>IMAP log</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } .rgPager a { margin: 0 2px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="IMAP log" /> <uc:Help ID="HelpLinkButtonControl1" runat="server" /></h3>
    <table class="filter">
        <tr><td><asp:Localize ID="Localize4" runat="server" Text="Days" /></td><td><telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" /></td></tr>
        <tr><td><asp:Localize ID="Localize5" runat="server" Text="Client IP" /></td><td><asp:TextBox ID="ClientipTextBox" runat="server" /></td></tr>
        <tr><td><asp:Localize ID="Localize6" runat="server" Text="User" /></td><td><asp:TextBox ID="UserTextBox" runat="server" /></td></tr>
        <tr><td><asp:Localize ID="Localize8" runat="server" Text="Result" /></td><td>
            <asp:DropDownList ID="ErrCodeList" runat="server">
                <asp:ListItem Value="all" Text="All" />
                <asp:ListItem Value="ok" Text="OK" />
                <asp:ListItem Value="authenticationfail" Text="Authentication failed" />
                <asp:ListItem Value="servicestop" Text="Service stopped" />
                <asp:ListItem Value="rtds" Text="RTDS" />
                <asp:ListItem Value="overseas" Text="Overseas IP" />
            </asp:DropDownList>
            <asp:CheckBox ID="ExceptRtdsCheckBox" runat="server" Text="Except RTDS" /></td></tr>
        <tr><td><asp:Localize ID="Localize9" runat="server" Text="Rows a page" /></td><td><asp:TextBox ID="PageTextBox" runat="server" Text="20" Columns="4" />
            <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="PageTextBox" Type="Integer" MinimumValue="1" MaximumValue="1000" Text="1 to 1000" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></td></tr>
    </table>
    <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true"
        OnNeedDataSource="LogGrid_NeedDataSource" OnPageIndexChanged="LogGrid_PageIndexChanged">
        <MasterTableView NoMasterRecordsText="No sessions in these days.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Session" HeaderText="Session (length)"><ItemTemplate><%# GetSessionTime((DateTime)Eval("sl_btime"), (DateTime)Eval("sl_etime")) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="sl_clientip" DataField="sl_clientip" HeaderText="Client IP" />
                <telerik:GridBoundColumn UniqueName="sl_user" DataField="sl_user" HeaderText="User" />
                <telerik:GridTemplateColumn UniqueName="ErrCode" HeaderText="Result"><ItemTemplate><%# GetErrorCode((int)Eval("sl_errcode")) %></ItemTemplate></telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
