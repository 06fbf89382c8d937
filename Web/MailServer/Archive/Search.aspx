<%@ Page Language="C#" Inherits="MailServer_Archive_Search" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Archive search</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; } .filter td { padding: 2px 6px; } #Status { color: #a00; margin: 6px 0; }</style>
    <script type="text/javascript">
        function ShowStatus(text) { document.getElementById('Status').innerHTML = text; }
        function ShowUserNotFoundError() { ShowStatus('No such user: enter an address user@domain of an account.'); }
        function ShowLicenseError() { ShowStatus('The archive server refused: its licence is not valid.'); }
        function ShowNetworkError() { ShowStatus('Cannot connect to the archive server.'); }
        function ShowRecoverResult(n) { ShowStatus(n + ' message(s) recovered into the mailbox.'); }
        function DownloadResult(url) { ShowStatus('<a href="' + url + '">Download</a>'); window.location.href = url; }
        function ViewMail(mid) {
            var mbox = document.getElementById('<%= MboxDropDownList.ClientID %>').value;
            window.open('MailFrame.aspx?mid=' + mid + '&mbox=' + mbox, 'ArchiveMailView', 'width=800,height=600,resizable=yes');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3>Archive search</h3>
    <table class="filter">
        <tr><td>User (user@domain)</td><td><asp:TextBox ID="MailAddrTextBox" runat="server" />
            <asp:DropDownList ID="MboxDropDownList" runat="server">
                <asp:ListItem Value="inbox" Text="Inbox" />
                <asp:ListItem Value="sent" Text="Sent" />
            </asp:DropDownList></td></tr>
        <tr><td>Days</td><td><telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" /></td></tr>
        <tr><td>From</td><td><asp:TextBox ID="FromAddrTextBox" runat="server" /></td></tr>
        <tr><td>To</td><td><asp:TextBox ID="ToAddrTextBox" runat="server" /></td></tr>
        <tr><td>Subject</td><td><asp:TextBox ID="SubjectTextBox" runat="server" /></td></tr>
        <tr><td>Body</td><td><asp:TextBox ID="BodyTextBox" runat="server" /></td></tr>
        <tr><td>Attachments at least</td><td><asp:TextBox ID="AttachCountTextBox" runat="server" Text="0" Columns="4" />
            <asp:RegularExpressionValidator runat="server" ControlToValidate="AttachCountTextBox" ValidationExpression="\d{1,5}" Text="a number" Display="Dynamic" /></td></tr>
        <tr><td>Results at most</td><td><asp:TextBox ID="ResultCountTextBox" runat="server" Text="100" Columns="4" />
            <asp:RegularExpressionValidator runat="server" ControlToValidate="ResultCountTextBox" ValidationExpression="\d{1,5}" Text="a number" Display="Dynamic" />
            <asp:Button ID="ApplyButton" runat="server" Text="Search" OnClick="ApplyButton_Click" /></td></tr>
    </table>
    <asp:Button ID="RecoverButton" runat="server" Text="Recover into mailbox" OnClick="RecoverButton_Click" />
    <asp:Button ID="DownloadButton" runat="server" Text="Download (zip)" OnClick="DownloadButton_Click" />
    <asp:Button ID="CsvButton" runat="server" Text="Export CSV" OnClick="CsvButton_Click" />
    <div id="Status"></div>
    <telerik:RadGrid ID="MsgGrid" runat="server" AllowMultiRowSelection="true" OnNeedDataSource="MsgGrid_NeedDataSource">
        <MasterTableView DataKeyNames="MsgID,RsTime" NoMasterRecordsText="No archived mail found.">
            <Columns>
                <telerik:GridClientSelectColumn UniqueName="Select" />
                <telerik:GridBoundColumn UniqueName="From" DataField="From" HeaderText="From" />
                <telerik:GridBoundColumn UniqueName="SentTo" DataField="SentTo" HeaderText="To" />
                <telerik:GridTemplateColumn UniqueName="Subject" HeaderText="Subject">
                    <ItemTemplate><a href="#" onclick="ViewMail('<%# Eval("MsgID") %>'); return false;"><%# Server.HtmlEncode(Eval("Subject").ToString()) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="RsTime" DataField="RsTime" HeaderText="Received" />
                <telerik:GridBoundColumn UniqueName="MsgSize" DataField="MsgSize" HeaderText="Size" />
                <telerik:GridBoundColumn UniqueName="AttachCount" DataField="AttachCount" HeaderText="Attachments" />
                <telerik:GridBoundColumn UniqueName="AttachFiles" DataField="AttachFiles" HeaderText="Files" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
