<%@ Page Language="C#" Inherits="Mail_PermitSend_View" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Held mail</title>
    <meta charset="utf-8" />
    <style type="text/css">
        body { font-family: sans-serif; font-size: 10pt; }
        th { text-align: left; vertical-align: top; padding-right: 8px; }
        .hide-row { display: none; }
    </style>
    <script type="text/javascript">
        function SetCharset(cs) { $find('RadAjaxManager1').ajaxRequest('SetCharset|' + cs); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <table>
        <tr><th>From</th><td><asp:Label ID="FromAddrLabel" runat="server" /></td></tr>
        <tr><th>To</th><td><asp:Label ID="ToAddrLabel" runat="server" /></td></tr>
        <tr class="<%= _ccCssClass %>"><th>Cc</th><td><asp:Label ID="CcAddrLabel" runat="server" /></td></tr>
        <tr class="<%= _bccCssClass %>"><th>Bcc</th><td><asp:Label ID="BccAddrLabel" runat="server" /></td></tr>
        <tr><th>Date</th><td><asp:Label ID="RecvDateLabel" runat="server" /></td></tr>
        <tr><th>Subject</th><td><asp:Label ID="SubjectLabel" runat="server" /></td></tr>
        <tr class="<%= _attachCssClass %>"><th>Attachments</th><td><asp:Panel ID="AttachPane" runat="server" /></td></tr>
        <tr><th>Charset</th><td>
            <select onchange="SetCharset(this.value)">
                <option value="auto">auto</option><option value="utf-8">utf-8</option>
                <option value="euc-kr">euc-kr</option><option value="iso-8859-1">iso-8859-1</option>
            </select></td></tr>
    </table>
    <hr class="<%= _bodyHrCssClass %>" />
    <div><asp:PlaceHolder ID="MsgBodyHolder" runat="server" /></div>
    </form>
</body>
</html>
