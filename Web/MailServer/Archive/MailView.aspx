<%@ Page Language="C#" Inherits="MailServer_Archive_MailView" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Archived mail</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; vertical-align: top; padding-right: 8px; } #Status { color: #a00; }</style>
    <script type="text/javascript">
        function ShowLicenseError() { document.getElementById('Status').innerHTML = 'The archive server refused: its licence is not valid.'; }
        function ShowNetworkError() { document.getElementById('Status').innerHTML = 'Cannot connect to the archive server.'; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <div id="Status"></div>
    <asp:Panel ID="MsgViewPanel" runat="server">
    <table>
        <tr><th><asp:Literal ID="Literal1" runat="server" Text="From" /></th><td><asp:Label ID="FromAddrLabel" runat="server" /></td></tr>
        <tr><th><asp:Literal ID="Literal2" runat="server" Text="Date" /></th><td><asp:Label ID="RecvDateLabel" runat="server" /></td></tr>
        <tr><th><asp:Literal ID="Literal3" runat="server" Text="To" /></th><td><asp:Label ID="ToAddrLabel" runat="server" /></td></tr>
        <tr><th><asp:Literal ID="Literal4" runat="server" Text="Cc" /></th><td><asp:Label ID="CcAddrLabel" runat="server" /></td></tr>
        <tr><th><asp:Literal ID="Literal5" runat="server" Text="Subject" /></th><td><asp:Label ID="SubjectLabel" runat="server" /></td></tr>
        <tr><th><asp:Literal ID="Literal6" runat="server" Text="Attachments" /></th><td><asp:Panel ID="AttachPane" runat="server" /></td></tr>
    </table>
    <hr />
    <div><asp:PlaceHolder ID="MsgBodyHolder" runat="server" /></div>
    </asp:Panel>
    </form>
</body>
</html>
