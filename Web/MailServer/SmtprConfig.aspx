<%@ Page Language="C#" Inherits="MailServer_SmtprConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="Relay" Src="~/MailServer/relay.ascx" %>
<%@ Register TagPrefix="uc" TagName="BlockSending" Src="~/MailServer/blocksending.ascx" %>
<%@ Register TagPrefix="uc" TagName="Dns" Src="~/MailServer/dns.ascx" %>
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
    <title>SMTP receive server</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <h3>SMTP receive server: <asp:Label ID="TitleLabel" runat="server" /></h3>
    <fieldset><legend>Relay</legend><uc:Relay ID="RelayPage" runat="server" /></fieldset>
    <fieldset><legend>Sending block</legend><uc:BlockSending ID="BlockSendingPage" runat="server" /></fieldset>
    <fieldset><legend>DNS servers</legend><uc:Dns ID="DnsPage" runat="server" /></fieldset>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
