<%@ Page Language="C#" Inherits="MailServer_MtConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="Maintenance" Src="~/MailServer/Maintenance.ascx" %>
<%@ Register TagPrefix="uc" TagName="ProtectServer" Src="~/MailServer/ProtectServer.ascx" %>
<%@ Register TagPrefix="uc" TagName="NotifyMail" Src="~/MailServer/NotifyMail.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pop3Retr" Src="~/MailServer/pop3retr.ascx" %>
<%@ Register TagPrefix="uc" TagName="Ip4Domestic" Src="~/MailServer/ip4domestic.ascx" %>
<%@ Register TagPrefix="uc" TagName="WebPush" Src="~/MailServer/webpush.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } fieldset { margin-bottom: 1em; } td { padding-right: 1em; }</style>
    <script type="text/javascript">
        // After the server applied the settings: says so, then loads the page afresh from the database.
        function OptionChangeApplied() { window.setTimeout(function () { alert("The settings were applied."); window.location.replace(window.location.href); }, 0); }
    </script>
    <title>Mail server settings</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <h3>Mail server settings</h3>
    <fieldset><legend>Maintenance</legend><uc:Maintenance ID="MaintenancePage" runat="server" /></fieldset>
    <fieldset><legend>Server protection</legend><uc:ProtectServer ID="ProtectServerPage" runat="server" /></fieldset>
    <fieldset><legend>Notification mail</legend><uc:NotifyMail ID="NotifyMailPage" runat="server" /></fieldset>
    <fieldset><legend>POP3 retrieval</legend><uc:Pop3Retr ID="Pop3RetrPage" runat="server" /></fieldset>
    <fieldset><legend>Domestic IP ranges</legend><uc:Ip4Domestic ID="Ip4DomesticPage" runat="server" /></fieldset>
    <fieldset><legend>Web push</legend><uc:WebPush ID="WebPushPage" runat="server" /></fieldset>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
