<%@ Page Language="C#" Inherits="MailServer_Pop3Config" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="NetBind" Src="~/MailServer/netbind.ascx" %>
<%@ Register TagPrefix="uc" TagName="Auth" Src="~/MailServer/auth.ascx" %>
<%@ Register TagPrefix="uc" TagName="IpAccess" Src="~/MailServer/IpAccess.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserLock" Src="~/MailServer/UserLock.ascx" %>
<%@ Register TagPrefix="uc" TagName="Intranet" Src="~/MailServer/Intranet.ascx" %>
<%@ Register TagPrefix="uc" TagName="LogOption" Src="~/MailServer/LogOption.ascx" %>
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
    <title>POP3 server</title>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="POP3 server:" /> <asp:Label ID="TitleLabel" runat="server" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab Text="Binding" /><telerik:RadTab Text="Authentication" /><telerik:RadTab Text="IP access" /><telerik:RadTab Text="Account lock" /><telerik:RadTab Text="Intranet" /><telerik:RadTab Text="Logging" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server"><uc:NetBind ID="NetBindPage" runat="server" /></telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server"><uc:Auth ID="AuthPage" runat="server" /></telerik:RadPageView>
        <telerik:RadPageView ID="PageView3" runat="server"><uc:IpAccess ID="IpAccessPage" runat="server" /></telerik:RadPageView>
        <telerik:RadPageView ID="PageView4" runat="server"><uc:UserLock ID="LockPage" runat="server" /></telerik:RadPageView>
        <telerik:RadPageView ID="PageView5" runat="server"><uc:Intranet ID="IntranetPage" runat="server" /></telerik:RadPageView>
        <telerik:RadPageView ID="PageView6" runat="server"><uc:LogOption ID="LogOptionPage" runat="server" /></telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
