<%@ Page Language="C#" Inherits="Etc_About" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>About</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Image ID="Image1" runat="server" ImageUrl="~/Images/logo.gif" AlternateText="" /> Mail server administration</h3>
    <asp:Panel ID="NewProductPanel" runat="server" Visible="false">
        <asp:Localize ID="Localize1" runat="server" Text="A new version is available:" />
        <asp:Label ID="MessageLabel" runat="server" />
        <asp:HyperLink ID="ReleaseNoteLink" runat="server" Target="_blank" />
        <asp:HyperLink ID="DownloadLink" runat="server" Target="_blank"><asp:Localize ID="Localize2" runat="server" Text="Download" /></asp:HyperLink>
    </asp:Panel>
    <asp:Panel ID="NoNewProductPanel" runat="server"><asp:Label ID="NoNewProductMsgLabel" runat="server" /></asp:Panel>
    <asp:Literal ID="NewProductLiteral" runat="server" />
    <asp:Panel ID="Panel1" runat="server">
    <table>
        <tr><th><asp:Localize ID="Localize3" runat="server" Text="Version" /></th><td><asp:Label ID="MainVersionLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize4" runat="server" Text="Database schema" /></th><td><asp:Label ID="SchemaVersionLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize5" runat="server" Text="Licence" /></th><td><asp:Label ID="LicenseTypeLabel" runat="server" /> <asp:Label ID="TrialLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize6" runat="server" Text="Maintenance" /></th><td><asp:Label ID="MaintLicLabel" runat="server" /><asp:BulletedList ID="LicFeatureList" runat="server" /></td></tr>
        <tr><th></th><td><asp:Button ID="CheckNewButton" runat="server" Text="Check for a new version" OnClick="CheckNewButton_Click" /></td></tr>
    </table>
    </asp:Panel>
    <asp:Panel ID="Panel2" runat="server">
    <table>
        <tr><th><asp:Localize ID="Localize7" runat="server" Text="Users / licensed" /></th><td><asp:Label ID="UserCountLabel" runat="server" /></td></tr>
        <tr style="<%= _ver716style %>"><th><asp:Localize ID="Localize8" runat="server" Text="Spam engine" /></th><td><asp:Label ID="SoEngineLabel" runat="server" /></td></tr>
        <tr style="<%= _ver716style %>"><th><asp:Localize ID="Localize9" runat="server" Text="Spam corpus" /></th><td><asp:Label ID="SoCorpusLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize10" runat="server" Text="SpamAssassin patterns" /></th><td><asp:Label ID="SaPatternLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize11" runat="server" Text="Antivirus" /></th><td><asp:Label ID="AvVerLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize12" runat="server" Text="Database" /></th><td><asp:Label ID="DbUsageLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize13" runat="server" Text="Mail storage" /></th><td><asp:Label ID="MailUsageLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize14" runat="server" Text="File storage" /></th><td><asp:Label ID="FileUsageLabel" runat="server" /></td></tr>
        <tr><th><asp:Localize ID="Localize15" runat="server" Text="Archive" /></th><td><asp:Label ID="ArchiveUsageLabel" runat="server" /></td></tr>
    </table>
    </asp:Panel>
    </form>
</body>
</html>
