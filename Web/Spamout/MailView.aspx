<%@ Page Language="C#" Inherits="Spamout_MailView" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Message</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <table>
        <tr><th>From</th><td><asp:Label ID="FromNameLabel" runat="server" /> &lt;<asp:Label ID="FromAddrLabel" runat="server" />&gt;</td></tr>
        <tr><th>To</th><td><asp:Label ID="ToNameLabel" runat="server" /> &lt;<asp:Label ID="ToAddrLabel" runat="server" />&gt;</td></tr>
        <tr><th>Date</th><td><asp:Label ID="RecvDateLabel" runat="server" /></td></tr>
        <tr><th>Subject</th><td><asp:Label ID="SubjectLabel" runat="server" /></td></tr>
    </table>
    <hr />
    <div><asp:PlaceHolder ID="MsgBodyHolder" runat="server" /></div>
    </form>
</body>
</html>
