<%@ Page Language="C#" Inherits="MailServer_SmtpsConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="SenderQueue" Src="~/MailServer/SenderQueue.ascx" %>
<%@ Register TagPrefix="uc" TagName="NetBind4Smtps" Src="~/MailServer/NetBind4Smtps.ascx" %>
<%@ Register TagPrefix="uc" TagName="Outbound" Src="~/MailServer/outbound.ascx" %>
<%@ Register TagPrefix="uc" TagName="LogOption4Smtps" Src="~/MailServer/LogOption4Smtps.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } fieldset { margin-bottom: 1em; } td { padding-right: 1em; }</style>
    <script type="text/javascript">
        // After the server applied the settings: says so, then loads the page afresh from the database.
        function OptionChangeApplied() { window.setTimeout(function () { alert("The settings were applied."); window.location.replace(window.location.href); }, 0); }
        // Asks for an address, "address/mask" or "first-last" and adds it as a tagged list entry, through the
        // ajax manager's postback (the ScriptManager's $find does not know the manager).
        function AddIpEntry(prefix) {
            var s = prompt("Address, address/mask or first-last address"); if (!s) return false;
            var m = s.split("/"), r = s.split("-"), value, text;
            if (m.length == 2) { value = "b" + m[0] + "," + m[1]; text = m[0] + "(" + m[1] + ")"; }
            else if (r.length == 2) { value = "c" + r[0] + "," + r[1]; text = r[0] + "~" + r[1]; }
            else { value = "a" + s; text = s; }
            __doPostBack("RadAjaxManager1", prefix + "|" + text + "|" + value);
            return false;
        }
    </script>
    <title>SMTP send server</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h3>SMTP send server: <asp:Label ID="TitleLabel" runat="server" /></h3>
    <fieldset><legend>Queue and return mail</legend><uc:SenderQueue ID="SenderQueuePage" runat="server" /></fieldset>
    <fieldset><legend>Sending address</legend><uc:NetBind4Smtps ID="NetBindPage" runat="server" /></fieldset>
    <fieldset><legend>Relay through a smart host</legend><uc:Outbound ID="OutboundPage" runat="server" /></fieldset>
    <fieldset><legend>Logging</legend><uc:LogOption4Smtps ID="LogOptionPage" runat="server" /></fieldset>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
